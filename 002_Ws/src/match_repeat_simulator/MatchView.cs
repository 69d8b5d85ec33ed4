/*
 * Re-runs each registered match log through the engine a set number of times. Each run's scores,
 * PK scores and excitement are compared with the server's recorded end-of-match values, and every
 * mismatch is stored in the shared error list. A coroutine steps through the logs one match per
 * frame, then switches to the result view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace match_repeat_simulator
{
    /// <summary>
    /// 登録した試合ログを設定回数ずつエンジンで再実行し、サーバーの記録と得点・PK・EPが違った回をエラーとして残す
    /// </summary>
    public class MatchView : ViewBase
    {
        [SerializeField] private Text progressLabel;
        private bool isRunning = false;

        /// <summary>
        /// Reopening the view while a run is in progress does nothing. Invalid shared settings send
        /// the user back to the settings view instead.
        /// </summary>
        protected override void OnChange()
        {
            if (isRunning)
                return;
            if (!GetShared().IsValid())
            {
                Views.ChangeView(Views.ViewName.SETTING);
                return;
            }
            StartCoroutine(Run());
        }

        public override Views.ViewName GetViewName()
        {
            return Views.ViewName.MATCH;
        }

        public override string GetHeaderText()
        {
            return "試合中";
        }

        private IEnumerator Run()
        {
            isRunning = true;
            SharedParam shared = GetShared();
            int matchCount = shared.GetSetting().MatchCount;
            for (int log = 0; log < shared.LogCount; log++)
            {
                ServerInfo server = shared.GetServer(log);
                // The server record is converted once per log and then compared against every
                // repeated run.
                S2MatchInterface.s2mResultData baseData = ToResultData(server);
                for (int match = 0; match < matchCount; match++)
                {
                    progressLabel.text = string.Format("{0}/{1}  {2}/{3}", log + 1, shared.LogCount, match + 1, matchCount);
                    S2MatchInterface.s2mResultData result = Play(server.InitData);
                    if (!IsSame(baseData, result))
                    {
                        shared.AddError(new ErrorInfo() { LogIndex = log, MatchIndex = match, BaseData = baseData, ResultData = result });
                    }
                    // Waiting one frame per match lets the progress label redraw.
                    yield return null;
                }
            }
            isRunning = false;
            Views.ChangeView(Views.ViewName.RESULT);
        }

        /// <summary>
        /// 1試合をエンジンで最後まで進める。初期化に失敗したら結果は空
        /// </summary>
        private static S2MatchInterface.s2mResultData Play(S2MatchInterface.s2mInitData initData)
        {
            var result = new S2MatchInterface.s2mResultData();
            // The engine version is set before init on every run.
            S2MatchAIVersion.AIVersion = 1u;
            if (S2MatchInterface.s2mInit(ref initData))
            {
                var data = new S2MatchInterface.s2mData();
                // Steps the engine until s2mRun returns false, which marks the end of the match.
                while (S2MatchInterface.s2mRun(ref data))
                {
                }
                S2MatchInterface.s2mGetResult(ref result);
            }
            else
            {
                Debug.LogError("s2mInit エラー");
            }
            // Term is called whether or not init succeeded.
            S2MatchInterface.s2mTerm();
            return result;
        }

        /// <summary>
        /// サーバーの記録をエンジンの並び（HOME, AWAY）にする
        /// </summary>
        private static S2MatchInterface.s2mResultData ToResultData(ServerInfo server)
        {
            var data = new S2MatchInterface.s2mResultData();
            data.aTeamStats = new S2MatchInterface.s2mResultData.TeamStats[2];
            // Engine slot 0 is home. For example, if the user played away, self is 1 and the
            // rival's values go to slot 0.
            int self = server.IsUserHome ? 0 : 1;
            data.aTeamStats[self].uScore = (ushort)server.EndMatch.SelfScore;
            data.aTeamStats[self].uPKMatchScore = (ushort)server.EndMatch.SelfPkScore;
            data.aTeamStats[self].uExcitement = server.EndMatch.SelfEp;
            data.aTeamStats[1 - self].uScore = (ushort)server.EndMatch.RivalScore;
            data.aTeamStats[1 - self].uPKMatchScore = (ushort)server.EndMatch.RivalPkScore;
            data.aTeamStats[1 - self].uExcitement = server.EndMatch.RivalEp;
            return data;
        }

        private static bool IsSame(S2MatchInterface.s2mResultData lhs, S2MatchInterface.s2mResultData rhs)
        {
            // A failed init leaves aTeamStats null, so that run always counts as a mismatch.
            if (rhs.aTeamStats == null)
                return false;
            for (int i = 0; i < 2; i++)
            {
                var l = lhs.aTeamStats[i];
                var r = rhs.aTeamStats[i];
                if (l.uScore != r.uScore || l.uPKMatchScore != r.uPKMatchScore || l.uExcitement != r.uExcitement)
                    return false;
            }
            return true;
        }
    }
}
