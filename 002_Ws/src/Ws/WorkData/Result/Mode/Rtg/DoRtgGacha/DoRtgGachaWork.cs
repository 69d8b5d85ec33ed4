using System;
using System.Collections.Generic;
using Ws.WorkData.Result.Common;

namespace Ws.WorkData.Result.Mode.Rtg.DoRtgGacha
{
    /// <summary>
    /// DoRtgGachaWork
    /// </summary>
    [Serializable]
    public sealed class DoRtgGachaWork : WorkNode
    {
        /// <summary>
        /// ガチャ抽選データ
        /// </summary>
        private GachaDispWork _gachadisp;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public DoRtgGachaWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public DoRtgGachaWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public DoRtgGachaWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// ガチャ抽選データ
        /// </summary>
        public GachaDispWork GachaDisp { get { return _gachadisp ?? (_gachadisp = new GachaDispWork(this, "GachaDisp")); } }
    }
}
