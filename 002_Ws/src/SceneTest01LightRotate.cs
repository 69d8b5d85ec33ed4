/*
 * Spins the object about local Z at 360 degrees per second, wrapping the angle back into ±360.
 */
using UnityEngine;

public class SceneTest01LightRotate : MonoBehaviour
{
	private const float	ROT_SEC = 1.0f;

	// Update is called once per frame
	void Update ()
	{
		Vector3 sv = transform.localEulerAngles;
		float	rz = sv.z + 360.0f * Time.deltaTime;
		if( rz >= 360.0f)
		{
			rz -= 360.0f;
		}
		else if( rz <= -360.0f)
		{
			rz += 360.0f;
		}

		transform.localEulerAngles = new Vector3( sv.x, sv.y, rz);
	}
}
