/*
 * Describes one mail entry: a ulong mail ID, a reward ID and reward node, text IDs with their
 * format arguments, warning-mail fields, and the received and expiry times. Only Reward is a
 * cached child node, built on first access with this mail as parent. Every other property calls a
 * WorkNode helper on each read. The text fields hold IDs and format arguments rather than display
 * text, so the caller combines MailText with MailTextFmtArgs, and MailNoticeText with
 * MailNoticeTextFmtArgs.
 */
namespace Ws.WorkData.User
{
        /// <summary>
        /// <para>メール一覧のレスポンスパラメータ を表すWorkData</para>
        /// </summary>
        [System.Serializable]
        public sealed class MailWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public MailWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public MailWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public MailWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// メールシーケンシャルID(4.3対応)
                /// </summary>
                public ulong UserMailId
                {
                        // The mail ID is the only ID in this class typed ulong, so storing it in a
                        // uint would lose values above 4294967295.
                        get
                        {
                                // GetUlong is called with 0UL as the default.
                                return GetUlong("UserMailId", 0UL);
                        }
                }

                /// <summary>
                /// 報酬ID (4.3対応).
                /// </summary>
                public uint RewardId
                {
                        // RewardId and the Reward node are read separately, and nothing here
                        // checks that they describe the same reward.
                        get
                        {
                                // 0U is the default handed to GetUint.
                                return GetUint("RewardId", 0U);
                        }
                }

                /// <summary>
                /// 報酬が格納されているリスト
                /// </summary>
                public Common.RewardWork Reward
                {
                        // Common.RewardWork resolves from inside Ws.WorkData.User to
                        // Ws.WorkData.Common.RewardWork, the same type OpenMailWork names in full.
                        get
                        {
                                // The reward child is created under the key Reward on first access
                                // and then returned from the cache.
                                return _reward ?? (_reward = new Common.RewardWork(this, "Reward"));
                        }
                }
                /// <summary>
                /// This field stays null until Reward is first read.
                /// </summary>
                private Common.RewardWork _reward;

                /// <summary>
                /// メールテキストID。4.3対応。
                /// </summary>
                public string MailText
                {
                        // This returns the text ID string, not the formatted text.
                        get
                        {
                                // GetStr is called without a default argument.
                                return GetStr("MailText");
                        }
                }

                /// <summary>
                /// メールテキストIDに紐づくフォーマットの引数。4.3対応。取得結果が空文字の場合は、その要素は表示されません。
                /// </summary>
                public string MailTextFmtArgs
                {
                        // The format arguments arrive as one string, and this class does not split
                        // or count them.
                        get
                        {
                                // The arguments are returned exactly as GetStr yields them.
                                return GetStr("MailTextFmtArgs");
                        }
                }

                /// <summary>
                /// 警告メールテキストID。4.3対応。警告メールでなければ空文字が返却されます。
                /// </summary>
                public string MailNoticeText
                {
                        // The notice text is a separate pair from MailText and MailTextFmtArgs,
                        // with its own keys.
                        get
                        {
                                // GetStr is called without a default argument.
                                return GetStr("MailNoticeText");
                        }
                }

                /// <summary>
                /// 警告メールテキストIDに紐づくフォーマットの引数。4.3対応。取得結果が空文字の場合は、その要素は表示されません。
                /// </summary>
                public string MailNoticeTextFmtArgs
                {
                        // This value pairs with MailNoticeText in the same way MailTextFmtArgs
                        // pairs with MailText.
                        get
                        {
                                // The arguments are returned unchanged.
                                return GetStr("MailNoticeTextFmtArgs");
                        }
                }

                /// <summary>
                /// 警告メールの警告日数。4.3対応。警告メールでなければ 0 が返却されます。
                /// </summary>
                public uint MailNoticeDays
                {
                        // The notice day count is a uint and is not compared with ExpiryDt here.
                        get
                        {
                                // 0U is the default handed to GetUint.
                                return GetUint("MailNoticeDays", 0U);
                        }
                }

                /// <summary>
                /// メールの受取時刻
                /// </summary>
                public System.DateTime ReceivedDt
                {
                        // Both timestamps come from GetDateTime, and any comparison with the
                        // current time is left to the caller.
                        get
                        {
                                // No default is passed for ReceivedDt.
                                return GetDateTime("ReceivedDt");
                        }
                }

                /// <summary>
                /// 受け取りの期限
                /// </summary>
                public System.DateTime ExpiryDt
                {
                        // Nothing in this class checks that ExpiryDt is later than ReceivedDt.
                        get
                        {
                                // GetDateTime is called under the key ExpiryDt with no default.
                                return GetDateTime("ExpiryDt");
                        }
                }

        }

}
