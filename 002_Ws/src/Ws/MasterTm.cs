/*
 * Handle onto one MasterTm row describing a tournament's coin payouts, reward groups and display
 * assets. The coin columns are separate uint values for playing and winning qualifier matches,
 * reaching the finals, and playing and winning finals matches. WinningStreakCoinBonusRate comes
 * back as a raw string holding a rate table, so callers must parse it themselves. TmName goes
 * through GetStrByStringMaster, while the two file-name columns are read raw with GetStr. TmId and
 * TmNo are plain columns, separate from the row id held in idKey.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// tm_id(uint)	トーナメントID
    /// tm_no(uint)	トーナメント番号
    /// tm_name(string)	トーナメント名(内部用)
    /// qualifiers_match_play_coins(uint)	予選マッチ参加のコイン数
    /// qualifiers_match_win_coins(uint)	予選勝利のコイン数
    /// reach_finals_coins(uint)	本戦進出のコイン数
    /// finals_match_play_coins(uint)	本戦マッチ参加のコイン数
    /// finals_match_win_coins(uint)	本戦勝利のコイン数
    /// winning_streak_coin_bonus_rate(string)	連勝コイン倍率テーブル
    /// daily_total_ep_hi_scores_reward_group_id(uint)	総EPハイスコア報酬グループID
    /// finals_ranking_reward_group_id(uint)	決勝対戦順位報酬グループID
    /// follower_reward_group_id(uint)	フォロワー報酬グループID
    /// home_bg_name(string)	ホーム背景ファイル名
    ///footer_match_icon_name(string)	フッターマッチアイコンファイル名
    ///</summary>
    [Serializable]
    public class MasterTm : MasterBase
    {
        /// <summary>
        /// The accessor creates instances through this parameterless constructor and then calls
        /// SetIdKey.
        /// </summary>
        public MasterTm()
        {
            // This equals the class name, so MasterDataAccessor<MasterTm> enumerates and reads the
            // same table; the row id used for lookups is idKey, not the TmId column.
            MsName = "MasterTm";
        }

        ///<summary>トーナメントID</summary>
        public uint TmId => MasterData.Manager.Data.GetUint(MsName, idKey, "tm_id");

        ///<summary>トーナメント番号</summary>
        public uint TmNo => MasterData.Manager.Data.GetUint(MsName, idKey, "tm_no");

        ///<summary>トーナメント名(内部用)</summary>
        public string TmName => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "tm_name");

        ///<summary>予選マッチ参加のコイン数</summary>
        public uint QualifiersMatchPlayCoins => MasterData.Manager.Data.GetUint(MsName, idKey, "qualifiers_match_play_coins");

        ///<summary>予選勝利のコイン数</summary>
        public uint QualifiersMatchWinCoins => MasterData.Manager.Data.GetUint(MsName, idKey, "qualifiers_match_win_coins");

        ///<summary>本戦進出のコイン数</summary>
        public uint ReachFinalsCoins => MasterData.Manager.Data.GetUint(MsName, idKey, "reach_finals_coins");

        ///<summary>本戦マッチ参加のコイン数</summary>
        public uint FinalsMatchPlayCoins => MasterData.Manager.Data.GetUint(MsName, idKey, "finals_match_play_coins");

        ///<summary>本戦勝利のコイン数</summary>
        public uint FinalsMatchWinCoins => MasterData.Manager.Data.GetUint(MsName, idKey, "finals_match_win_coins");

        ///<summary>連勝コイン倍率テーブル</summary>
        public string WinningStreakCoinBonusRate => MasterData.Manager.Data.GetStr(MsName, idKey, "winning_streak_coin_bonus_rate");

        ///<summary>総EPハイスコア報酬グループID</summary>
        public uint DailyTotalEpHiScoresRewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "daily_total_ep_hi_scores_reward_group_id");

        ///<summary>決勝対戦順位報酬グループID</summary>
        public uint FinalsRankingRewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "finals_ranking_reward_group_id");

        ///<summary>フォロワー報酬グループID</summary>
        public uint FollowerRewardGroupId => MasterData.Manager.Data.GetUint(MsName, idKey, "follower_reward_group_id");

        ///<summary>ホーム背景ファイル名</summary>
        public string HomeBgName => MasterData.Manager.Data.GetStr(MsName, idKey, "home_bg_name");

        ///<summary>フッターマッチアイコンファイル名</summary>
        public string FooterMatchIconName => MasterData.Manager.Data.GetStr(MsName, idKey, "footer_match_icon_name");

    }
}
