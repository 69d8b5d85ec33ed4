using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Mission
{
    /// <summary>
    /// ミッション報酬受取
    /// </summary>
    [Serializable]
    public sealed class ReceiveRewardWork : WorkNode
    {
        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public ReceiveRewardWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public ReceiveRewardWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public ReceiveRewardWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 超過受け取りか(true:超過受け取り、false:通常受け取り)
        /// </summary>
        public bool IsExceeded { get { return GetBool("IsExceeded", false); } }
    }
}
