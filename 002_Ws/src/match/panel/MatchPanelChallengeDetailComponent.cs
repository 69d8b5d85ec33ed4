/*
 * Shows one side's challenge in the challenge dialog: its name, its AP reward, an item marker, and
 * the seal stamp whose seal id matches the challenge. SetUp picks the team from the serialized
 * side, fills the texts and hides the clear, failed and mask overlays. The owning dialog then
 * calls SetClear or SetDisable as match events arrive.
 */
using static CSDEF.PLAYER;
using static CSDEF.VS;
using match;
using match.data;
using match.defines;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
	internal class MatchPanelChallengeDetailComponent : MonoBehaviour
	{
		/// <summary>
		/// NONE leaves SetUp using Side.Home.
		/// </summary>
		public enum PLAYER_SIDE
		{
			NONE,
			USER,
			RIVAL
		}

		[Serializable]
		public class SealStampComponent
		{
			public int SealId;
			public MatchPanelChallengeSealStampComponent SealStamp;
		}

		[SerializeField]
		private GameObject _ObjMask;
		[SerializeField]
		private GameObject _ObjClear;
		[SerializeField]
		private GameObject _ObjFailed;
		[SerializeField]
		private Text _TextContent;
		[SerializeField]
		private Text _TextAp;
		[SerializeField]
		private Text _TextApItem;
		[SerializeField]
		private GameObject _ObjItem;
		[SerializeField]
		private MatchPanelChallengeDetailComponent.PLAYER_SIDE _PlayerSide;

		/// <summary>
		/// Cached by SetUp so that SetDisable finds the same stamp entry.
		/// </summary>
		private int _SealId;
		[SerializeField]
		private List<MatchPanelChallengeDetailComponent.SealStampComponent> _ListSealStampComponent = new List<MatchPanelChallengeDetailComponent.SealStampComponent>();

		private void OnDestroy()
		{
		}
		public void SetUp()
		{
			MatchData data = MatchCommon.Common.Data;
			Side teamSide = Side.Home;
			switch (this._PlayerSide)
			{
			case MatchPanelChallengeDetailComponent.PLAYER_SIDE.USER:
				teamSide = data.OurTeamSide;
				break;
			case MatchPanelChallengeDetailComponent.PLAYER_SIDE.RIVAL:
				// The rival is the opposite of our side, e.g. OurTeamSide Away gives Home.
				teamSide = ((data.OurTeamSide != Side.Home) ? Side.Home : Side.Away);
				break;
			}
			MatchChallengeData challengeData = data.GetChallengeData(data.TeamsData[(int)teamSide].ChallengeData.ID);
			this._SealId = challengeData.SealID;
			// First throws InvalidOperationException when no entry matches, so the list needs an
			// entry for every seal id a challenge can use. Entries with other ids are hidden
			// below.
			this._ListSealStampComponent.Where((MatchPanelChallengeDetailComponent.SealStampComponent stamp) => stamp.SealId == this._SealId).First<MatchPanelChallengeDetailComponent.SealStampComponent>().SealStamp.SetUp(data.TeamsData[(int)teamSide].ChallengeData.ID);
			foreach (MatchPanelChallengeDetailComponent.SealStampComponent current in this._ListSealStampComponent)
			{
				if (current.SealId != this._SealId)
				{
					current.SealStamp.gameObject.SetActive(false);
				}
			}
			// Item challenges show the AP in _TextApItem and leave _TextAp empty; other challenges
			// do the reverse. For example, AP 30 shows "+30".
			this._TextAp.text = ((!data.TeamsData[(int)teamSide].ChallengeData.IsItem()) ? ("+" + data.TeamsData[(int)teamSide].ChallengeData.GetAp().ToString()) : string.Empty);
			this._TextApItem.text = ((!data.TeamsData[(int)teamSide].ChallengeData.IsItem()) ? string.Empty : ("+" + data.TeamsData[(int)teamSide].ChallengeData.GetAp().ToString()));
			this._TextContent.text = challengeData.Name;
			this._ObjItem.SetActive(data.TeamsData[(int)teamSide].ChallengeData.IsItem());
			this._ObjMask.SetActive(false);
			this._ObjClear.SetActive(false);
			this._ObjFailed.SetActive(false);
		}
		public void SetClear()
		{
			this._ObjClear.SetActive(true);
		}
		public void SetDisable()
		{
			this._ObjMask.SetActive(true);
			this._ObjFailed.SetActive(true);
			// Also turns off the clear effects of the matching stamp; like SetUp, it throws if no
			// entry matches.
			this._ListSealStampComponent.Where((MatchPanelChallengeDetailComponent.SealStampComponent stamp) => stamp.SealId == this._SealId).First<MatchPanelChallengeDetailComponent.SealStampComponent>().SealStamp.SetEnableClear(false);
		}
	}
}
