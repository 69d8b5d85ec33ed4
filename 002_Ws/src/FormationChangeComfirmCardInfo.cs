/*
 * Holds inspector-set references to a card view object and frame image.
 */
using UnityEngine;
using UnityEngine.UI;
using canvas = Ws.CanvasManager;

public class FormationChangeComfirmCardInfo : MonoBehaviour
{
	public GameObject	_objCardView;
	public Image		_imgFrame;

	void Start()
	{
	}
}
