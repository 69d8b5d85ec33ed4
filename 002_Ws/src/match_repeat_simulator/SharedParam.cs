/*
 * Holds the state the simulator's views share: the setting for how many matches to run, the
 * registered servers (one per fetched match log) and the recorded errors. Items are read and
 * removed by index. IsValid reports whether a run can start, which needs at least one server and a
 * positive match count.
 */
using System.Collections.Generic;

namespace match_repeat_simulator
{
    public class SettingInfo
    {
        public int MatchCount;
    }

    public class ServerInfo
    {
        public int UserId;
        public int CategoryId;
        public int LogId;
        public bool IsUserHome;
        public S2MatchInterface.s2mInitData InitData;
        public Ws.Net.Match.EndMatch EndMatch;
    }

    public class ResultInfo
    {
        public List<ErrorInfo> errors = new List<ErrorInfo>();
    }

    public class ErrorInfo
    {
        public int LogIndex;
        public int MatchIndex;
        public S2MatchInterface.s2mResultData BaseData;
        public S2MatchInterface.s2mResultData ResultData;
    }

    public class SharedParam 
    {
        private SettingInfo settingInfo = new SettingInfo();
        private List<ServerInfo> serverInfos = new List<ServerInfo>();
        private ResultInfo resultInfo = new ResultInfo();

        /// <summary>
        /// The count is derived from the list on each read, so it follows AddServer and
        /// RemoveServer at once.
        /// </summary>
        public int LogCount{get{return serverInfos.Count;}}
        public int ErrorCount{get{return resultInfo.errors.Count;}}

        public void AddServer(ServerInfo info){
            serverInfos.Add(info);
        }

        public SettingInfo GetSetting(){
            return settingInfo;
        }

        public ServerInfo GetServer(int index){
            return serverInfos[index];
        }

        public ErrorInfo GetError(int index){
            return resultInfo.errors[index];
        }
        public void RemoveServer(int index){
            serverInfos.RemoveAt(index);
        }

        public void AddError(ErrorInfo error)
        {
            resultInfo.errors.Add(error);
        }

        public void RemoveError(int index)
        {
            resultInfo.errors.RemoveAt(index);
        }

        public bool IsValid(){
            if (LogCount <= 0)
                return false;
            if (settingInfo.MatchCount <= 0)
                return false;
            return true;
        }
        public void Clear()
        {
            // A new SettingInfo replaces the old one. Its MatchCount resets to 0, and a reference
            // obtained earlier from GetSetting is no longer the shared instance.
            settingInfo = new SettingInfo();
            serverInfos.Clear();
            resultInfo.errors.Clear();
        }
    }
}
