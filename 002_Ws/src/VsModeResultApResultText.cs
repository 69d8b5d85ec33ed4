/*
 * Holds two inspector-assigned Text fields; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;



public class VsModeResultApResultText : MonoBehaviour {
	public Text _txtResultLabel;
	public Text _txtResultAp;

	void Start() {
	}

	void Update() {
	}
}
