/*
 * Collects the constants for the menu scenes: asset bundle paths, help page paths, popup and
 * parameter colours, dialog button ids, prefab names, cost types, campaign categories and tips
 * conditions. The one piece of logic is GetFesState, which combines a feature switch from
 * WSCCommon with the tournament schedule in Ws.WorkData to pick a festival phase. The
 * parameterless overload takes its time from Ws.WTTime.GetNowJST, and the DateTime overload does
 * the comparison. Both read shared work data, so the result can change as that data is updated.
 */
using System;
using UnityEngine;

public static partial class Constants
{
    /// <summary>
    /// Each nested class groups the values for one menu scene, and callers reach them as
    /// Constants.Menu.Scene.Name.
    /// </summary>
    public static class Menu
    {
        /// <summary>
        /// 外郭・メニューシーン共通情報
        /// </summary>
        public static class Common
        {
            /// <summary>
            /// 外郭　共通バンドルパス
            /// </summary>
            public const string BUNDLE_PATH = "ws/menu/menu_common";
            /// <summary>
            /// 外槨　共通サブバンドルパス
            /// </summary>
            public const string BUNDLE_SUB_PATH = "ws/menu/menu_common_sub";

            /// <summary>
            /// This is a relative path with no host, so callers must put it after a base address
            /// themselves.
            /// </summary>
            public const string HELP_URL = "help/index.php";
            /// <summary>
            /// This template is private, so code outside the class fills it only through
            /// GetDetailHelpUrl.
            /// </summary>
            private const string HELP_DETAIL_URL = "help/detail.php?id={0}";

            /// <summary>
            /// ヘルプ詳細ID (GetDetailHelpUrl)
            /// </summary>
            public enum HelpType
            {
                /// <summary>
                /// The enum value is the help id itself, so cast it to uint and pass it to
                /// GetDetailHelpUrl.
                /// </summary>
                ROAD_TO_GLORY = 56,
            }

            /// <summary>
            /// For example, GetDetailHelpUrl(56) returns "help/detail.php?id=56".
            /// </summary>
            public static string GetDetailHelpUrl(uint help_id)
            {
                // The id is written in decimal and is not escaped. Because the id is a uint, no
                // sign or other characters can appear in it.
                return string.Format(HELP_DETAIL_URL, help_id);
            }


            /// <summary>
            /// ポップアップ背景色
            /// </summary>
            public static readonly Color DEFAULT_MASK_COLOR = new Color32(0, 0, 0, 170);
            /// <summary>
            /// レーダー色
            /// </summary>
            public static readonly Color DEFAULT_RADER_COLOR = new Color32(0, 91, 194, 255);
            /// <summary>
            /// パラメータ減算値の色
            /// </summary>
            public static readonly Color DEFAULT_MINUS_VALUE_COLOR = new Color32(255, 136, 109, 255);
            /// <summary>
            /// パラメータ加算値の色
            /// </summary>
            public static readonly Color DEFAULT_PLUS_VALUE_COLOR = new Color32(70, 255, 255, 255);

            /// <summary>
            /// 選択肢ボタン用モード定義
            /// </summary>
            public enum ButtonId
            {
                /// <summary />
                None = 0,
                /// <summary>OKボタンが押された (OK / CANCEL)</summary>
                Ok = 1,
                /// <summary>Cancelボタンが押された (OK / CANCEL)</summary>
                Cancel,

                /// <summary>Yesボタンが押された (YES / NO)</summary>
                Yes,
                /// <summary>Noボタンが押された (YES / NO)</summary>
                No,

                /// <summary>Retryボタンが押された (RETRY / ABORT)</summary>
                Retry,
                /// <summary>Abortボタンが押された (RETRY / ABORT)</summary>
                Abort,
            };

            /// <summary>
            /// These are prefab names kept as string constants, so every caller refers to a prefab
            /// by the same spelling.
            /// </summary>
            public static class Prefabs
            {
                public const string SUPPORT_WINDOW_POPUP = "SupportWindowPopup";
                public const string ITEM_GET_DIALOG = "ItemGetDialog";
                public const string COMMON_CAMPAIGN_BAR = "CommonCampaignBar";
            }
        }
        /// <summary>
        /// カードシーン
        /// </summary>
        public static class Card
        {
            /// <summary>
            /// メニュー共通カードバンドルパス
            /// </summary>
            public const string BUNDLE_PATH = "ws/menu/card/ws_menu_card";

            /// <summary>
            /// LimitBreak is a non-static class, but it holds only the nested enum.
            /// </summary>
            public class LimitBreak
            {

                /// <summary>
                /// レーダー光源種別定義
                /// </summary>
                public enum LIGHT_TYPE
                {
                    /// <summary>
                    /// Numbering starts at 1, so the default value 0 of LIGHT_TYPE matches none of
                    /// the named members.
                    /// </summary>
                    Small = 1,
                    Middle,
                    Large,
                }
            }


        }
        /// <summary>
        /// 試合シーン
        /// </summary>
        public static class Match
        {
            #region NetData

            /// <summary>
            /// 消費コスト種別
            /// </summary>
            public enum CostType
            {
                None = 0,   // プレビュー以下の値を返されたら不正なのでここから始める
                /// <summary>
                /// GP is 1 and BP is 2, following on from None.
                /// </summary>
                GP,
                BP,
                /// <summary>
                /// NONE is an alias with the same value 0 as None, so the two compare equal.
                /// </summary>
                NONE = None,
            };

            #endregion

