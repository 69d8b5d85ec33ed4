/*
 * Holds references to one team skill row's parts; FormationTeamSkillBaseObj fills its texts, icon
 * and frame, and nests target entries under _objLoopTop.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormationTeamSkillCardInfo : MonoBehaviour {
	public GameObject _objLoopTop;
	public GameObject _objCardView;
	public Text _txtSkillName;
	public Text _txtSkillDescription;
	public Text _txtLabel1;
 	public Text _txtPlayerName;
 	public Image _imgSkillIcon;
	public Image _imgFrame;
}
