/*
 * Wraps the user.getCardBook result as a node that exposes one string, CardBookFlags, read with
 * GetStr under a key of the same name. The flags arrive as a single string rather than a list or a
 * number, and this class does no parsing, so any per-entry meaning must be worked out by the
 * caller. UserWork builds this node lazily under GetCardBook.
 */
namespace Ws.WorkData.Result.User.GetCardBook
{
        /// <summary>
        /// <para>user.getCardBookアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class GetCardBookWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public GetCardBookWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public GetCardBookWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public GetCardBookWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 図鑑フラグ
                /// </summary>
                public string CardBookFlags
                {
                        // The value is re-read on every access, so callers that parse it
                        // repeatedly may want to keep their own parsed copy.
                        get
                        {
                                // No default is passed to GetStr, so how an absent key is handled
                                // is left to that helper.
                                return GetStr("CardBookFlags");
                        }
                }

        }

}
