/*
 * Wraps the user.checkNgWord result as a node with a single boolean, IsOk, read through the
 * WorkNode helper GetBool under the key IsOk. There are no child nodes or cached fields, so every
 * read goes back to the base node. UserWork creates this node lazily under the key CheckNgWord.
 */
namespace Ws.WorkData.Result.User.CheckNgWord
{
        /// <summary>
        /// <para>user.checkNgWordアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class CheckNgWordWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public CheckNgWordWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public CheckNgWordWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public CheckNgWordWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// チェックOK (内部的に使用する)
                /// </summary>
                /// <remarks>
                /// レスポンスに含まれないパラメータのため、クライアントで独自に扱う。
                /// setNgWordのレスポンス受信時にチェックする
                /// </remarks>
                public bool IsOk
                {
                        // The getter re-reads the flag on each access instead of caching it.
                        get
                        {
                                // GetBool is called without a default argument, unlike the numeric
                                // getters in these classes. Whatever GetBool yields for an absent
                                // key is what callers see.
                                return GetBool("IsOk");
                        }
                }

        }

}
