/*
 * Holds inspector references for one role slot: its card view, selection marker, mask, frame and
 * name label.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
public class FormationMainRoleInfo: MonoBehaviour
{
	public GameObject _objCardView;
	public GameObject _objSelected;
	public GameObject _objImageMask;

	public Image _imgFrame;
	public Text _txtLabelRoleName;

	// Use this for initialization
	void Start ()
	{
		
	}
}
