/*
 * Shrinks the attached RectTransform uniformly on tall screens. Start computes height divided by
 * width and, at 1.889 or more, applies getScale: 0.89, or 0.8 from 2.2 upward, else 1. For
 * example, 1080x2400 gives about 2.22, so the scale is 0.8.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マイグループのListItemをスケールします
/// </summary>
public class AspectManager : MonoBehaviour {

	void Start () {
		float aspectRatio = Screen.height / (float)Screen.width;
		if ( aspectRatio >= 1.889f && gameObject != null ) {
			float scale = getScale ( );
			Vector3 scaleVec = new Vector3 ( scale, scale, 1.0f );

			gameObject.GetComponent<RectTransform> ().localScale = scaleVec;
		}
	}
	
	void Update () {

	}

	public static float getScale() {
		float aspectRatio = Screen.height / (float)Screen.width;
		float returnValue = 1.0f;
		if ( aspectRatio >= 1.889f )
		{
			returnValue = 0.89f;
			
			if( aspectRatio >= 2.2f ) {
				returnValue = 0.8f;
			}
		}
		return returnValue;
	}
}
