/*
 * Holds the user.searchUser result as one OtherUserWork child under the key User. The child is
 * built on first access, with this node as parent, and then cached, so all reads of User share one
 * object. UserWork builds this node lazily under SearchUser.
 */
namespace Ws.WorkData.Result.User.SearchUser
{
        /// <summary>
        /// <para>user.searchUserアクセスのレスポンスを表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class SearchUserWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public SearchUserWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public SearchUserWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public SearchUserWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 他プレイヤーデータ (4.3対応)
                /// </summary>
                public Ws.WorkData.Common.OtherUserWork User
                {
                        // GetOtherUserDataWork holds a collection of OtherUserWork, while this
                        // node holds exactly one.
                        get
                        {
                                // The first read creates the child through the assignment inside
                                // ??, and later reads return the stored reference.
                                return _user ?? (_user = new Ws.WorkData.Common.OtherUserWork(this, "User"));
                        }
                }
                /// <summary>
                /// This field is written only by the User getter and stays null until that getter
                /// runs.
                /// </summary>
                private Ws.WorkData.Common.OtherUserWork _user;

        }

}
