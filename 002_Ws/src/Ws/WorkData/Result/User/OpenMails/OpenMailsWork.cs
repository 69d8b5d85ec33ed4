/*
 * Holds the result of user.openMails, which opens several mails at once. It has two booleans,
 * IsExceeded and hasBatchUnavailableMails, and a WorkNodeDic of RewardWork under Rewards. The
 * reward collection is created on first access and cached, while the booleans call GetBool on
 * every read. Unlike OpenMailWork, it has no gacha or scratch card children, and it holds a
 * collection of rewards instead of a single one.
 */
namespace Ws.WorkData.Result.User.OpenMails
{
        /// <summary>
        /// <para>「user.openMails」のレスポンスパラメータを表すWorkData</para>
        /// </summary>
        /// <remarks>
        /// このレスポンスを利用するAPI
        /// user.openMails
        /// </remarks>
        [System.Serializable]
        public sealed class OpenMailsWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public OpenMailsWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public OpenMailsWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public OpenMailsWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// 「プレゼントボックスの上限を超えている」かをあらわす。<para> </para>
                /// 取得した報酬IDの報酬が「プレゼントボックスの上限」に達して受け取れなかったときにサーバーから返ってくる数値。<para> </para>
                /// その場合は取得した報酬以外の報酬は発行されているが、報酬IDを取得してない、取得自体したかどうか(eventFlg)は true になっている。<para> </para>
                /// </summary>
                public bool IsExceeded
                {
                        // The flag is read under the key IsExceeded, the same as in OpenMailWork.
                        get
                        {
                                // No default is passed, so an absent key is handled by GetBool.
                                return GetBool("IsExceeded");
                        }
                }

                /// <summary>
                /// データ指定のNG用フラグ(4.3対応)
                /// </summary>
                /// <remarks>
                /// 有効にした値はデータ指定にNGにする
                /// </remarks>
                public bool hasBatchUnavailableMails
                {
                        // The property name starts with a lower-case letter and matches the key
                        // string exactly.
                        get
                        {
                                // If the property is renamed for style, the string must stay
                                // hasBatchUnavailableMails, or the read will go to a different
                                // key.
                                return GetBool("hasBatchUnavailableMails");
                        }
                }

                /// <summary>
                /// 報酬データ配列
                /// </summary>
                public WorkNodeDic<Ws.WorkData.Common.RewardWork> Rewards
                {
                        // The element type is the full Ws.WorkData.Common.RewardWork, the same
                        // type OpenMailWork holds singly.
                        get
                        {
                                // The WorkNodeDic is built on first read with this node as parent
                                // and the key Rewards, and later reads return it from the cache.
                                return _rewards ?? (_rewards = new WorkNodeDic<Ws.WorkData.Common.RewardWork>(this, "Rewards"));
                        }
                }
                /// <summary>
                /// This field stays null until Rewards is accessed.
                /// </summary>
                private WorkNodeDic<Ws.WorkData.Common.RewardWork> _rewards;

        }

}
