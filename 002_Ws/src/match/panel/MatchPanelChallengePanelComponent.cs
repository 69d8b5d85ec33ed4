/*
 * Shows challenge seal stamps in two arrays, each using index 0 for our team's challenge and 1 for
 * the rival's, and updates them from match events. Left stamps react to completions and cards by
 * our players and to goals we concede. Right stamps react to completions and cards by the other
 * team and to goals we score. SetUp sets up all four stamps and subscribes to events, and
 * OnDestroy unsubscribes. After a penalty shootout starts, score changes are ignored.
 */
using static CSDEF.PLAYER;
using static CSDEF.VS;
using match;
using match.data;
using match.defines;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
	internal class MatchPanelChallengePanelComponent : MonoBehaviour
	{
		[Serializable]
		public class SealStampComponent
		{
			public Image ImageStamp;
			public Image ImageStampBase;
			public GameObject ObjClear;
			public GameObject ObjFailed;
			public void SetUp(ChallengeID challengeId)
			{
				MatchData data = MatchCommon.Common.Data;
				MatchChallengeData challengeData = data.GetChallengeData(new ChallengeID
				{
					ID = 0L
				});
				MatchChallengeData challengeData2 = data.GetChallengeData(challengeId);
				this.ImageStampBase.sprite = challengeData.Image1;
				this.ImageStamp.sprite = challengeData2.Image1;
				this.ImageStampBase.transform.gameObject.SetActive(false);
				this.ImageStamp.transform.gameObject.SetActive(false);
				this.ObjClear.SetActive(false);
				this.ObjFailed.SetActive(false);
			}
			public void Clear()
			{
				this.ImageStamp.transform.gameObject.SetActive(true);
				this.ObjClear.SetActive(true);
			}
			public void SetDisable()
			{
				this.ImageStampBase.transform.gameObject.SetActive(true);
				this.ObjFailed.SetActive(true);
			}
		}

		/// <summary>
		/// Set when a penalty shootout starts and never reset.
		/// </summary>
		private bool _ISPKMatch;
		[SerializeField]
		public MatchPanelChallengePanelComponent.SealStampComponent[] SealStampLeft = new MatchPanelChallengePanelComponent.SealStampComponent[0];
		[SerializeField]
		public MatchPanelChallengePanelComponent.SealStampComponent[] SealStampRight = new MatchPanelChallengePanelComponent.SealStampComponent[0];
		/// <summary>
		/// Yellow cards counted per side; unlike the dialog, both sides are counted here.
		/// </summary>
		private Dictionary<Side, int> _DicCardYellowNum = new Dictionary<Side, int>();

		private void OnDestroy()
		{
			MatchEventMan instance = MatchEventMan.GetInstance();
			if (instance != null)
			{
				instance.OnChallengeCompleted -= new MatchEventMan.OnChallengeCompletedHandler(this.OnChallengeCompleted);
				instance.OnHomeScoreChanged -= new MatchEventMan.OnScoreChangedHandler(this.OnHomeScoreChanged);
				instance.OnAwayScoreChanged -= new MatchEventMan.OnScoreChangedHandler(this.OnAwayScoreChanged);
				instance.OnJudgeFoulCard -= new MatchEventMan.OnJudgeFoulCardHandler(this.OnJudgeFoulCard);
				instance.OnPenaltyShootoutStarted -= new MatchEventMan.OnPenaltyShootoutStartedHandler(this.OnPenaltyShootoutStarted);
			}
		}
		public void SetUp()
		{
			MatchPlaybackConfig playbackConfig = MatchCommon.Common.MatchConfig.PlaybackConfig;
			if (!playbackConfig.GetBool(true, "match/panel/Challenge/enable"))
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			MatchData data = MatchCommon.Common.Data;
			int ourTeamSide = (int)data.OurTeamSide;
			// The rival index is the other side: 0 when ours is Away (1), 1 when ours is Home (0).
			int rivalTeamSide = (data.OurTeamSide != Side.Home) ? 0 : 1;
			// Both arrays need at least two entries, or this indexing throws
			// IndexOutOfRangeException.
			this.SealStampLeft[0].SetUp(data.TeamsData[ourTeamSide].ChallengeData.ID);
			this.SealStampLeft[1].SetUp(data.TeamsData[rivalTeamSide].ChallengeData.ID);
			this.SealStampRight[0].SetUp(data.TeamsData[ourTeamSide].ChallengeData.ID);
			this.SealStampRight[1].SetUp(data.TeamsData[rivalTeamSide].ChallengeData.ID);
			MatchEventMan instance = MatchEventMan.GetInstance();
			instance.OnChallengeCompleted += new MatchEventMan.OnChallengeCompletedHandler(this.OnChallengeCompleted);
			instance.OnHomeScoreChanged += new MatchEventMan.OnScoreChangedHandler(this.OnHomeScoreChanged);
			instance.OnAwayScoreChanged += new MatchEventMan.OnScoreChangedHandler(this.OnAwayScoreChanged);
			instance.OnJudgeFoulCard += new MatchEventMan.OnJudgeFoulCardHandler(this.OnJudgeFoulCard);
			instance.OnPenaltyShootoutStarted += new MatchEventMan.OnPenaltyShootoutStartedHandler(this.OnPenaltyShootoutStarted);
		}
		/// <summary>
		/// The array is chosen by who completed the challenge (our player gives Left, theirs gives
		/// Right) and the index by side (our side gives 0). For a faster-win challenge, the same
		/// slot in the other array is then disabled. For example, our player completing our
		/// challenge clears Left[0] and fails Right[0].
		/// </summary>
		private void OnChallengeCompleted(PlayerID playerId, Side side, int challengeId)
		{
			MatchData data = MatchCommon.Common.Data;
			if (playerId.Side == data.OurTeamSide)
			{
				if (side == data.OurTeamSide)
				{
					this.SealStampLeft[0].Clear();
				}
				else
				{
					this.SealStampLeft[1].Clear();
				}
			}
			else if (side == data.OurTeamSide)
			{
				this.SealStampRight[0].Clear();
			}
			else
			{
				this.SealStampRight[1].Clear();
			}
			MatchChallengeData challengeData = MatchCommon.Common.Data.GetChallengeData(new ChallengeID
			{
				ID = (long)challengeId
			});
			if (challengeData.IsFasterWin)
			{
				if (playerId.Side == data.OurTeamSide)
				{
					if (side == data.OurTeamSide)
					{
						this.SealStampRight[0].SetDisable();
					}
					else
					{
						this.SealStampRight[1].SetDisable();
					}
				}
				else if (side == data.OurTeamSide)
				{
					this.SealStampLeft[0].SetDisable();
				}
				else
				{
					this.SealStampLeft[1].SetDisable();
				}
			}
		}
		/// <summary>
		/// Every YELLOW or YELLOW2 raises the carded side's count. For each team whose challenge is
		/// YELLOW_CARD_NUM, once that count exceeds Norma, the stamp at that team's index fails: in
		/// Left if the card is ours, in Right otherwise. For example, with Norma 1, the rival's
		/// second card fails Right[0] when our challenge is of that kind.
		/// </summary>
		private void OnJudgeFoulCard(PlayerID playerId, CSDEF.PLAYER.WARNING cardType)
		{
			switch (cardType)
			{
			case CSDEF.PLAYER.WARNING.YELLOW:
			case CSDEF.PLAYER.WARNING.YELLOW2:
				if (!this._DicCardYellowNum.ContainsKey(playerId.Side))
				{
					this._DicCardYellowNum.Add(playerId.Side, 0);
				}
				this._DicCardYellowNum[playerId.Side]++;
				for (int i = 0; i < 2; i++)
				{
					MatchChallengeTeamData challengeData = MatchCommon.Common.Data.TeamsData[i].ChallengeData;
					MatchChallengeData challengeData2 = MatchCommon.Common.Data.GetChallengeData(challengeData.ID);
					CSDEF.VS.CHALLENGE_CAT category = challengeData2.Category;
					if (category == CSDEF.VS.CHALLENGE_CAT.YELLOW_CARD_NUM)
					{
						if (challengeData2.Norma < this._DicCardYellowNum[playerId.Side])
						{
							int num = (i != (int)MatchCommon.Common.Data.OurTeamSide) ? 1 : 0;
							if (playerId.Side == MatchCommon.Common.Data.OurTeamSide)
							{
								this.SealStampLeft[num].SetDisable();
							}
							else
							{
								this.SealStampRight[num].SetDisable();
							}
						}
					}
				}
				break;
			}
		}
		private void OnHomeScoreChanged(int score)
		{
			if (!this._ISPKMatch)
			{
				this.OnScoreChanged(Side.Home, score);
			}
		}
		private void OnAwayScoreChanged(int score)
		{
			if (!this._ISPKMatch)
			{
				this.OnScoreChanged(Side.Away, score);
			}
		}
		/// <summary>
		/// Uses the same NO_LOST_POINT and LOST_POINT_NUM rules as the dialog but checks both
		/// sides' scores. A goal by us fails stamps in Right and a goal by the other side fails
		/// stamps in Left, at the index of the team whose challenge failed. For example, a score of
		/// 2 against LOST_POINT_NUM with Norma 1 fails.
		/// </summary>
		private void OnScoreChanged(Side sideScored, int score)
		{
			for (int i = 0; i < 2; i++)
			{
				MatchChallengeTeamData challengeData = MatchCommon.Common.Data.TeamsData[i].ChallengeData;
				MatchChallengeData challengeData2 = MatchCommon.Common.Data.GetChallengeData(challengeData.ID);
				bool flag = false;
				switch (challengeData2.Category)
				{
				case CSDEF.VS.CHALLENGE_CAT.NO_LOST_POINT:
					if (score > 0)
					{
						flag = true;
					}
					break;
				case CSDEF.VS.CHALLENGE_CAT.LOST_POINT_NUM:
					if (challengeData2.Norma < score)
					{
						flag = true;
					}
					break;
				}
				if (flag)
				{
					int num = (i != (int)MatchCommon.Common.Data.OurTeamSide) ? 1 : 0;
					if (sideScored == MatchCommon.Common.Data.OurTeamSide)
					{
						this.SealStampRight[num].SetDisable();
					}
					else
					{
						this.SealStampLeft[num].SetDisable();
					}
				}
			}
		}
		private void OnPenaltyShootoutStarted()
		{
			this._ISPKMatch = true;
		}
		public void OnBeforeDisable()
		{
		}
	}
}
