/*
 * Models the result of the systems call as a parent node with two lazily built children: a
 * ServerTimeWork under ServerTime and a DrawPerformanceWork under DrawPerformance. Each getter
 * builds its child on first access, with this node as parent, and caches it in a private field, so
 * later reads return the same object. No order of access is required, and reading one child never
 * builds the other. The type shares its simple name with Ws.WorkData.Systems.SystemsWork, so code
 * that imports both namespaces must qualify it.
 */
namespace Ws.WorkData.Result.Systems
{
        /// <summary>
        /// <para>systemsアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class SystemsWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public SystemsWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public SystemsWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public SystemsWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// サーバー時刻
                /// </summary>
                /// <remarks>
                /// getSystemsで毎回返ってくるのではなくsetup時のみ取得できる
                /// </remarks>
                public ServerTimeWork ServerTime
                {
                        get
                        {
                                // The assignment inside the ?? expression both stores and returns
                                // the new child. For example, the first read builds the node, and
                                // a second read returns that same reference, so ServerTime ==
                                // ServerTime holds.
                                return _servertime ?? (_servertime = new ServerTimeWork(this, "ServerTime"));
                        }
                }
                /// <summary>
                /// This field is null until ServerTime is first read, and that getter is the only
                /// code that writes it.
                /// </summary>
                private ServerTimeWork _servertime;

                /// <summary>
                /// 描画パフォーマンス設定
                /// </summary>
                /// <remarks>
                /// getSystemsで毎回返ってくるのではなくsetup時のみ取得できる
                /// </remarks>
                public DrawPerformanceWork DrawPerformance
                {
                        // This getter uses the same lazy pattern as ServerTime. The string passed
                        // is the child's key under this node, so changing it changes which data
                        // the child reads.
                        get
                        {
                                // DrawPerformanceWork is used here only through its (parent, key)
                                // constructor.
                                return _drawperformance ?? (_drawperformance = new DrawPerformanceWork(this, "DrawPerformance"));
                        }
                }
                /// <summary>
                /// This cache for DrawPerformance is independent of the ServerTime cache.
                /// </summary>
                private DrawPerformanceWork _drawperformance;

        }

}
