using System;
using System.Collections.Generic;
using Ws.WorkData.Result.Common;
using Ws.WorkData.Common;

namespace Ws.WorkData.Result.Mode.Fm
{
    /// <summary>
    /// フレンドマッチ終了APIレスポンス
    /// </summary>
    [Serializable]
    public sealed class EndMatchWork : WorkNode
    {
        /// <summary>
        /// 初顔合わせ報酬
        /// </summary>
        private RewardPopupWork _firstmeetingrewardpopup;
        /// <summary>
        /// ストアチケット報酬
        /// </summary>
        private StoreCoinRewardWork _storecoinreward;
        /// <summary>
        /// 応援コメント
        /// </summary>
        private WorkNodeDic<OtherUserWork> _supportsuggests;
        /// <summary>
        /// EP報酬
        /// </summary>
        private ExpRewardWork _expreward;

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public EndMatchWork() { }

        /// <summary>
        /// インスタンスを初期化する際に暗黙的に利用されるコンストラクタです。
        /// </summary>
        public EndMatchWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }

        /// <summary>
        /// 親を指定して初期化。
        /// 通常は上記の初期化処理を使えばいいのですが、一部でワークの単体初期化を行っていたため残しています。
        /// </summary>
        public EndMatchWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        /// <summary>
        /// 初顔合わせ報酬
        /// </summary>
        public RewardPopupWork FirstMeetingRewardPopup { get { return _firstmeetingrewardpopup ?? (_firstmeetingrewardpopup = new RewardPopupWork(this, "FirstMeetingRewardPopup")); } }

        /// <summary>
        /// ストアチケット報酬
        /// </summary>
        public StoreCoinRewardWork StoreCoinReward { get { return _storecoinreward ?? (_storecoinreward = new StoreCoinRewardWork(this, "StoreCoinReward")); } }

        /// <summary>
        /// 応援コメント
        /// </summary>
        public WorkNodeDic<OtherUserWork> SupportSuggests { get { return _supportsuggests ?? (_supportsuggests = new WorkNodeDic<OtherUserWork>(this, "SupportSuggests")); } }

        /// <summary>
        /// EP報酬
        /// </summary>
        public ExpRewardWork ExpReward { get { return _expreward ?? (_expreward = new ExpRewardWork(this, "ExpReward")); } }
    }
}
