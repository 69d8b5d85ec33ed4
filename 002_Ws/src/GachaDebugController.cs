using UnityEngine;
using UnityEngine.UI;
using Ws;


/// <summary>
/// Empty placeholder; it has no fields or behaviour yet.
/// </summary>
public class GachaDebugController : MonoBehaviour {

    //=====================================
    // EDITABLE AREA
    //=====================================

    //=====================================
    // INTERNAL WORK
    //=====================================

    //=====================================
    // EVENT HANDLER
    //=====================================

    //-------------------------
    // Unity Event
    //-------------------------
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    //=====================================
    // PUBLIC METHOD
    //=====================================

    //=====================================
    // INTERNAL METHOD
    //=====================================
}
