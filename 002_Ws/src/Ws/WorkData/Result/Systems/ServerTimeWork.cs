/*
 * Exposes the server time block of a response as five read-only long values: two allowance offsets
 * and three epoch timestamps for the device, the server and the start of the server response. Each
 * property is a one-line call to the WorkNode helper GetLong, with its own key and 0 as the
 * default argument. The class keeps no fields of its own, so all state lives in the base node. The
 * result SystemsWork builds one of these lazily, with itself as parent and the key ServerTime.
 */
namespace Ws.WorkData.Result.Systems
{
        /// <summary>
        /// <para>サーバー時刻を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class ServerTimeWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public ServerTimeWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public ServerTimeWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public ServerTimeWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 端末起動からのオフセットミリ秒 (4.3対応)
                /// </summary>
                public long AllowanceOffsetMsec
                {
                        // The getter does no arithmetic. Combining this offset with the epoch
                        // values below is left to the caller.
                        get
                        {
                                // The key string must match the stored field name exactly. The
                                // second argument, 0, is the default handed to GetLong, written as
                                // an int literal that widens to long.
                                return GetLong("AllowanceOffsetMsec", 0);
                        }
                }

                /// <summary>
                /// 端末とサーバー通信が行えなかったときのオフセットミリ秒 (4.3対応)
                /// </summary>
                public long AllowanceDelayMsec
                {
                        // The getter is read separately from AllowanceOffsetMsec. Nothing in this
                        // class adds, compares or checks the two offsets.
                        get
                        {
                                // This uses the same GetLong call shape as the other four
                                // properties, so a mistyped key string here would go unnoticed by
                                // the compiler.
                                return GetLong("AllowanceDelayMsec", 0);
                        }
                }

                /// <summary>
                /// 端末環境日時取得 (4.3対応)
                /// </summary>
                public long DeviceEpochTime
                {
                        // No unit conversion is done here. If the device epoch is compared with
                        // ServerEpochTime, the caller must make sure both are in the same unit.
                        get
                        {
                                // The value is re-read through GetLong on every access. This class
                                // keeps no copy of the device time.
                                return GetLong("DeviceEpochTime", 0);
                        }
                }

                /// <summary>
                /// サーバー時刻取得 (4.3対応)
                /// </summary>
                public long ServerEpochTime
                {
                        get
                        {
                                // The value is returned exactly as GetLong yields it, with 0 as
                                // the default. It is not adjusted by either allowance offset.
                                return GetLong("ServerEpochTime", 0);
                        }
                }

                /// <summary>
                /// サーバー応答開始時刻 (4.3対応)
                /// </summary>
                public long ServerResponseEpochTime
                {
                        // The response start time is kept apart from ServerEpochTime. Any latency
                        // estimate from the two must be computed outside this class.
                        get
                        {
                                // This is the last of the five GetLong reads, and each one uses a
                                // distinct key.
                                return GetLong("ServerResponseEpochTime", 0);
                        }
                }

        }

}
