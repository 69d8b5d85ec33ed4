using UnityEngine;
/// <summary>
/// Page index of a reserve list page.
/// </summary>
public class FormationMainReserveTopInfo : MonoBehaviour
{
	public int _pageNo{get;set;}
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
