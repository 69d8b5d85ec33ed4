/*
 * Holds the result of user.openMail: a boolean IsExceeded, a single reward node, a gacha display
 * node and a collection of scratch card results. The three child nodes are created lazily on first
 * access, with this node as parent, and cached in private fields, so each property returns the
 * same object on later calls. Only IsExceeded goes to a WorkNode helper on every read. UserWork
 * builds this node lazily under OpenMail, and the plural OpenMailsWork holds a collection of
 * rewards instead of one.
 */
namespace Ws.WorkData.Result.User.OpenMail
{
        /// <summary>
        /// <para>「user.openMail」のレスポンスパラメータを表すWorkData</para>
        /// </summary>
        /// <remarks>
        /// このレスポンスを利用するAPI
        /// user.openMail
        /// </remarks>
        [System.Serializable]
        public sealed class OpenMailWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public OpenMailWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public OpenMailWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public OpenMailWork(WorkNode parent, string dicKey)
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
                        // The flag is read with GetBool under IsExceeded, the same key
                        // OpenMailsWork uses.
                        get
                        {
                                // No default argument is passed here, so the result for an absent
                                // key depends on GetBool.
                                return GetBool("IsExceeded");
                        }
                }

                /// <summary>
                /// 報酬データ
                /// </summary>
                public Ws.WorkData.Common.RewardWork Reward
                {
                        // Reward and GachaDisp are separate children, and this class does not link
                        // them or require either one to hold data.
                        get
                        {
                                // The reward type is named in full as
                                // Ws.WorkData.Common.RewardWork. The first read creates it under
                                // the key Reward, and later reads reuse it.
                                return _reward ?? (_reward = new Ws.WorkData.Common.RewardWork(this, "Reward"));
                        }
                }
                /// <summary>
                /// This field is null until Reward is first read.
                /// </summary>
                private Ws.WorkData.Common.RewardWork _reward;

                /// <summary>
                /// ガチャ結果データ
                /// </summary>
                public Result.Common.GachaDispWork GachaDisp
                {
                        // Result.Common here resolves, by searching outward from this namespace,
                        // to Ws.WorkData.Result.Common, not to Ws.WorkData.Common.
                        get
                        {
                                // The same lazy pattern applies: the child is built once with the
                                // key GachaDisp and then returned from the cache.
                                return _gachadisp ?? (_gachadisp = new Result.Common.GachaDispWork(this, "GachaDisp"));
                        }
                }
                /// <summary>
                /// This cache is independent of _reward, so reading one child never builds the
                /// other.
                /// </summary>
                private Result.Common.GachaDispWork _gachadisp;

                /// <summary>
                /// スクラッチカードの結果一覧(4.3対応)
                /// </summary>
                public WorkNodeDic<Result.Common.ScratchCardResultWork> ScratchCardResults
                {
                        // This property holds a collection rather than a single node, typed from
                        // the same Result.Common namespace as GachaDispWork.
                        get
                        {
                                // The WorkNodeDic is created on first access under
                                // ScratchCardResults and returned unchanged afterwards.
                                return _scratchcardresults ?? (_scratchcardresults = new WorkNodeDic<Result.Common.ScratchCardResultWork>(this, "ScratchCardResults"));
                        }
                }
                /// <summary>
                /// This field is written only by the ScratchCardResults getter.
                /// </summary>
                private WorkNodeDic<Result.Common.ScratchCardResultWork> _scratchcardresults;

        }

}
