/*
 * Holds system-wide values: the next date-line time, a bundle build number, a CDN switch and two
 * feature-restriction flags. Each is read through a WorkNode helper under a key equal to the
 * property name. Nothing is cached here, and each property calls its helper on every access. The
 * class shares the name SystemsWork with Ws.WorkData.Result.Systems.SystemsWork but is a different
 * type with different members, so the namespace decides which one a using directive brings in.
 */
namespace Ws.WorkData.Systems
{
        /// <summary>
        /// <para>GAME システムクラスはXXX を表すWorkDataです</para>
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
                /// 次回切替時刻
                /// </summary>
                public System.DateTime NextDatelineDt
                {
                        // The switch time is returned as a DateTime from GetDateTime, with no time
                        // zone conversion in this class.
                        get
                        {
                                // No default is passed to GetDateTime, so how an absent or
                                // unreadable value is handled is left to that helper.
                                return GetDateTime("NextDatelineDt");
                        }
                }

                /// <summary>
                /// 接続しているバンドルへの識別子
                /// </summary>
                public uint BundleBuildNo
                {
                        // The build number is read as uint and is not compared with any local
                        // number here.
                        get
                        {
                                // The default 0 is an int literal converted implicitly to uint,
                                // unlike the 0U used elsewhere. The value is the same.
                                return GetUint("BundleBuildNo", 0);
                        }
                }

                /// <summary>
                /// CDN配信するリソースのみバージョンアップがかかった際はCND経由でface接続され, CDNからリソースをロードする
                /// </summary>
                public bool UseCdn
                {
                        // UseCdn is read independently of BundleBuildNo, and this class does not
                        // combine them.
                        get
                        {
                                // GetBool is called without a default argument.
                                return GetBool("UseCdn");
                        }
                }

                /// <summary>
                /// SNS機能制限（強制） (4.3対応)
                /// </summary>
                public bool IsFalsedSnsFeatures
                {
                        // The two restriction flags are separate keys, and neither depends on the
                        // other or on UseCdn.
                        get
                        {
                                // The key string IsFalsedSnsFeatures must match the stored name
                                // exactly.
                                return GetBool("IsFalsedSnsFeatures");
                        }
                }

                /// <summary>
                /// レビュー機能制限 (4.3対応)
                /// </summary>
                public bool IsFalsedReviewFeatures
                {
                        // This flag is read the same way as IsFalsedSnsFeatures, under its own
                        // key.
                        get
                        {
                                // GetBool is called without a default on every access.
                                return GetBool("IsFalsedReviewFeatures");
                        }
                }

        }

}
