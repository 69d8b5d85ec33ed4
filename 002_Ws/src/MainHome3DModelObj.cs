using UnityEngine;

/// <summary>
/// Has no behaviour of its own.
/// </summary>
public class MainHome3DModelObj : MonoBehaviour {
	public MainHome3DModelObj () {
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
