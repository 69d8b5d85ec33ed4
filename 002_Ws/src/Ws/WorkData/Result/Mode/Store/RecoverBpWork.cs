/*
 * Reports whether a store action recovered BP and what the recovery outcome was. Both values are
 * read from the data each time they are accessed.
 */
namespace Ws.WorkData.Result.Mode.Store
{
    /// <summary>
    /// <para>BP回復情報</para>
    /// </summary>
    [System.Serializable]
    public sealed class RecoverBpWork : WorkNode
    {
        #region プロパティ

        /// <summary>
        /// <para>BP回復フラグ</para>
        /// </summary>
        public bool IsRecoverBp {
            // The fallback is false.
            get { return GetBool("IsRecoverBp", false); }
        }
        /// <summary>
        /// <para>回復結果ステータス</para>
        /// </summary>
        public global::CSDEF.STORE.RECOVERY_RESULT RecoveryStatus {
            // The default passed is SUCCESS, so whenever the fallback applies the status reads as
            // success, even when IsRecoverBp is false.
            get { return GetEnum<global::CSDEF.STORE.RECOVERY_RESULT>("RecoveryStatus", global::CSDEF.STORE.RECOVERY_RESULT.SUCCESS); }
        }

        #endregion


        #region 関数

        public RecoverBpWork() : base() { }
        public RecoverBpWork(System.Collections.Generic.Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public RecoverBpWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #endregion
    }
}
