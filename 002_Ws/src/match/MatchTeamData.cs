/*
 * Holds one side's team: name, emblem, challenge values and player slots, with Optimize resolving
 * each player's account and card.
 */
using System;
using UnityEngine;
using match.defines;


namespace match
{
    namespace data
    {

    /// <summary>
    /// サッカーチームの試合チームデータクラス.
    /// </summary>
	[Serializable]
    class MatchTeamData
    {
        public MatchChallengeTeamData ChallengeData;
        public MatchPlayerData[] PlayersData;
        public string TeamName;
        public Sprite Emblem1;

        public MatchTeamData()
        {
            PlayersData = new MatchPlayerData[0];
        }

        public void Optimize()
        {
            for(int i = 0; i < PlayersData.Length; i++)
            {
                // Indexing the array updates the stored struct; a foreach copy would lose the
                // cached data.
                PlayersData[i].Optimize();
            }
        }
    }

	}

}
