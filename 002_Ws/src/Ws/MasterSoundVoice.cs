/*
 * Handle onto one MasterSoundVoice row: after SetIdKey, each property reads a single column (a
 * category enum, group and condition ids, call rate, priority, label and interrupt flag) from
 * MasterData.Manager.Data on every access. Label is read raw with GetStr rather than
 * GetStrByStringMaster.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    ///group_cat_1(CSDEF.SOUND_VOICE.GROUP_CAT_1)	グループカテゴリ1
    ///group_cat_2(uint)	グループカテゴリ2
    ///group_condition_id(uint)	グループ条件ID
    ///label(string)	ラベル
    ///call_rate(uint)	発声頻度
    ///priority(uint)	優先度
    ///allow_interrupt(bool)	割り込み発声を許可するか
    ///</summary>
    [Serializable]
    public class MasterSoundVoice : MasterBase
    {
        /// <summary>
        /// The parameterless constructor is required by the new() constraint on MasterDataAccessor.
        /// </summary>
        public MasterSoundVoice()
        {
            // Every column read and Exists lookup uses this name, which also equals the class name
            // the accessor enumerates by.
            MsName = "MasterSoundVoice";
        }

        ///<summary>グループカテゴリ1</summary>
        public CSDEF.SOUND_VOICE.GROUP_CAT_1 GroupCat1 => MasterData.Manager.Data.GetEnum<CSDEF.SOUND_VOICE.GROUP_CAT_1>(MsName, idKey, "group_cat_1");

        ///<summary>グループカテゴリ2</summary>
        public uint GroupCat2 => MasterData.Manager.Data.GetUint(MsName, idKey, "group_cat_2");

        ///<summary>グループ条件ID</summary>
        public uint GroupConditionId => MasterData.Manager.Data.GetUint(MsName, idKey, "group_condition_id");

        ///<summary>ラベル</summary>
        public string Label => MasterData.Manager.Data.GetStr(MsName, idKey, "label");

        ///<summary>発声頻度</summary>
        public uint CallRate => MasterData.Manager.Data.GetUint(MsName, idKey, "call_rate");

        ///<summary>優先度</summary>
        public uint Priority => MasterData.Manager.Data.GetUint(MsName, idKey, "priority");

        ///<summary>割り込み発声を許可するか</summary>
        public bool AllowInterrupt => MasterData.Manager.Data.GetBool(MsName, idKey, "allow_interrupt");

    }
}
