/*
 * Describes one player slot (its user, card, positions, senses and progress), with Optimize
 * caching the matching account and card records.
 */
using System;
using UnityEngine;
using match.defines;


namespace match
{
    namespace data
    {

    /// <summary>
    /// サッカー選手の試合用プレイヤーデータ構造体.
    /// </summary>
    [Serializable]
    struct MatchPlayerData
    {
        public UserID UserID;
        public CardID CardID;
        public CSDEF.CARD.ROLE4 PositionClass;
        public CSDEF.CARD.ROLE Position;
        public SenseID[] Senses;
        public GlitterID Glitter;
        public ulong Exp;
        public uint LbCnt;
        public MatchAccountData AccountData { get; private set; }
        public MatchCardData CardData { get; private set; }
        public void Optimize()
        {
            // The account is a struct copy taken now; the card is a shared MatchCardData object,
            // so later image replacements show through it.
            AccountData = MatchCommon.Common.Data.GetAccountData(UserID);
            CardData = MatchCommon.Common.Data.GetCardData(CardID);
        }
    }

	}
}
