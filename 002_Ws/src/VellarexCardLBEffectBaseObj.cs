/*
 * Button handlers that each set one animator bool to true; none of them sets a bool back to false.
 */
using UnityEngine;

public class VellarexCardLBEffectBaseObj : MonoBehaviour {
	public Animator animator;

	public void Init(){
	}

	public void OnClickBlue(){
		animator.SetBool("isBlue", true);
	}
	public void OnClickGreen(){
		animator.SetBool("isGreen", true);
	}
	public void OnClickRed(){
		animator.SetBool("isRed", true);
	}
	public void OnClickRainbow(){
		animator.SetBool("isWhite", true);
	}
}
