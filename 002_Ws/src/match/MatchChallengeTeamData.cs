/*
 * Holds a team's challenge AP values.
 */
using System;
using UnityEngine;


namespace match
{
	namespace data
	{
    /// <summary>
    /// チームチャレンジ用のパラメータ構造体.
    /// </summary>
    [Serializable]
    struct MatchChallengeTeamData
    {
        public ChallengeID ID;
        public uint ApBase;
        public uint ApRate;
        public bool IsItem() { return ApRate > 0; }
        /// <summary>
        /// Rate is a percent bonus: base 200 and rate 15 give round(200 × 1.15) = 230.
        /// </summary>
        public int GetAp() { return Mathf.RoundToInt(ApBase * (1 + ApRate/100.0f)); }
    }
	}
}
