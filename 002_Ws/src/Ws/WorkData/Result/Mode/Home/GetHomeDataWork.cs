using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Home
{
    /// <summary>
    /// ホーム情報API
    /// </summary>
    [Serializable]
    public sealed class GetHomeDataWork : WorkNode
    {
        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetHomeDataWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GetHomeDataWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public GetHomeDataWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// メール受信実行フラグ
        /// </summary>
        public bool IsReceiveMails { get { return GetBool("IsReceiveMails", false); } }
    }
}
