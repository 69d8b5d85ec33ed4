/*
 * Handle onto one MasterSpMatch row. It links to a match group and an NPC deck by id, and holds
 * difficulty, GP cost, user and card experience, and an EP reward group id, all read as uint. Only
 * SpMatchName goes through GetStrByStringMaster.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// sp_match_group_id(uint)	スパ決定戦グループID
    /// sp_match_name(string)	スパ決定戦名
    /// npc_deck_id(uint)	NPCデッキID
    /// difficulty(uint)	難易度
    /// consume_gp(uint)	消費GP
    /// user_exp(uint)	ユーザー経験値
    /// card_exp(uint)	カード経験値
    /// ep_reward_group_id(uint)	EP報酬グループID
    ///</summary>
    [Serializable]
    public class MasterSpMatch : MasterBase
    {
        /// <summary>
        /// Required by the new() constraint on MasterDataAccessor.
        /// </summary>
        public MasterSpMatch()
        {
            // This matches the class name, so enumeration and column reads address the same table.
            MsName = "MasterSpMatch";
        }

        ///<summary>スパ決定戦グループID</summary>
        public uint SpMatchGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "sp_match_group_id");

        ///<summary>スパ決定戦名</summary>
        public string SpMatchName => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "sp_match_name");

        ///<summary>NPCデッキID</summary>
        public uint NpcDeckId => MasterData.Manager.Data.GetUint(MsName, idKey, "npc_deck_id");

        ///<summary>難易度</summary>
        public uint Difficulty => MasterData.Manager.Data.GetUint(MsName, idKey, "difficulty");

        ///<summary>消費GP</summary>
        public uint ConsumeGp => MasterData.Manager.Data.GetUint(MsName, idKey, "consume_gp");

        ///<summary>ユーザー経験値</summary>
        public uint UserExp => MasterData.Manager.Data.GetUint(MsName, idKey, "user_exp");

        ///<summary>カード経験値</summary>
        public uint CardExp => MasterData.Manager.Data.GetUint(MsName, idKey, "card_exp");

        ///<summary>EP報酬グループID</summary>
        public uint EpRewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "ep_reward_group_id");

    }
}
