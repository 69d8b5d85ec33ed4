/*
 * Holds tuning values for a gacha ball emitter as a Unity asset.
 */
using UnityEngine;

[System.Serializable]
class GachaBallEmitterConfig : ScriptableObject {
	public RuntimeAnimatorController BallAnim;
	public float Verocity;
	public float Lifetime;
	public float EmitRate;
	public float PrewarmTime;
}
