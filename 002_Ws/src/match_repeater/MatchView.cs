/*
 * Runs one simulated match each time the view becomes active and records its results. OnChange
 * starts the Run coroutine unless one is already running. Run shows the seed, user, set and match
 * IDs, waits for the config in MatchRepeaterParam, applies AI and config data, then creates a
 * MatchComponent and walks the stage manager through StageIds with setNextStage. At the end of the
 * stages it sets mHalt, and the next loop pass writes the results and returns to the pre-match
 * view. Suspend reaches the same exit with mComplete false, so nothing is recorded then.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace match_repeater
{
    public class MatchView : ViewBase
	{

		private static readonly string MatchComponentName = "match_component_obj";
		[SerializeField] private Text mSeedValueLabel;
		[SerializeField] private Text mHomeUserIdLabel;
		[SerializeField] private Text mAwayUserIdLabel;
		[SerializeField] private Text mSetLabel;
		[SerializeField] private Text mMatchLabel;

		private MatchRepeaterParam mSharedParam;

		/// <summary>
		/// Stage IDs in the order they are given to the stage manager; Run waits until mStageIndex
		/// has moved past all four.
		/// </summary>
		private static readonly string[] StageIds = new string[]
		{
			"Blank",
			"MatchPlayback",
			"MatchPlayback",
			"MatchQuit",
		};
		private int mStageIndex;

		/// <summary>
		/// mIsPlaying blocks a second Run, mHalt sends Run into its exit branch, and mComplete
		/// decides whether that exit records results.
		/// </summary>
		bool mIsPlaying = false;
		bool mHalt = false;
		bool mComplete = true;

		private S2MatchInterface.s2mResultData mStats;

		public void OnClickSuspend()
		{
			Views.ChangeView(Views.ViewName.USER_SETTING);
		}

		public override void OnChange()
		{
			// Keeps a second Run coroutine from starting while one is in progress.
			if (mIsPlaying) return;
			
			StartCoroutine(Run());
		}

		private void Update()
		{
			// A touch with three or more fingers suspends the match; Suspend ignores repeats while
			// mHalt is set.
			if (Input.touches.Length >= 3)
			{
				Suspend();
			}

			// Counts frames while a match is playing. After frame 180 it looks for the speed
			// control every frame and presses skip once found; the non-null mComp then stops this
			// block until Run's exit resets mComp and mFrame.
			if (mIsPlaying && (!mHalt) && (mComp == null))
			{
				mFrame += 1;

				if (mFrame > 180)
				{//3.0f
					mComp = FindObjectOfType<match.panel.MatchPanelSpeedCtrlComponent>();
					if (mComp != null)
					{
						mComp.OnSkipClicked(null);
					}
				}
			}
		}

		match.panel.MatchPanelSpeedCtrlComponent mComp;
		int mFrame;

		/// <summary>
		/// Setting mComplete to false makes Run's exit skip the Apply and Serialize calls; the
		/// match is retired and the shared parameter is told to halt.
		/// </summary>
		void Suspend()
		{
			if (mHalt) return;
			mHalt = true;
			mComplete = false;
			match.stage.MatchStageMan.Retire();
			mSharedParam.mHalt = true;
		}

		private IEnumerator Run()
		{
			mIsPlaying = true;
			mSharedParam = MatchRepeaterParam.Instance;
			match.MatchConfig config = mSharedParam.mMatchConfig;

			mSeedValueLabel.text = mSharedParam.mEditData.match.uRandSeed.ToString();
			mHomeUserIdLabel.text = mSharedParam.mMatchHomeUserId.ToString();
			mAwayUserIdLabel.text = mSharedParam.mMatchAwayUserId.ToString();
			mSetLabel.text = mSharedParam.mCurrentSetId.ToString();
			mMatchLabel.text = mSharedParam.mCurrentMatchId.ToString();

			// config is reloaded from the shared param each frame until it has been assigned.
			while (config == null)
			{
				yield return 0;
				config = mSharedParam.mMatchConfig;
			}

			// AI data is applied before config data, and both coroutines finish before the first
			// match is created.
			yield return StartCoroutine(ConfigRepeaterSetupper.ApplyAIData(true, mSharedParam.mTeams));
			yield return StartCoroutine(ConfigRepeaterSetupper.ApplyConfigData(18, this));

			for (; ; )
			{
				if (mHalt)
				{
					mComp = null;
					mFrame = 0;
					// Each of these objects that still exists costs exactly one frame of waiting;
					// this is a single yield, not a wait until it is gone.
					GameObject go0 = GameObject.Find("match");
					if (go0)
					{
						yield return null;
					}

					GameObject go1 = GameObject.Find("match sync");
					if (go1)
					{
						yield return null;
					}

					GameObject go2 = GameObject.Find(MatchComponentName);
					if (go2)
					{
						yield return null;
					}

					if (mComplete)
					{//完了時のみ
						int home = mSharedParam.mMatchHomeUserId;
						int away = mSharedParam.mMatchAwayUserId;

						// Results are added in this order and then written; ApplyScore and
						// ApplyDetail key on the current match ID, which the Serialize calls
						// clear.
						mSharedParam.mResult.ApplyMatch(home, away, ref mStats);
						mSharedParam.mResult.ApplyScore(ref mStats);
						mSharedParam.mResult.ApplyDetail(ref mStats);

						mSharedParam.mResult.SerializeMatch(mSharedParam.BasePath(), "match.csv");
						mSharedParam.mResult.SerializeScore(mSharedParam.BasePath() + string.Empty);
						mSharedParam.mResult.SerializeDetail(mSharedParam.BasePath(), "detail.csv");
					}

					mHalt = false;
					mComplete = true;
					mIsPlaying = false;
					mStats.aPlayerStats = null;
					mStats.aScoredPlayers = null;
					mStats.aTeamStats = null;

					OnBack();

					yield break;
				}

				Screen.sleepTimeout = SleepTimeout.NeverSleep;

				if (config == null) { yield return 0; continue; }


				// The match object is parented to this view with zero scale.
				GameObject comp = new GameObject(MatchComponentName);
				comp.transform.parent = this.transform;
				comp.transform.localPosition = new Vector3(0f, 0f, 0f);
				comp.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				comp.transform.localScale = new Vector3(0f, 0f, 0f);

				match.MatchComponent c = comp.AddComponent<match.MatchComponent>();
				c.MatchConfig = config;

				for (; ; )
				{
					match.stage.MatchStageManComponent man = FindObjectOfType<match.stage.MatchStageManComponent>();
					// Polls once per frame until the stage manager exists.
					if (man == null) { yield return 0; continue; }

					mStageIndex = 0;
					setNextStage(man);

					// Waits until setNextStage has used up StageIds, or until a suspend sets
					// mHalt.
					while (mStageIndex < StageIds.Length)
					{
						if (mHalt) break;

						yield return 0;
					}

					// Stats are copied before the match object is destroyed.
					mStats = match.MatchCommon.Common.Stats.Stats;

					Destroy(comp);

					// Unity's null check is true for destroyed objects, so this waits until both
					// are gone.
					while (man != null || c != null)
						yield return 0;

					break;
				}

				DestroyImmediate(config.PlaybackConfig, true);
				// Setting mHalt sends the next loop pass into the exit branch with mComplete still
				// true, so this match is recorded.
				mHalt = true;
			}
		}

		/// <summary>
		/// Registers StageIds[mStageIndex] with the manager, then increments the index and changes
		/// stage. The second callback calls this method again, which chains to the next ID. The
		/// first callback reads mStageIndex when it runs, so it changes stage only while the index
		/// is 1, the value right after "Blank" is registered. With no manager, the index jumps to
		/// the end so Run stops waiting.
		/// </summary>
		void setNextStage(match.stage.MatchStageManComponent man)
		{
			if (mStageIndex >= StageIds.Length)
				return;

			if(man == null)
			{
				mStageIndex = StageIds.Length;
				return;
			}

			man.SetNextStage(
				new match.stage.StageID { ID = StageIds[mStageIndex] },
				delegate ()
				{
					if (mStageIndex == 1)
					{
						man.ChangeStage();
					}
				},
				delegate ()
				{
					setNextStage(man);
				}
			);

			mStageIndex++;
			man.ChangeStage();
		}

		public override Views.ViewName GetViewName()
		{
			return Views.ViewName.MATCH;
		}

		public override string GetHeaderText()
		{
			return "Match";
		}

		public override void OnBack()
		{
			Views.ChangeView(Views.ViewName.MATCH_BEFORE);
		}
	}
}
