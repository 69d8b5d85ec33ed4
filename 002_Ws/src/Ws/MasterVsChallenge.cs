/*
 * Handle onto one MasterVsChallenge row: a seal id held as int, a CHALLENGE_CAT enum, a faster-win
 * flag, a name read with GetStrByStringMaster, and an int quota value.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// vs_seal_id(int)	封印マスターID
    /// vs_challenge_cat(CSDEF.VS.CHALLENGE_CAT)	チャレンジカテゴリ
    /// is_faster_win(bool)	早期決着勝利かどうか
    /// name(string)	名前
    ///norma_value(int)	ノルマ値
    ///</summary>
    [Serializable]
    public class MasterVsChallenge : MasterBase
    {
        /// <summary>
        /// Required by MasterDataAccessor's new() constraint.
        /// </summary>
        public MasterVsChallenge()
        {
            // This matches the class name, so enumeration and column reads use one table.
            MsName = "MasterVsChallenge";
        }

        ///<summary>封印マスターID</summary>
        public int VsSealId => MasterData.Manager.Data.GetInt(MsName, idKey, "vs_seal_id");

        ///<summary>チャレンジカテゴリ</summary>
        public CSDEF.VS.CHALLENGE_CAT VsChallengeCat => MasterData.Manager.Data.GetEnum<CSDEF.VS.CHALLENGE_CAT>(MsName, idKey, "vs_challenge_cat");

        ///<summary>早期決着勝利かどうか</summary>
        public bool IsFasterWin => MasterData.Manager.Data.GetBool(MsName, idKey, "is_faster_win");

        ///<summary>名前</summary>
        public string Name => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "name");

        ///<summary>ノルマ値</summary>
        public int NormaValue => MasterData.Manager.Data.GetInt(MsName, idKey, "norma_value");

    }
}
