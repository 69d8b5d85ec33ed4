/*
 * Pairs an excitement point value with a reward box type.
 */
using UnityEngine;

namespace match.data
{
    /// <summary>
    /// ランダムエキサイトポイントの表示設定.
    /// </summary>
    [System.Serializable]
    internal struct MatchExcitementPointNormaData
    {
        public int Point;

        public CSDEF.REWARD.BOX BoxType;
    }
}
