/*
 * Collects the seven sub-card slot objects of a formation into an array for callers.
 */
using UnityEngine;
public class FormationMainSubFormationInfo : MonoBehaviour
{
	public GameObject _objSubCard1;
	public GameObject _objSubCard2;
	public GameObject _objSubCard3;
	public GameObject _objSubCard4;
	public GameObject _objSubCard5;
	public GameObject _objSubCard6;
	public GameObject _objSubCard7;
	private GameObject[] _objSubCards;

	public GameObject[] getSubCardObjects()
	{
		// Builds a new array on each call, in slot order 1 to 7, and caches it.
		GameObject[] retObjs = new GameObject[]{ _objSubCard1 ,_objSubCard2,_objSubCard3,_objSubCard4,_objSubCard5,_objSubCard6,_objSubCard7 };
		_objSubCards = retObjs ;
		return retObjs;
	}
}
