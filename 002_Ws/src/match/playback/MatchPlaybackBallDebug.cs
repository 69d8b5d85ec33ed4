/*
 * Holds ball playback debug hooks with empty bodies, whose calls are removed unless
 * MATCH_ENABLE_DEBUG is defined.
 */
using UnityEngine;

namespace match.playback
{
	internal class MatchPlaybackBallDebug : MonoBehaviour
	{
		
		//■------------------------------------
		//■ Function
		//■------------------------------------
		[System.Diagnostics.Conditional("MATCH_ENABLE_DEBUG")]
		public void SetInfo( float time, string text )
		{
		}

		[System.Diagnostics.Conditional("MATCH_ENABLE_DEBUG")]
		public void SetAction( float time, string text )
		{
		}
		
	}
}
