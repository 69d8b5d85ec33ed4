/*
 * Debug scene that reports whether the device supports three compressed texture formats. Awake
 * caches the required TransitionLeader. Start marks it as loading, waits one frame when _root is
 * set, clears the flag and then fills _text. The back key is disabled for this scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class DbgSysCheckSupportedTextureController : MonoBehaviour, ISceneInfo.BackKey
{
	[SerializeField] GameObject		_root;
	[SerializeField] Text			_text;

	TransitionLeader	_leader;

	//==============================================================================
	// ISceneInfo.BackKey
	//==============================================================================
	bool ISceneInfo.BackKey.Enable() { return false; }


	//==============================================================================
	/*
	 * BehaviourCheck
	 */
	//==============================================================================
	void Awake()
	{
		_leader = GetComponent<TransitionLeader>(); 
	}

	//----------------------------------------------------------------------
	IEnumerator Start()
	{
		_leader.IsLoading = true;
		// _root only decides whether one frame passes before loading ends; its contents are never
		// used.
		if( _root != null )
		{
			yield return null;
		}
		_leader.IsLoading = false;

		// Runs after IsLoading is cleared, so the text is filled after the loading state ends.
		_text.text = BuildSupportedTextureText();
	}

	//==============================================================================
	/*
	 * Original Functions
	 */
	//==============================================================================
	string BuildSupportedTextureText()
	{
		string text = string.Empty;

		TextureFormat[] formats = new TextureFormat[]
		{
			TextureFormat.ETC_RGB4,
			TextureFormat.ETC2_RGBA8,
			TextureFormat.PVRTC_RGBA4,
		};

		// Each format adds one line, e.g. "ETC_RGB4 : true" followed by a newline.
		foreach( TextureFormat format in formats ) 
		{ 
			text += format.ToString();
			text += " : ";
			text += SystemInfo.SupportsTextureFormat( format ) ? "true" : "false";
			text += "\n";
		}

		return text;
	}

	//==============================================================================
	/*
	 * Transition
	 */
	//==============================================================================
	void OnAppearSceneStart() {}
	void OnAppearSceneEnd() {}
	void OnDisappearSceneStart() {}
	void OnDisappearSceneEnd() {}
}
