/*
 * Holds the user.getMissions result: a WorkNodeDic of MissionWork under Missions, a WeeklyEndDt
 * date and a WorkNodeDic of MissionEventScheduleWork under EventSchedule. The two collections are
 * created on first access, with this node as parent, and cached in private fields. WeeklyEndDt
 * calls GetDateTime on every read. Reading one collection never builds the other.
 */
namespace Ws.WorkData.User
{
        /// <summary>
        /// <para>user.getMissions を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class MissionsWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public MissionsWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public MissionsWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public MissionsWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// ミッション一覧（４.３対応）
                /// </summary>
                public WorkNodeDic<MissionWork> Missions
                {
                        // The mission list is built only when Missions is first read.
                        get
                        {
                                // The WorkNodeDic is created under the key Missions, stored
                                // through the assignment, and returned unchanged on later reads.
                                return _missions ?? (_missions = new WorkNodeDic<MissionWork>(this, "Missions"));
                        }
                }
                /// <summary>
                /// This field is written only by the Missions getter.
                /// </summary>
                private WorkNodeDic<MissionWork> _missions;

                /// <summary>
                /// 週間ミッション終了日時。（４.３対応）
                /// </summary>
                /// <remarks>
                /// 該当なし　/　週間ミッションは次の月曜０時ちょうどで切り替わるタイプのイベント（４.３対応）※UNIXタイム
                /// </remarks>
                public System.DateTime WeeklyEndDt
                {
                        // The weekly end time is read directly and is not derived from the mission
                        // list.
                        get
                        {
                                // No default is passed to GetDateTime for this key.
                                return GetDateTime("WeeklyEndDt");
                        }
                }

                /// <summary>
                /// イベント開催予定（４.３対応）※title_idとlayer_idをキーに配列化。
                /// </summary>
                public WorkNodeDic<MissionEventScheduleWork> EventSchedule
                {
                        // The event schedule is a separate collection from Missions, with its own
                        // key and cache.
                        get
                        {
                                // The WorkNodeDic of MissionEventScheduleWork is created on first
                                // read under EventSchedule and reused afterwards.
                                return _eventschedule ?? (_eventschedule = new WorkNodeDic<MissionEventScheduleWork>(this, "EventSchedule"));
                        }
                }
                /// <summary>
                /// This field stays null until EventSchedule is first accessed.
                /// </summary>
                private WorkNodeDic<MissionEventScheduleWork> _eventschedule;

        }

}
