/*
 * Declares the match scene states and the tutorial steps used during a match.
 */
namespace MatchScene
{
	public enum SCENE
	{
		NONE,
		SYNC,
		START,
		PLAYBACK_1ST,
		HALF,
		PLAYBACK_2ND,
		RESULT,
		TOTAL,
		STATS,
		END,
		ENTER,

		START_BALLOON,
		START_FIRE,
	}

	public enum STEP_TUTORIAL
	{
		NONE,
		MATCH,
		EP,
		SKILL,
	}
}
