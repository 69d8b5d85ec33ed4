/*
 * Picks the deck to preselect for each match type, stored through LocalSaveData as a map from
 * match type to deck id. When the saved deck has an empty card slot, it falls back to the user's
 * current deck and saves that choice.
 */
using UnityEngine;

namespace Ws
{
	public static class UserDeck
	{
		/// <summary>
		/// A deck is usable only when every position holds a card id; since the id is ulong, the
		/// &lt;= 0 test matches exactly 0.
		/// </summary>
		public static bool CanUse( uint deckId )
		{
			bool canUse = true;

			foreach( ulong cardId in WorkData.Work.User.Decks[deckId].GetPosUserCardIds() )
			{
				if( cardId <= 0 )
				{
					canUse = false;
					break;
				}
			}

			return canUse;
		}

		/// <summary>
		/// マッチ中にデッキを変更しなかった場合、選択されたデッキIDを返す
		/// </summary>
		public static uint GetMatchDefaultDeckId( CSDEF.MATCH.TYPE matchType )
		{
			MatchDeckIdList matchDeckIdList = LocalSaveData.LoadMatchDeckIdList();

			// なにもセーブされていない状態の場合、カレントデッキIDを使用
			uint deckID = WorkData.Work.User.CurrentDeckId;

			if( matchDeckIdList != null )
			{
				if( matchDeckIdList.config.ContainsKey( matchType ) )
				{
					deckID = matchDeckIdList.config[ matchType ];
				}
			}

			// The fallback rewrites the saved entry, so the next call reads the current deck id
			// directly; CurrentDeckId itself is not checked with CanUse.
			if( !CanUse( deckID ) )
			{
				deckID = WorkData.Work.User.CurrentDeckId;
				SaveMatchDefaultDeckId( matchType, deckID );
			}

			return deckID;
		}

		public static void SaveMatchDefaultDeckId( CSDEF.MATCH.TYPE matchType, uint deckId )
		{
			MatchDeckIdList matchDeckIdList = LocalSaveData.LoadMatchDeckIdList();

			if( matchDeckIdList != null )
			{
				if( matchDeckIdList.config.ContainsKey( matchType ) )
				{
					matchDeckIdList.config[ matchType ] = deckId;
				}
				else
				{
					matchDeckIdList.config.Add( matchType, deckId );
				}
			}
			else
			{
				// When nothing has been saved yet, a new list is started with this single entry.
				matchDeckIdList = new MatchDeckIdList();
				matchDeckIdList.config.Add( matchType, deckId );
			}

			LocalSaveData.SaveMatchDeckIdList( matchDeckIdList );
		}
	}
}
