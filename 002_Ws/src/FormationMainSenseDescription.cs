/*
 * Shows _objDispTarget while the pointer is held on this object and hides it on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class FormationMainSenseDescription : MonoBehaviour , IPointerDownHandler,IPointerUpHandler
{
	public GameObject _objDispTarget;

	public void OnPointerDown(PointerEventData e)
	{
		_objDispTarget.SetActive (true);
	}

	public void OnPointerUp(PointerEventData e)
	{
		_objDispTarget.SetActive (false);
	}

}
