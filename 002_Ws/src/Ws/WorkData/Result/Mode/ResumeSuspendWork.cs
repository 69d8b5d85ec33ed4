using System;
using System.Collections.Generic;
using static CSDEF;

namespace Ws.WorkData.Result.Mode
{
    /// <summary>
    /// Resume/Suspend
    /// </summary>
    [Serializable]
    public sealed class ResumeSuspendWork : WorkNode
    {
        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public ResumeSuspendWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public ResumeSuspendWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public ResumeSuspendWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 中断カテゴリ
        /// </summary>
        public SUSPEND.CAT SuspendCat { get { return this.GetEnum<SUSPEND.CAT>("SuspendCat", SUSPEND.CAT.NONE); } }

        /// <summary>
        /// 中断復帰期限
        /// </summary>
        public DateTime ExpiryDt { get { return GetDateTime("ExpiryDt"); } }
    }
}
