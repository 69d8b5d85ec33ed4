/*
 * At Start, gives the offside player from match stats to a MatchPanelGoalComponent on the same
 * object, if there is one.
 */
using UnityEngine;

namespace match.panel
{
	internal class MatchPanelOffsideReplayComponent : MonoBehaviour
	{
		private void Start()
		{
			var player = MatchCommon.Common.Stats.OffsidePlayer;

			var goalcomp = base.GetComponent<MatchPanelGoalComponent>();
			if (goalcomp == null)
			{
				return;
			}

			goalcomp.PlayerID = player;
		}
	}
}
