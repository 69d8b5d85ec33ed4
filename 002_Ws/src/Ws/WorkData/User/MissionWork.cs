/*
 * Describes one mission's progress as three uint values, MissionId, NormaNo and Progress, each
 * read with GetUint and 0U as the default. MissionsWork holds these in a WorkNodeDic under
 * Missions. No comparison of Progress against any target is done here.
 */
namespace Ws.WorkData.User
{
        /// <summary>
        /// <para>ミッションID になったWorkDataです</para>
        /// </summary>
        [System.Serializable]
        public sealed class MissionWork : WorkNode
        {
                /// <summary>
                /// デフォルコンストラクタ
                /// </summary>
                public MissionWork()
                {
                }

                /// <summary>
                /// ルートコンストラクタ
                /// </summary>
                /// <param name="rootDic">データの参照キー.</param>
                /// <param name="dicKey">>JsonRoot直下の場合はnull.</param>
                public MissionWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null)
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
                public MissionWork(WorkNode parent, string dicKey)
                                        : base(parent, dicKey)
                {
                }

                /// <summary>
                /// ミッションID（４.３対応）
                /// </summary>
                public uint MissionId
                {
                        // The mission ID is the main identifier, but it is read the same way as
                        // the other two values.
                        get
                        {
                                // Because 0U is the default, a MissionId of 0 by itself does not
                                // show that an ID was sent.
                                return GetUint("MissionId", 0U);
                        }
                }

                /// <summary>
                /// ノルマ番号（４.３対応）
                /// </summary>
                public uint NormaNo
                {
                        // NormaNo is read separately from MissionId, and nothing here checks that
                        // the pair exists.
                        get
                        {
                                // 0U is the default handed to GetUint.
                                return GetUint("NormaNo", 0U);
                        }
                }

                /// <summary>
                /// 進捗値（４.３対応）
                /// </summary>
                public uint Progress
                {
                        // Progress is a raw uint count, and this class does not cap or scale it.
                        get
                        {
                                // 0U is the default, so an absent progress value and a zero cannot
                                // be told apart through this getter.
                                return GetUint("Progress", 0U);
                        }
                }

        }

}
