/*
 * Holds three Text references, for a name, a before value and an after value, set in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameBeforeAfterValue : MonoBehaviour {

	public Text NameText;
	public Text BeforeValue;
	public Text AfterValue;

}
