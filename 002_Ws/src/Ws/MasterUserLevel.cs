/*
 * Handle onto one MasterUserLevel row giving a level, the cumulative experience needed to reach it
 * as a ulong, and the maximum GP and support count at that level.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// user_level(uint)	レベル
    /// req_user_exp(ulong)	到達に必要な累計経験値
    /// max_gp(uint)	最大GP
    ///max_support_num(uint)	最大サポート発動数
    ///</summary>
    [Serializable]
    public class MasterUserLevel : MasterBase
    {
        /// <summary>
        /// Created by MasterDataAccessor through new T().
        /// </summary>
        public MasterUserLevel()
        {
            // This is the table name for every column read and for Exists.
            MsName = "MasterUserLevel";
        }

        ///<summary>レベル</summary>
        public uint UserLevel => MasterData.Manager.Data.GetUint(MsName, idKey, "user_level");

        ///<summary>到達に必要な累計経験値</summary>
        public ulong ReqUserExp => MasterData.Manager.Data.GetUlong(MsName, idKey, "req_user_exp");

        ///<summary>最大GP</summary>
        public uint MaxGp => MasterData.Manager.Data.GetUint(MsName, idKey, "max_gp");

        ///<summary>最大サポート発動数</summary>
        public uint MaxSupportNum => MasterData.Manager.Data.GetUint(MsName, idKey, "max_support_num");

    }
}
