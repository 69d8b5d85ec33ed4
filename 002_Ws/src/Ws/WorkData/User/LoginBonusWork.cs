/*
 * Describes login state as three uint values: a login bonus ID, a cumulative login count and a
 * special login bonus ID. Each is read with GetUint under a key equal to the property name, with
 * 0U as the default. The class has no child nodes and no cached fields, so every read goes to the
 * base node.
 */
namespace Ws.WorkData.User
{
        /// <summary>
        /// <para>ログイン情報 を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class LoginBonusWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public LoginBonusWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public LoginBonusWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public LoginBonusWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// ログインボーナスID (4.3対応)
                /// </summary>
                public uint LoginBonusId
                {
                        // The ID is returned as a number, with no check against any bonus table
                        // here.
                        get
                        {
                                // 0U is the default handed to GetUint.
                                return GetUint("LoginBonusId", 0U);
                        }
                }

                /// <summary>
                /// ログイン回数累計 (4.3対応)
                /// </summary>
                public uint LoginCnt
                {
                        // The count is read independently of both bonus IDs and is not incremented
                        // or checked here.
                        get
                        {
                                // If the server sends a count larger than uint can hold, this
                                // getter cannot show it.
                                return GetUint("LoginCnt", 0U);
                        }
                }

                /// <summary>
                /// 超ログインボーナスID (4.3対応)
                /// </summary>
                public uint SpLoginBonusId
                {
                        // The special bonus ID is a separate key from LoginBonusId, and the two
                        // are never compared.
                        get
                        {
                                // 0U is the default, the same as for the other two values.
                                return GetUint("SpLoginBonusId", 0U);
                        }
                }

        }

}
