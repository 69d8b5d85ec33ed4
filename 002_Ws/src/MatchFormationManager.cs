/*
 * Holds, in static fields, the match type, team side and edit flag of the formation screen in use,
 * and answers deck, formation and card queries from them. SetInfo fills this state and Init clears
 * it. GetSceneNameBack also clears it after reading the back scene, so it ends the session. When
 * editing is allowed, answers come from the user's own decks and cards in Work.User. Otherwise
 * they come from MatchDataManager for the current match type and side, and the deck count and deck
 * id are fixed at 1.
 */
using Ws;
using System;
using UnityEngine;
using AssetBundles;
using Ws.WorkData;
using Ws.WorkData.Common;
using static CSDEF;
using static Ws.TextInfo;

[System.Serializable]
public class MatchDeckIdList
{
	/// <summary>
	/// Maps each match type to one uint deck id; Add with a type already present throws, while
	/// indexer assignment overwrites it.
	/// </summary>
	public System.Collections.Generic.Dictionary<CSDEF.MATCH.TYPE, uint> config = new System.Collections.Generic.Dictionary<CSDEF.MATCH.TYPE, uint>();
}

public class MatchFormationManager : MonoBehaviour
{
	/// <summary>
	/// Tells where card data comes from: dataType picks the source, and deckIdNpc carries a deck id
	/// that GetLocalCardDataInfo leaves at 0 when editing.
	/// </summary>
	public struct LocalCardDataInfo
	{
		public LocalCardData.DATA_TYPE dataType;
		public uint deckIdNpc;
	}

	/// <summary>
	/// NONE means no match is being formed, which is what IsMatch tests.
	/// </summary>
	public static CSDEF.MATCH.TYPE matchType = CSDEF.MATCH.TYPE.NONE;
	public static CSDEF.TEAM.SIDE side;
	/// <summary>
	/// Chooses the data source for every getter below: true reads the user's own decks and cards,
	/// false reads the fixed match data.
	/// </summary>
	public static bool canEdit = false;

	public static void Init()
	{
		matchType = CSDEF.MATCH.TYPE.NONE;
		side = CSDEF.TEAM.SIDE.HOME;
		canEdit = false;
	}

	public static void SetInfo(CSDEF.MATCH.TYPE matchType, CSDEF.TEAM.SIDE side, bool canEdit)
	{
		MatchFormationManager.matchType = matchType;
		MatchFormationManager.side = side;
		MatchFormationManager.canEdit = canEdit;
	}

	public static bool IsMatch()
	{
		bool flag = false;
		if (MatchFormationManager.matchType != MATCH.TYPE.NONE)
		{
			flag = true;
		}
		return flag;
	}

	public static string GetSceneNameBack()
	{
		// The back scene is read before Init resets the static state, so matchType and side are
		// back to defaults once this returns.
		string backSceneFromFormation = MatchDataManager.GetBackSceneFromFormation();
		MatchFormationManager.Init();
		return backSceneFromFormation;
	}

	/// <summary>
	/// When editing, only decks of category NORMAL count; for example, three NORMAL decks plus one
	/// of another category gives 3.
	/// </summary>
	public static int GetEnableDecksCount()
	{
		int num = 0;
		if (MatchFormationManager.canEdit)
		{
			foreach (DeckWork current in Work.User.Decks)
			{
				if (current.DeckCat == CSDEF.DECK.CAT.NORMAL)
				{
					num++;
				}
			}
		}
		else
		{
			num = 1;
		}
		return num;
	}

	public static uint GetNowSelectedDeckId()
	{
		uint result = 1u;
		if (MatchFormationManager.canEdit)
		{
			result = MatchDataManager.startInfo.GetDefaultDeckId();
		}
		else
		{
			result = 1u;
		}
		return result;
	}

	public static void SetDeckId(uint deckId)
	{
		UserDeck.SaveMatchDefaultDeckId(MatchFormationManager.matchType, deckId);
	}

	public static MatchFormationManager.LocalCardDataInfo GetLocalCardDataInfo()
	{
		MatchFormationManager.LocalCardDataInfo result = default(MatchFormationManager.LocalCardDataInfo);
		result.dataType = LocalCardData.DATA_TYPE.NONE;
		result.deckIdNpc = 0u;
		if (MatchFormationManager.canEdit)
		{
			result.dataType = LocalCardData.DATA_TYPE.DECK_USER;
		}
		else
		{
			result = MatchDataManager.GetCardDataInfoNotEdit(MatchFormationManager.matchType, MatchFormationManager.side);
		}
		return result;
	}

	/// <summary>
	/// When editing, the selected deck id must exist in Work.User.Decks. Otherwise the side's
	/// integer value indexes the match team info array.
	/// </summary>
	public static uint GetNowSelectedFormationId()
	{
		uint result = 1u;
		if (MatchFormationManager.canEdit)
		{
			result = Work.User.Decks[MatchFormationManager.GetNowSelectedDeckId()].FormationId;
		}
		else
		{
			result = MatchDataManager.startInfo.teamInfo[(int)MatchFormationManager.side].formationId;
		}
		return result;
	}

	/// <summary>
	/// When editing, the key must exist in Work.User.Cards; otherwise MatchDataManager resolves it
	/// for the current type and side.
	/// </summary>
	public static CardWork GetCardWork(ulong key)
	{
		CardWork result = new CardWork();
		if (MatchFormationManager.canEdit)
		{
			result = Work.User.Cards[key];
		}
		else
		{
			result = MatchDataManager.GetCardWorkNotEdit(MatchFormationManager.matchType, MatchFormationManager.side, key);
		}
		return result;
	}
}
