using System;
using System.Collections.Generic;
using Ws.WorkData.Result.Mode.Gacha.DoGacha;

namespace Ws.WorkData.Result.Mode.Gacha
{
    /// <summary>
    /// Gacha
    /// </summary>
    [Serializable]
    public sealed class GachaWork : WorkNode
    {
        /// <summary>
        /// DoGachaWork
        /// </summary>
        private DoGachaWork _dogacha;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GachaWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public GachaWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public GachaWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// DoGachaWork
        /// </summary>
        public DoGachaWork DoGacha { get { return _dogacha ?? (_dogacha = new DoGachaWork(this, "DoGacha")); } }
    }
}
