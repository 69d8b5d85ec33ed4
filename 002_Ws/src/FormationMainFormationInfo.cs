/*
 * Collects the eleven main-card slot objects of a formation into an array for callers.
 */
using UnityEngine;
public class FormationMainFormationInfo : MonoBehaviour
{
	public GameObject _objMainCard1;
	public GameObject _objMainCard2;
	public GameObject _objMainCard3;
	public GameObject _objMainCard4;
	public GameObject _objMainCard5;
	public GameObject _objMainCard6;
	public GameObject _objMainCard7;
	public GameObject _objMainCard8;
	public GameObject _objMainCard9;
	public GameObject _objMainCard10;
	public GameObject _objMainCard11;

	private GameObject[] _objMainCards;

	public GameObject[] getMainCardObjects()
	{
		// Builds a new array on each call, in slot order 1 to 11, and caches it in _objMainCards.
		GameObject[] retObjs = new GameObject[]{ _objMainCard1 ,_objMainCard2,_objMainCard3,_objMainCard4,_objMainCard5,_objMainCard6,_objMainCard7,_objMainCard8,_objMainCard9,_objMainCard10 ,_objMainCard11 };
		_objMainCards = retObjs ;
		return retObjs;
	}
}
