/*
 * Holds one card's display data; MatchData's Replace methods fill its images and ClearResources
 * nulls them once no player still uses the card.
 */
using System;
using UnityEngine;
using match.defines;


namespace match
{
    namespace data
    {
    /// <summary>
    /// カードデータクラス.
    /// </summary>
	[Serializable]
    class MatchCardData
    {
        public CardID ID;
        public string PlayerName;
        public string PlayerShortName;
        public int UniformNumber;
        public uint Grade;
        public uint CardID;
        public Texture2D BGImage;
        public Texture2D PlayerImage;
        public Sprite CutinImage;
        public CSDEF.CARD.FOOT DominantFoot;
        /// <summary>
        /// Starts empty, not null.
        /// </summary>
        public GoalDemoID[] GoalDemos = new GoalDemoID[0];
    }

	}
}