            /// <summary>
            /// This overload takes the current time from Ws.WTTime.GetNowJST and passes it to the
            /// DateTime overload.
            /// </summary>
            public static FesState GetFesState()
            {
                DateTime nowDt = Ws.WTTime.GetNowJST();
                return GetFesState(nowDt);
            }
            /// <summary>
            /// The DateTime overload can be given any moment, for example a future time to preview
            /// the phase it would return.
            /// </summary>
            public static FesState GetFesState(DateTime nowDt)
            {
                // None is returned when the festival feature is off, whatever the schedule says.
                FesState fesState = FesState.None;
                if (WSCCommon.IsDispFest())    // フェス機能が有効か
                {
                    // With the feature on, the result is at least Qualifiers, even when no
                    // tournament data exists.
                    fesState = FesState.Qualifiers;
                    // Reading Tm.Taikais is done only after Exists() is true.
                    if (Ws.WorkData.Work.Mode.Tm.Exists())  // TM情報が有効か
                    {
                        var tm = Ws.WorkData.Work.Mode.Tm;
                        // The loop does not stop at the first match, and it never sets the state
                        // back once it has changed. So if any tournament's finals have started,
                        // the result is Finals, whatever the order of the tournaments.
                        foreach (var taikai in tm.Taikais)
                        {
                            // The test includes equality. For example, if the finals start at
                            // 10:00 and nowDt is exactly 10:00, the result is Finals.
                            if (taikai.FinalsSchedule.StartDt <= nowDt)
                            {
                                // For example, suppose one tournament's finals start tomorrow and
                                // another's started yesterday. The first leaves the state at
                                // Qualifiers, the second sets it to Finals, and the result is
                                // Finals.
                                fesState = FesState.Finals;
                            }
                        }
                    }
                }

                return fesState;
            }
            /// <summary>
            /// 予選フェス状態
            /// </summary>
            public enum FesState
            {
                /// <summary>
                /// None is 0, the default value of FesState, and GetFesState returns it when the
                /// feature is off.
                /// </summary>
                None,
                Qualifiers,
                Finals,
            };
        }
        /// <summary>
        /// キャンペーンシーン
        /// </summary>
        public static class Campaign
        {
            /// <summary>
            /// キャンペーンカテゴリ
            /// </summary>
            public enum Category
            {
                /// <summary />
                NONE = 0,
                /// <summary>
                /// コーチ経験値UP
                /// </summary>
                UP_EPP,
                /// <summary>
                /// コイン獲得量UP
                /// </summary>
                UP_COIN,
                /// <summary>
                /// GP消費量DOWN
                /// </summary>
                DOWN_GP,
                /// <summary>
                /// お金獲得量UP
                /// </summary>
                UP_MONEY,
                /// <summary>
                /// 経験値(ユーザー)獲得量UP
                /// </summary>
                UP_EXP_USER,
                /// <summary>
                /// 交換材料の報酬変更
                /// </summary>
                CHANGE_REWARD,
                /// <summary>
                /// 試合勝利確率UP rate_success
                /// </summary>
                UP_RATE_SUCCESS,
                /// <summary>
                /// 試合消費資金量DOWN necessary_money
                /// </summary>
                DOWM_NECESSARY_MONEY,
                /// <summary>
                /// スペシャル発動確率UP rate_prob_knack
                /// </summary>
                UP_RATE_PROB_KNACK,
                /// <summary>
                /// 経験値(選手)獲得量UP
                /// </summary>
                UP_EXP_PLAYER,
            };
        }
        /// <summary>
        /// ショップシーン
        /// </summary>
        public static class Store
        {
            /// <summary>
            /// メニュー共通ショップバンドルパス
            /// </summary>
            public const string BUNDLE_PATH = "ws/menu/store/ws_menu_store";
        }
        /// <summary>
        /// The constants that control the tips display: when it may appear and which plate style to
        /// use.
        /// </summary>
        public static class Tips
        {
            /// <summary>
            /// チップスキャン出現条件
            /// </summary>
            [Flags]
            public enum CondFlags
            {
                /// <summary>チュートリアル中</summary>
                Tutorial = 1 << 0,
                /// <summary>試合RtGシーンから</summary>
                RtG = 1 << 1,
                /// <summary>スキルマッチ開始・終了後</summary>
                SkillMatch = 1 << 2,
                /// <summary>練習試合もしくはロング練習試合開始・終了後</summary>
                TrainingMatch = 1 << 3,
                /// <summary>プレゼントマッチ開始・終了後</summary>
                PresentMatch = 1 << 4,
                /// <summary>友好試合開始・終了後</summary>
                FriendlyMatch = 1 << 5,
                /// <summary>一発勝負(TM等)開始・終了後，及びサドンデス開始・終了後</summary>
                ElevenMatch = 1 << 6,
                /// <summary>予選フェス開始前</summary>
                FesQualify = 1 << 7,
                /// <summary>決勝フェス開始前</summary>
                FesFinal = 1 << 8,
                /// <summary>リーグ：リプレイ開始前もしくはリプレイ終了後</summary>
                LeagueReplay = 1 << 9,
                /// <summary>VSモード開始終了前後</summary>
                VSMode = 1 << 10,
                /// <summary>
                /// Each condition takes its own bit, so Other is 1 &lt;&lt; 11 = 2048, and all
                /// twelve flags together make 4095. Combine flags with | and test them with &amp;
                /// or HasFlag.
                /// </summary>
                Other = 1 << 11
            }
            /// <summary>
            /// チップスキャン板の表示種別
            /// </summary>
            public enum PlateType
            {
                /// <summary>スキャン板，試合終了後</summary>
                Basic,
                /// <summary>スキャン板，チュートリアル中</summary>
                Special1,
                /// <summary>スキャン板，カードコレクション用</summary>
                Special2,
            }
        }
    }
}
