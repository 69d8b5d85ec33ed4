/*
 * Handle onto one MasterSpLeague row describing a league's entry condition and its reward group.
 * The condition is spread over columns that a caller combines: a DECK_COND type, a card filter
 * group id, whether reserves count, a card count and a COMPARISON_OP to compare the count against.
 * Name and Desc are read with GetStrByStringMaster and the other columns with typed getters, each
 * anew on every property access.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// name(string)	スパリーグ名
    /// desc(string)	説明文
    /// cond_type(CSDEF.SP_LEAGUE.DECK_COND)	参戦条件タイプ
    /// cond_card_filter_group_id(uint)	カードフィルターグループID
    /// cond_include_reserve(bool)	控え要員を含めるかどうか
    /// cond_card_num(uint)	条件を満たすカード枚数
    /// cond_card_num_comparison_sp(CSDEF.SP_LEAGUE.COMPARISON_OP)	条件比較演算子
    /// param_up_rate_per_extra(uint)	上昇倍率(条件枚数に達した時点より、追加で１枚カードを入れた場合ごとに)
    ///param_down_rate(uint)	減少倍率
    ///reward_group_id(uint)	賞品グループID
    ///</summary>
    [Serializable]
    public class MasterSpLeague : MasterBase
    {
        /// <summary>
        /// The parameterless constructor is needed because MasterDataAccessor creates handles
        /// through new T().
        /// </summary>
        public MasterSpLeague()
        {
            // This must match the class name, because MasterDataAccessor<MasterSpLeague>
            // enumerates rows by typeof(T).Name while these properties read by MsName.
            MsName = "MasterSpLeague";
        }

        ///<summary>スパリーグ名</summary>
        public string Name => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "name");

        ///<summary>説明文</summary>
        public string Desc => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "desc");

        ///<summary>参戦条件タイプ</summary>
        public CSDEF.SP_LEAGUE.DECK_COND CondType => MasterData.Manager.Data.GetEnum<CSDEF.SP_LEAGUE.DECK_COND>(MsName, idKey, "cond_type");

        ///<summary>カードフィルターグループID</summary>
        public uint CondCardFilterGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "cond_card_filter_group_id");

        ///<summary>控え要員を含めるかどうか</summary>
        public bool CondIncludeReserve => MasterData.Manager.Data.GetBool(MsName, idKey, "cond_include_reserve");

        ///<summary>条件を満たすカード枚数</summary>
        public uint CondCardNum => MasterData.Manager.Data.GetUint(MsName, idKey, "cond_card_num");

        ///<summary>条件比較演算子</summary>
        public CSDEF.SP_LEAGUE.COMPARISON_OP CondCardNumComparisonSp => MasterData.Manager.Data.GetEnum<CSDEF.SP_LEAGUE.COMPARISON_OP>(MsName, idKey, "cond_card_num_comparison_sp");

        ///<summary>上昇倍率(条件枚数に達した時点より、追加で１枚カードを入れた場合ごとに)</summary>
        public uint ParamUpRatePerExtra => MasterData.Manager.Data.GetUint(MsName, idKey, "param_up_rate_per_extra");

        ///<summary>減少倍率</summary>
        public uint ParamDownRate => MasterData.Manager.Data.GetUint(MsName, idKey, "param_down_rate");

        ///<summary>賞品グループID</summary>
        public uint RewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "reward_group_id");

    }
}
