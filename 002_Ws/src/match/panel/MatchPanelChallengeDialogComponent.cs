/*
 * Dialog that holds the user and rival detail rows and marks them cleared or failed as match
 * events arrive. SetUp sets up both rows and subscribes to challenge completion, score, foul card
 * and penalty shootout events; OnDestroy unsubscribes from them. Init runs the base dialog init
 * and then sets IsEndInit, which the owning panel component checks so that Init runs only once.
 */
using static CSDEF.VS;
using match;
using match.data;
using match.defines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace match.panel
{
	internal class MatchPanelChallengeDialogComponent : DialogBase
	{
		public MatchPanelChallengeDetailComponent DetailUser;
		public MatchPanelChallengeDetailComponent DetailRival;
		/// <summary>
		/// Set when a penalty shootout starts; from then on, score changes no longer fail
		/// challenges.
		/// </summary>
		private bool _ISPKMatch;
		/// <summary>
		/// Yellow cards counted per side; OnJudgeFoulCard only ever counts our side here.
		/// </summary>
		private Dictionary<Side, int> _DicCardYellowNum = new Dictionary<Side, int>();

		public bool IsEndInit
		{
			get;
			private set;
		}
		private void OnDestroy()
		{
			MatchEventMan instance = MatchEventMan.GetInstance();
			// Unsubscribing keeps the manager from calling handlers on a destroyed dialog.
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
			this.DetailUser.SetUp();
			this.DetailRival.SetUp();
			MatchEventMan instance = MatchEventMan.GetInstance();
			instance.OnChallengeCompleted += new MatchEventMan.OnChallengeCompletedHandler(this.OnChallengeCompleted);
			instance.OnHomeScoreChanged += new MatchEventMan.OnScoreChangedHandler(this.OnHomeScoreChanged);
			instance.OnAwayScoreChanged += new MatchEventMan.OnScoreChangedHandler(this.OnAwayScoreChanged);
			instance.OnJudgeFoulCard += new MatchEventMan.OnJudgeFoulCardHandler(this.OnJudgeFoulCard);
			instance.OnPenaltyShootoutStarted += new MatchEventMan.OnPenaltyShootoutStartedHandler(this.OnPenaltyShootoutStarted);
		}
		public override IEnumerator Init()
		{
			yield return base.Init(false);
			this.IsEndInit = true;
		}
		/// <summary>
		/// When our player completes a challenge, the row for the given side is marked cleared.
		/// When the other team's player completes a faster-win challenge, the row for that side is
		/// disabled instead; any other challenge they complete changes nothing.
		/// </summary>
		private void OnChallengeCompleted(PlayerID playerId, Side side, int challengeId)
		{
			if (playerId.Side == MatchCommon.Common.Data.OurTeamSide)
			{
				if (side == MatchCommon.Common.Data.OurTeamSide)
				{
					this.DetailUser.SetClear();
				}
				else
				{
					this.DetailRival.SetClear();
				}
			}
			else
			{
				MatchChallengeData challengeData = MatchCommon.Common.Data.GetChallengeData(new ChallengeID
				{
					ID = (long)challengeId
				});
				if (challengeData.IsFasterWin)
				{
					if (side == MatchCommon.Common.Data.OurTeamSide)
					{
						this.DetailUser.SetDisable();
					}
					else
					{
						this.DetailRival.SetDisable();
					}
				}
			}
		}
		/// <summary>
		/// Only our team's cards count. Each YELLOW or YELLOW2 raises our count, and any team whose
		/// challenge is YELLOW_CARD_NUM fails once that count exceeds its Norma. For example, Norma
		/// 2 fails on the third card. Other card types are ignored.
		/// </summary>
		private void OnJudgeFoulCard(PlayerID playerId, CSDEF.PLAYER.WARNING cardType)
		{
			if (playerId.Side != MatchCommon.Common.Data.OurTeamSide)
			{
				return;
			}
			switch (cardType)
			{
			case CSDEF.PLAYER.WARNING.YELLOW:
			case CSDEF.PLAYER.WARNING.YELLOW2:
				if (!this._DicCardYellowNum.ContainsKey(playerId.Side))
				{
					this._DicCardYellowNum.Add(playerId.Side, 0);
				}
				this._DicCardYellowNum[playerId.Side]++;
				// i is a side index: comparing it with OurTeamSide picks the user or rival row.
				for (int i = 0; i < 2; i++)
				{
					MatchChallengeTeamData challengeData = MatchCommon.Common.Data.TeamsData[i].ChallengeData;
					MatchChallengeData challengeData2 = MatchCommon.Common.Data.GetChallengeData(challengeData.ID);
					CSDEF.VS.CHALLENGE_CAT category = challengeData2.Category;
					if (category == CSDEF.VS.CHALLENGE_CAT.YELLOW_CARD_NUM)
					{
						if (challengeData2.Norma < this._DicCardYellowNum[playerId.Side])
						{
							if (i == (int)MatchCommon.Common.Data.OurTeamSide)
							{
								this.DetailUser.SetDisable();
							}
							else
							{
								this.DetailRival.SetDisable();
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
		/// Only scores of the side that isn't ours matter. For each team, a NO_LOST_POINT challenge
		/// fails on any score above zero, and a LOST_POINT_NUM challenge fails once the score
		/// exceeds Norma. For example, Norma 1 fails at a score of 2.
		/// </summary>
		private void OnScoreChanged(Side sideRival, int score)
		{
			if (MatchCommon.Common.Data.OurTeamSide != sideRival)
			{
				for (int i = 0; i < 2; i++)
				{
					MatchChallengeTeamData challengeData = MatchCommon.Common.Data.TeamsData[i].ChallengeData;
					MatchChallengeData challengeData2 = MatchCommon.Common.Data.GetChallengeData(challengeData.ID);
					switch (challengeData2.Category)
					{
					case CSDEF.VS.CHALLENGE_CAT.NO_LOST_POINT:
						if (score > 0)
						{
							if (i == (int)MatchCommon.Common.Data.OurTeamSide)
							{
								this.DetailUser.SetDisable();
							}
							else
							{
								this.DetailRival.SetDisable();
							}
						}
						break;
					case CSDEF.VS.CHALLENGE_CAT.LOST_POINT_NUM:
						if (challengeData2.Norma < score)
						{
							if (i == (int)MatchCommon.Common.Data.OurTeamSide)
							{
								this.DetailUser.SetDisable();
							}
							else
							{
								this.DetailRival.SetDisable();
							}
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Never reset, so score checks stay off for the rest of the dialog's life.
		/// </summary>
		private void OnPenaltyShootoutStarted()
		{
			this._ISPKMatch = true;
		}
	}
}
