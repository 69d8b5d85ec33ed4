/*
 * Keeps every Animator under this object at the match playback speed. Start collects the
 * animators, applies the current speed and subscribes to speed changes; OnDestroy unsubscribes.
 */
using UnityEngine;

using match.stage;

namespace match.panel
{
	class MatchPanelAnimatorUpdatorComponent : MonoBehaviour
	{
		private Animator[] m_animators;

		void OnDestroy()
		{
			var eventMan = MatchEventMan.GetInstance ();
			if (eventMan != null)
			{
				eventMan.OnPlaybackSpeedChanged -= onPlaybackSpeedChanged;
			}
		}

		void Start()
		{
			// The animators are gathered once, so children added later, or inactive at this
			// moment, are not included.
			m_animators = this.GetComponentsInChildren<Animator>();

			onPlaybackSpeedChanged( MatchStageMan.Speed );

			var eventMan = MatchEventMan.GetInstance ();
			if (eventMan != null)
			{
				eventMan.OnPlaybackSpeedChanged += onPlaybackSpeedChanged;
			}
		}

		private void onPlaybackSpeedChanged( float speed )
		{
			foreach (var animator in m_animators )
			{
				animator.speed = speed;
			}
		}
  }
}
