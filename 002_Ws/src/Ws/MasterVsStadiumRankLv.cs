/*
 * Handle onto one MasterVsStadiumRankLv row, one rank-and-level step, holding AP thresholds,
 * demotion data and several reward definitions. MatchWinAp is uint but MatchLoseAp is int, so a
 * loss can carry a negative AP change. DownStadiumRankLvId is an int row id in this same table, so
 * a caller can pass it to MasterDataAccessor<MasterVsStadiumRankLv> to get the demotion row's
 * handle. Rank 1, rank 2 and level rewards each take four columns: a REWARD.CATE enum, two uint
 * subcategories and a count. Separate uint group ids cover rank-up, level-up, best-rank and win
 * rewards.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// vs_stadium_rank(uint)	スタジアムランク
    /// vs_stadium_lv(uint)	スタジアムレベル
    /// next_ap(uint)	次Lvに必要な累計AP
    /// match_win_ap(uint)	対戦に勝った時に加算されるAP
    /// match_lose_ap(int)	対戦に負けた時に加算(減算)されるAP
    /// down_stadium_rank_lv_id(int)	降格先のID(降格直後はプレイヤーのlvとは異なる)
    /// is_forced_down(bool)	Lv100の時に、降級にならない代わりに任意にランクを降格させられるかどうか
    /// final_reward_pb(uint)	ランク到達報酬のPB
    /// final_reward_coin(uint)	ランク到達報酬のコイン
    /// rank_1_rewrad_cat_1(CSDEF.REWARD.CATE)	順位報酬のカテゴリ1
    /// rank_1_rewrad_cat_2(uint)	順位報酬のカテゴリ2
    /// rank_1_rewrad_cat_3(uint)	順位報酬のカテゴリ3
    /// rank_1_reward_num(uint)	順位報酬の獲得数
    /// rank_2_rewrad_cat_1(CSDEF.REWARD.CATE)	順位報酬のカテゴリ1
    /// rank_2_rewrad_cat_2(uint)	順位報酬のカテゴリ2
    /// rank_2_rewrad_cat_3(uint)	順位報酬のカテゴリ3
    /// rank_2_reward_num(uint)	順位報酬の獲得数
    /// lv_reward_cat_1(CSDEF.REWARD.CATE)	レベル報酬のカテゴリ1
    /// lv_reward_cat_2(uint)	レベル報酬のカテゴリ2
    /// lv_reward_cat_3(uint)	レベル報酬のカテゴリ3
    /// lv_reward_num(uint)	レベル報酬の獲得数
    /// rank_reward_group_id(uint)	ランク昇格報酬グループID
    /// lv_reward_group_id(uint)	レベルアップ報酬
    /// best_rank_reward_group_id(uint)	ベストランク到達報酬
    ///</summary>
    [Serializable]
    public class MasterVsStadiumRankLv : MasterBase
    {
        /// <summary>
        /// MasterDataAccessor builds this through new T() and then calls SetIdKey. For example,
        /// indexing with DownStadiumRankLvId 0 leaves idKey unset at 0, so that handle reads row 0.
        /// </summary>
        public MasterVsStadiumRankLv()
        {
            // This matches the class name, so the accessor's enumeration and every property here,
            // including the reward and image columns, read the same table.
            MsName = "MasterVsStadiumRankLv";
        }

        ///<summary>スタジアムランク</summary>
        public uint VsStadiumRank => MasterData.Manager.Data.GetUint(MsName, idKey, "vs_stadium_rank");

        ///<summary>スタジアムレベル</summary>
        public uint VsStadiumLv => MasterData.Manager.Data.GetUint(MsName, idKey, "vs_stadium_lv");

        ///<summary>次Lvに必要な累計AP</summary>
        public uint NextAp => MasterData.Manager.Data.GetUint(MsName, idKey, "next_ap");

        ///<summary>対戦に勝った時に加算されるAP</summary>
        public uint MatchWinAp => MasterData.Manager.Data.GetUint(MsName, idKey, "match_win_ap");

        ///<summary>対戦に負けた時に加算(減算)されるAP</summary>
        public int MatchLoseAp => MasterData.Manager.Data.GetInt(MsName, idKey, "match_lose_ap");

        ///<summary>降格先のID(降格直後はプレイヤーのlvとは異なる)</summary>
        public int DownStadiumRankLvId => MasterData.Manager.Data.GetInt(MsName, idKey, "down_stadium_rank_lv_id");

        ///<summary>Lv100の時に、降級にならない代わりに任意にランクを降格させられるかどうか</summary>
        public bool IsForcedDown => MasterData.Manager.Data.GetBool(MsName, idKey, "is_forced_down");

        ///<summary>ランク到達報酬のPB</summary>
        public uint FinalRewardPb => MasterData.Manager.Data.GetUint(MsName, idKey, "final_reward_pb");

        ///<summary>ランク到達報酬のコイン</summary>
        public uint FinalRewardCoin => MasterData.Manager.Data.GetUint(MsName, idKey, "final_reward_coin");

        ///<summary>順位報酬のカテゴリ1</summary>
        public CSDEF.REWARD.CATE Rank1RewradCat1 => MasterData.Manager.Data.GetEnum<CSDEF.REWARD.CATE>(MsName, idKey, "rank_1_rewrad_cat_1");

        ///<summary>順位報酬のカテゴリ2</summary>
        public uint Rank1RewradCat2 => MasterData.Manager.Data.GetUint(MsName, idKey, "rank_1_rewrad_cat_2");

        ///<summary>順位報酬のカテゴリ3</summary>
        public uint Rank1RewradCat3 => MasterData.Manager.Data.GetUint(MsName, idKey, "rank_1_rewrad_cat_3");

        ///<summary>順位報酬の獲得数</summary>
        public uint Rank1RewardNum => MasterData.Manager.Data.GetUint(MsName, idKey, "rank_1_reward_num");

        ///<summary>順位報酬のカテゴリ1</summary>
        public CSDEF.REWARD.CATE Rank2RewradCat1 => MasterData.Manager.Data.GetEnum<CSDEF.REWARD.CATE>(MsName, idKey, "rank_2_rewrad_cat_1");

        ///<summary>順位報酬のカテゴリ2</summary>
        public uint Rank2RewradCat2 => MasterData.Manager.Data.GetUint(MsName, idKey, "rank_2_rewrad_cat_2");

        ///<summary>順位報酬のカテゴリ3</summary>
        public uint Rank2RewradCat3 => MasterData.Manager.Data.GetUint(MsName, idKey, "rank_2_rewrad_cat_3");

        ///<summary>順位報酬の獲得数</summary>
        public uint Rank2RewardNum => MasterData.Manager.Data.GetUint(MsName, idKey, "rank_2_reward_num");

        ///<summary>レベル報酬のカテゴリ1</summary>
        public CSDEF.REWARD.CATE LvRewardCat1 => MasterData.Manager.Data.GetEnum<CSDEF.REWARD.CATE>(MsName, idKey, "lv_reward_cat_1");

        ///<summary>レベル報酬のカテゴリ2</summary>
        public uint LvRewardCat2 => MasterData.Manager.Data.GetUint(MsName, idKey, "lv_reward_cat_2");

        ///<summary>レベル報酬のカテゴリ3</summary>
        public uint LvRewardCat3 => MasterData.Manager.Data.GetUint(MsName, idKey, "lv_reward_cat_3");

        ///<summary>レベル報酬の獲得数</summary>
        public uint LvRewardNum => MasterData.Manager.Data.GetUint(MsName, idKey, "lv_reward_num");

        ///<summary>ランク昇格報酬グループID</summary>
        public uint RankRewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "rank_reward_group_id");

        ///<summary>レベルアップ報酬</summary>
        public uint LvRewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "lv_reward_group_id");

        ///<summary>ランクカード画像名</summary>
        public string RankCardImageName => MasterData.Manager.Data.GetStr(MsName, idKey, "rank_card_image_name");

        ///<summary>勝利報酬があるか</summary>
        public bool WinRewardFlag => MasterData.Manager.Data.GetBool(MsName, idKey, "win_reward_flag");

        ///<summary>勝利報酬グループID</summary>
        public uint WinRewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "win_reward_group_id");

        ///<summary>ベストランク到達報酬</summary>
        public uint BestRankRewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "best_rank_reward_group_id");

    }
}
