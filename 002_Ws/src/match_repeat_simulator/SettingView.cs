/*
 * Drives the match settings screen. Four input fields parse integers: three into the view's own
 * log, user and category ids, and one into the shared match count. Registering fetches one
 * finished match by log id from the web API, converts its JSON into a ServerInfo, adds it to
 * SharedParam and shows the id as a new list entry. Searching lists the log ids found for the
 * current user and category. Clearing removes both the list entries and every registered server,
 * and the match button switches to the MATCH view.
 */
using Ws.Net;
using Ws.Net.DebugWscs2.Match;
using Ws.Net.Match;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match_repeat_simulator
{
    public class SettingView : ViewBase
    {
        /// <summary>
        /// ParseResult reads only the result keys "0" through "4", so one response yields at most
        /// five matches.
        /// </summary>
        private static readonly int MatchMax = 5;
        [SerializeField] private GameObject contentPrefab;
        [SerializeField] private Transform contentRoot;
        [SerializeField] private InputField logIdInput;
        [SerializeField] private InputField matchCountInput;
        [SerializeField] private InputField userIdInput;
        [SerializeField] private InputField categoryIdInput;
        [SerializeField] private Text searchResultLabel;
        /// <summary>
        /// These three ids stay local to this view; only the match count is written into
        /// SharedParam for other views to read.
        /// </summary>
        private int mLogId = 0;
        private int mUserId = 0;
        private int mCategoryId = 1;

        /// <summary>
        /// Spawned list entries, one per successful registration; OnClickClear destroys them
        /// together with the registered servers.
        /// </summary>
        private List<GameObject> contents = new List<GameObject>();

        // Start is called before the first frame update
        void Start()
        {
            logIdInput.onEndEdit.AddListener(text =>{
                // TryParse sets the id to 0 on failure, so typing "abc" leaves 0 and rewrites the
                // field to "0", while " 12 " is normalized to "12".
                int.TryParse(text, out mLogId);
                logIdInput.text = mLogId.ToString();
            });
            matchCountInput.onEndEdit.AddListener(text =>{
                // The count goes straight into the shared SettingInfo, so other views see it;
                // SharedParam.IsValid rejects the 0 that a failed parse leaves.
                SettingInfo info = GetShared().GetSetting();
                int.TryParse(text, out info.MatchCount);
                matchCountInput.text = info.MatchCount.ToString();
            });
            userIdInput.onEndEdit.AddListener(text =>{
                int.TryParse(text, out mUserId);
                userIdInput.text = mUserId.ToString();
            });
            categoryIdInput.onEndEdit.AddListener(text =>{
                int.TryParse(text, out mCategoryId);
                categoryIdInput.text = mCategoryId.ToString();
            });
            // The fields start at the defaults 0, 0 and 1; the match count field is not filled
            // here.
            logIdInput.text = mLogId.ToString();
            userIdInput.text = mUserId.ToString();
            categoryIdInput.text = mCategoryId.ToString();
        }

        protected override void OnChange()
        {
            
        }

        public override Views.ViewName GetViewName()
        {
            return Views.ViewName.SETTING;
        }

        public override string GetHeaderText()
        {
            return "試合設定";
        }


        public void OnClickMatch()
        {
            Views.ChangeView(Views.ViewName.MATCH);
        }

        public void OnClickRegister()
        {
            SharedParam shared = GetShared();
            // A log id that is already registered is ignored, so the same match is not fetched and
            // listed twice.
            for(int i=0; i < shared.LogCount; i++)
            {
                ServerInfo info = shared.GetServer(i);
                if (info.LogId == mLogId)
                    return;
            }
            RegisterMatch(mLogId);
        }

        public void OnClickClear()
        {
            foreach(var tmp in contents)
            {
                Destroy(tmp);
            }
            contents.Clear();

            SharedParam shared = GetShared();
            // Removing from the highest index down keeps the remaining indices valid while the
            // loop runs.
            for(int i = shared.LogCount -1; i >= 0; i--)
            {
                shared.RemoveServer(i);
            }
        }

        private void RegisterMatch(int logId)
        {
            SharedParam shared = GetShared();
            // The server and its list entry are added only inside the response callback, after the
            // request completes.
            RequestAPIByLogId(logId, info=>
            {
                shared.AddServer(info);
                //表示
                var content = Instantiate(contentPrefab, contentRoot);
                var text = content.GetComponent<Text>();
                // The z position and scale are reset whatever the prefab stored, so the entry lies
                // flat in the list at its natural size.
                var position = text.rectTransform.localPosition;
                position.z = 0;
                text.rectTransform.localPosition = position;
                text.rectTransform.localScale = Vector3.one;
                // The entry shows the requested id, not the LogId parsed from the response.
                text.text = logId.ToString();
                contents.Add(content);
            }
            );
        }

        private void RequestAPI(int userId, int categoryId, Action<List<ServerInfo>> callback)
        {
            WebApiManager.Request<GetEndMatchInfo>(
                new GetEndMatchInfo(){UserId = userId, MatchCategoryId=categoryId}, 
                (CommandResult res) =>{
                    callback.Invoke(ParseResult(res));
                }, true, true);
        }

        private void RequestAPIByLogId(int logId, Action<ServerInfo> callback)
        {
            WebApiManager.Request<GetEndMatchInfoById>(new GetEndMatchInfoById(){LogId = logId},
                (CommandResult res) =>{
                    // Only the first parsed match is passed on, since a by-id lookup asks for a
                    // single log.
                    callback.Invoke(ParseResult(res)[0]);
                }, true, true);
        }


        private List<ServerInfo> ParseResult( CommandResult res)
        {
            List<ServerInfo> infos = new List<ServerInfo>();
            Dictionary<string, object>  result = res.Result;
            
            // Jsonから試合情報を取得
            List<Dictionary<string, object> > matchInfos = new List<Dictionary<string, object>>();
            // Keys are the strings "0" to "4", and missing keys are skipped. For example, a result
            // with keys "0", "2" and "7" yields two matches, because "7" is past the limit.
            for (int i = 0; i < MatchMax; i++) {//MAX
                if (result.ContainsKey(i.ToString())) {
                    matchInfos.Add((Dictionary<string, object>)result[i.ToString()]);
                }
            }
            // JsonObjectから情報を抽出
            for (int i = 0; i < matchInfos.Count; i++) {
                Dictionary<string, object> info = matchInfos[i];
                // StartMatchConf and BattleResult hold JSON text, which JsonUtility turns into the
                // debug match data and the EndMatch result.
                MatchDataManager.DebugMatchData d = JsonUtility.FromJson<MatchDataManager.DebugMatchData>(info["StartMatchConf"].ToString());
                var s2m = new S2MatchInterface.s2mInitData();
                // Init runs first, and then the five parsed parts overwrite its fields.
                s2m.Init();
                s2m.match = d.match;
                s2m.debug = d.debug;
                s2m.aAction = d.aAction;
                s2m.aCardPlayer = d.aCardPlayer;
                s2m.aFormation = d.aFormation;
                EndMatch z = JsonUtility.FromJson<EndMatch>(info["BattleResult"].ToString());

                // Ids arrive as objects and are parsed from their string form; int.Parse throws if
                // one is not an integer.
                int userId = int.Parse(info["UserId"].ToString());
                int logId = int.Parse(info["LogId"].ToString());
                int categoryId = int.Parse(info["MatchCategoryId"].ToString());
                ServerInfo data = new ServerInfo(){UserId = userId, CategoryId = categoryId,
                                                        LogId = logId,
                                                        IsUserHome = d.isUserHome,
                                                        InitData = s2m,
                                                        EndMatch = z};
                infos.Add(data);
            }
            return infos;
        }
        
        public void OnClickSearchLogId()
        {
            RequestAPI(mUserId, mCategoryId, results=>{
                // The label is cleared before appending. Results with LogIds 15 and 22 show
                // "15\n22\n", and an empty result leaves it blank.
                searchResultLabel.text = string.Empty;
                foreach(var info in results)
                {
                    searchResultLabel.text += string.Format("{0}\n", info.LogId);
                }
            });
        }
    }
}
