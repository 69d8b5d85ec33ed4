/*
 * Wraps the user.getOtherUserData result as a node holding a WorkNodeDic of OtherUserWork entries
 * under the key Users. The collection is built on the first read of Users, with this node as
 * parent, and is then cached, so every later read returns the same WorkNodeDic. UserWork creates
 * this node lazily under GetOtherUserData.
 */
namespace Ws.WorkData.Result.User.GetOtherUserData
{
        /// <summary>
        /// <para>user.getOtherUserDataアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class GetOtherUserDataWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public GetOtherUserDataWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public GetOtherUserDataWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public GetOtherUserDataWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 他プレイヤーデータ (4.3対応)
                /// </summary>
                public WorkNodeDic<Ws.WorkData.Common.OtherUserWork> Users
                {
                        // SearchUserWork holds a single OtherUserWork under User, while this node
                        // holds a collection of the same type.
                        get
                        {
                                // The first access builds the WorkNodeDic and stores it through
                                // the assignment, and the second access returns that stored
                                // instance.
                                return _users ?? (_users = new WorkNodeDic<Ws.WorkData.Common.OtherUserWork>(this, "Users"));
                        }
                }
                /// <summary>
                /// This field stays null until Users is first read, and only that getter writes it.
                /// </summary>
                private WorkNodeDic<Ws.WorkData.Common.OtherUserWork> _users;

        }

}
