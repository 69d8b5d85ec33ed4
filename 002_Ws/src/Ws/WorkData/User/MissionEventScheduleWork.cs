/*
 * Describes one scheduled event: its match type, event ID, banner number and three DateTime
 * boundaries for start, result announcement and end. Every property calls a WorkNode helper on
 * each read, and there is no cached child. The static import of CSDEF.MATCH lets TYPE be named
 * directly. Because TYPE is a short name, another static import bringing a type named TYPE into
 * this file would make it ambiguous. MissionsWork holds these in a WorkNodeDic under
 * EventSchedule.
 */
using static CSDEF.MATCH;

namespace Ws.WorkData.User
{
        /// <summary>
        /// <para>イベント開催予定（４.３対応）※title_idとlayer_idをキーに配列化。 を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class MissionEventScheduleWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public MissionEventScheduleWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public MissionEventScheduleWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
                                        : base(rootDic, dicKey)
                {
                }

                /// <summary>
                /// サーバー契約親コンストラクタ
                /// サーバーから渡されるパラメータは独立したJson要素に自動的にツリー化されるため
                /// このコンストラクタは機能しません
                /// </summary>
                /// <param name="parent">親ノードの参照.</param>
                /// <param name="dicKey">親ノードの連想配列キー.</param>
                public MissionEventScheduleWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// ミッション種別。（４.３対応）１：通常　２：超
                /// </summary>
                public TYPE MatchType
                {
                        // The match type is read as the TYPE enum through GetEnum, not as a raw
                        // number.
                        get
                        {
                                // NONE is the default handed to GetEnum, so callers that switch on
                                // MatchType need a NONE branch as well as one for each mission
                                // kind.
                                return GetEnum<TYPE>("MatchType", TYPE.NONE);
                        }
                }

                /// <summary>
                /// ミッションID
                /// </summary>
                public uint EventId
                {
                        // The event ID is read independently of MatchType, and this class never
                        // relates the two.
                        get
                        {
                                // 0U is the default handed to GetUint.
                                return GetUint("EventId", 0U);
                        }
                }

                /// <summary>
                /// バナーNo。（４.３対応）
                /// </summary>
                public uint BannerNo
                {
                        // The banner number is returned as a plain number, with no lookup here.
                        get
                        {
                                // 0U is the default, the same as for EventId.
                                return GetUint("BannerNo", 0U);
                        }
                }

                /// <summary>
                /// イベント開始日時。（４.３対応）
                /// </summary>
                /// <remarks>
                /// ０時ちょうどで切り替わるタイプのイベント（４.３対応）※UNIXタイム
                /// </remarks>
                public System.DateTime EventStartDt
                {
                        // The three dates are read independently, and nothing here checks their
                        // order against each other.
                        get
                        {
                                // No default is passed to GetDateTime for this key.
                                return GetDateTime("EventStartDt");
                        }
                }

                /// <summary>
                /// イベント結果発表開始日時。（４.３対応）
                /// </summary>
                /// <remarks>
                /// ０時ちょうどで切り替わるタイプのイベント（４.３対応）※UNIXタイム
                /// </remarks>
                public System.DateTime EventResultStartDt
                {
                        // The result announcement time is read the same way as the start time,
                        // under its own key.
                        get
                        {
                                // GetDateTime is called without a default argument.
                                return GetDateTime("EventResultStartDt");
                        }
                }

                /// <summary>
                /// イベント終了日時。（４.３対応）
                /// </summary>
                /// <remarks>
                /// ０時ちょうどで切り替わるタイプのイベント（４.３対応）※UNIXタイム
                /// </remarks>
                public System.DateTime EventEndDt
                {
                        // The end time is returned as stored, and this class does no comparison
                        // with the current time.
                        get
                        {
                                // GetDateTime is called under the key EventEndDt.
                                return GetDateTime("EventEndDt");
                        }
                }

        }

}
