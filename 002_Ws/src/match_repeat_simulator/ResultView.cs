/*
 * Lists the reruns whose match result differed from the server's record: OnChange rebuilds one
 * label from the shared error list, and OnClickClear empties that list and redraws it.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace match_repeat_simulator
{
    /// <summary>
    /// サーバーの記録と違った再実行の一覧
    /// </summary>
    public class ResultView : ViewBase
    {
        [SerializeField] private Text resultLabel;

        protected override void OnChange()
        {
            SharedParam shared = GetShared();
            var text = new StringBuilder();
            text.AppendFormat("エラー {0}件\n", shared.ErrorCount);
            for (int i = 0; i < shared.ErrorCount; i++)
            {
                ErrorInfo error = shared.GetError(i);
                // MatchIndex is shown one-based, so MatchIndex 0 prints as "1回目", and each row
                // puts the recorded result beside the rerun's.
                text.AppendFormat("LogId {0} {1}回目  記録 {2}  結果 {3}\n", shared.GetServer(error.LogIndex).LogId, error.MatchIndex + 1, ToText(error.BaseData), ToText(error.ResultData));
            }
            resultLabel.text = text.ToString();
        }

        // 得点 (PK) EP を HOME-AWAY で
        private static string ToText(S2MatchInterface.s2mResultData data)
        {
            // A result with no team stats prints as "-"; otherwise entry 0 is read as home and
            // entry 1 as away, giving for example "2-1 (0-0) EP 35-20".
            if (data.aTeamStats == null)
                return "-";
            var home = data.aTeamStats[0];
            var away = data.aTeamStats[1];
            return string.Format("{0}-{1} ({2}-{3}) EP {4}-{5}", home.uScore, away.uScore, home.uPKMatchScore, away.uPKMatchScore, home.uExcitement, away.uExcitement);
        }

        public override Views.ViewName GetViewName()
        {
            return Views.ViewName.RESULT;
        }

        public override string GetHeaderText()
        {
            return "試合結果";
        }

        public void OnClickClear()
        {
            SharedParam shared = GetShared();
            // Counts down from the last index, so if each removal shortens the list by one, every
            // index used is still below the count.
            for (int i = shared.ErrorCount - 1; i >= 0; i--)
            {
                shared.RemoveError(i);
            }
            OnChange();
        }
    }
}
