/*
 * Wraps a single uint Id, read from the key Id with 0U as the default. It has the same shape as
 * FormationIdWork, and RankingWork also reads an Id under that key. These are distinct types, so
 * one cannot be passed where another is expected. The value is read through GetUint on every
 * access, and nothing is cached in this class.
 */
namespace Ws.WorkData.User
{
        /// <summary>
        /// <para>称号ID。構成はWorkMapとは異なります。 を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class EmblemIdWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public EmblemIdWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public EmblemIdWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public EmblemIdWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 称号ID(4.3対応)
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
