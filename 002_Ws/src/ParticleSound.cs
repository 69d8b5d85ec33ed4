/*
 * Checks the sibling ParticleSystem every frame. On the frame it goes from not playing to playing,
 * it plays each configured sound label once with its delay. The sounds fire again only after the
 * system has stopped and started again.
 */
using UnityEngine;
using USnd;

/// <summary>
/// パーティクルと同期して音を鳴らす
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleSound : MonoBehaviour
{
	[System.Serializable]
	public class DicSoundLabel
	{
		public string Label = string.Empty;
		/// <summary>
		/// Passed unchanged as the delay argument of AudioManager.Play.
		/// </summary>
		public float delay = 0f;
	}

	private ParticleSystem _ParticleSystem;
	[SerializeField] DicSoundLabel[] _SoundLabels = new DicSoundLabel[0];
	private bool _isPlay = false;

	void Awake()
	{
		_ParticleSystem = GetComponent<ParticleSystem>();
	}

	// Use this for initialization
    void Start()
    {
	}   
	
	// Update is called once per frame
	void Update () {
		if(_isPlay) {
			if( !_ParticleSystem.isPlaying ) {
				_isPlay = false;
			}
		}
		else {
			if(_ParticleSystem.isPlaying) {
				_isPlay = true;
				foreach (var _SoundLabel in _SoundLabels)
				{
					AudioManager.Play(_SoundLabel.Label, _SoundLabel.delay);
				}
			}
		}
	}
}
