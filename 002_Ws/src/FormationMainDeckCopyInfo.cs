using UnityEngine;
/// <summary>
/// Holds the copy marker object for a deck entry.
/// </summary>
public class FormationMainDeckCopyInfo : MonoBehaviour
{
	public GameObject _objCopy;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
