using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Loader
{
    /// <summary>
    /// Popups that the result screens show in turn; each popup's Id (CSDEF.RESULT_LOADER.REWARDPOPUPID)
    /// says which screen shows it.
    /// </summary>
    [Serializable]
    public sealed class LoaderWork : WorkNode
    {
        private WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork> _rewardpopups;

        public LoaderWork()
        {
        }

        public LoaderWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public LoaderWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork> RewardPopups { get { return _rewardpopups != null ? _rewardpopups : _rewardpopups = new WorkNodeDic<Ws.WorkData.Result.Common.RewardPopupWork>(this, "RewardPopups"); } }
    }
}
