/*
 * Serializable challenge record holding an ID, a seal, a category, a norma, an image, a name and a
 * faster-win flag.
 */
using System;

using UnityEngine;

using VS = CSDEF.VS;
namespace match.data
{
    [Serializable]
    internal struct MatchChallengeData
    {
        public ChallengeID ID;
        public int SealID;
        public VS.CHALLENGE_CAT Category;
        public int Norma;
        public Sprite Image1;
        public string Name;
        public bool IsFasterWin;
    }
}
