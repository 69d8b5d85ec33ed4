/*
 * Handle onto one MasterSpLoginBonus row holding a start and end DateTime, a reward group id,
 * display text read with GetStrByStringMaster and a simple-type flag, each fetched from
 * MasterData.Manager.Data whenever its property is read.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// start_dt(System.DateTime)	開始日時
    /// end_dt(System.DateTime)	終了日時
    /// reward_group_id(uint)	プレミアム報酬グループID
    /// disp_text(string)	出力文言
    ///is_simple(bool)	簡潔タイプか
    ///</summary>
    [Serializable]
    public class MasterSpLoginBonus : MasterBase
    {
        public MasterSpLoginBonus()
        {
            // Every column and Exists lookup is made under this name.
            MsName = "MasterSpLoginBonus";
        }

        ///<summary>開始日時</summary>
        public DateTime StartDt => MasterData.Manager.Data.GetDateTime(MsName, idKey, "start_dt");

        ///<summary>終了日時</summary>
        public DateTime EndDt => MasterData.Manager.Data.GetDateTime(MsName, idKey, "end_dt");

        ///<summary>プレミアム報酬グループID</summary>
        public uint RewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "reward_group_id");

        ///<summary>出力文言</summary>
        public string DispText => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "disp_text");

        ///<summary>簡潔タイプか</summary>
        public bool IsSimple => MasterData.Manager.Data.GetBool(MsName, idKey, "is_simple");

    }
}
