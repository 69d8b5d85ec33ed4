using UnityEngine;
/// <summary>
/// Marks first and second position slots and the frame for the current one.
/// </summary>
public class FormationMainPositionInfo : MonoBehaviour
{
	public GameObject _obj1stPosition;
	public GameObject _obj2ndPosition;
	public GameObject _objNowPositionFrame;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
