using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Mode.Home
{
    /// <summary>
    /// Home
    /// </summary>
    [Serializable]
    public sealed class HomeWork : WorkNode
    {
        /// <summary>
        /// ホーム情報API
        /// </summary>
        private GetHomeDataWork _gethomedata;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public HomeWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public HomeWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public HomeWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// ホーム情報API
        /// </summary>
        public GetHomeDataWork GetHomeData { get { return _gethomedata ?? (_gethomedata = new GetHomeDataWork(this, "GetHomeData")); } }
    }
}
