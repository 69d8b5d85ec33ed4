/*
 * Wraps a single uint Id, read from the key Id with 0U as the default. Its shape is the same as
 * EmblemIdWork's, but it is a distinct type. The value is read through GetUint on every access,
 * and nothing is cached in this class.
 */
namespace Ws.WorkData.User
{
        /// <summary>
        /// <para>陣形ID(4.3対応) を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class FormationIdWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public FormationIdWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public FormationIdWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public FormationIdWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 陣形ID(4.3対応)
                /// </summary>
                public uint Id
                {
                        // The getter does no lookup of what the ID refers to and returns only the
                        // number.
                        get
                        {
                                // Because 0U is the default, an Id of 0 by itself does not show
                                // that an ID was sent.
                                return GetUint("Id", 0U);
                        }
                }

        }

}
