/*
 * Holds the match viewer's editing state as a process-wide singleton. Init builds a fresh
 * MatchParam with its AI parameters (36 PlayerData slots), formation parameters and viewer data,
 * and selects the HOME side. Clear drops all of them and nulls the instance. Views read teams
 * through CurrentTeam or GetTeam, which index the viewer data's team array by side. Save writes
 * the viewer data to the user edit folder, under a name derived from the selected AI path, only
 * when the parameters are valid and have been changed.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using static CSDEF;
using TEAM_SIDE = S2MatchDef.Side;

namespace match_viewer {
    /// <summary>
    /// PlayerData.
    /// </summary>
    class PlayerData {
        public long mKira;
        public uint mLBCnt;

        public PlayerData() {
        }

        public void Init() {
            mKira = 0;
            mLBCnt = 0;
        }
    }

    /// <summary>
    /// AIParam.
    /// </summary>
    class AIParam {
        public string mSelectRootPath;
        public string mSelectName;

        /// <summary>
        /// Plain concatenation, so the root path must already end with a separator; e.g. "dir/" +
        /// "a.ai" gives "dir/a.ai".
        /// </summary>
        public string SelectPath { get { return mSelectRootPath + mSelectName; } }

        public S2MatchInterface.s2mInitData mEditData;
        public PlayerData[] mPlayerData;

        public AIParam() {
        }

        public void Init() {
            // Every call replaces the array with 36 new PlayerData objects and discards any
            // earlier ones.
            mPlayerData = new PlayerData[36];
            for (int i = 0; i < mPlayerData.Length; i++) {
                mPlayerData[i] = new PlayerData();
            }
        }
    }

    class FormationParam {
        public int mSelectIconIndex;

        public FormationParam() {
        }
    }

    /// <summary>
    /// MatchParam.
    /// </summary>
    class MatchParam {
        private static MatchParam instance;
        /// <summary>
        /// Init.
        /// </summary>
        public static void Init() {
            instance = new MatchParam();

            instance.mAIParam = new AIParam();
            instance.mAIParam.Init();

            instance.mFormationParam = new FormationParam();

            instance.mData = new MatchViewerData();
            instance.mData.Init();

            instance.mCurrentSide = (int)TEAM_SIDE.HOME;
        }

        /// <summary>
        /// Instance is null afterwards, so code reading MatchParam.Instance needs Init to run again
        /// first. A second Clear throws a NullReferenceException on its first line.
        /// </summary>
        public static void Clear() {
            instance.mAIParam = null;
            instance.mFormationParam = null;
            instance.mData = null;
            instance = null;
        }

        public static MatchParam Instance { get { return instance; } }

        public int mCurrentSide;
        public match.MatchConfig mMatchConfig;

        /// <summary>
        /// パラメータ有効.
        /// </summary>
        /// <value><c>true</c> if is valid; otherwise, <c>false</c>.</value>
        public bool IsValid { get; set; }

        /// <summary>
        /// 変更無し.
        /// </summary>
        /// <value><c>true</c> if is origin; otherwise, <c>false</c>.</value>
        public bool IsOrigin { get; set; }

        public AIParam mAIParam;
        public FormationParam mFormationParam;

        public MatchViewerData mData;

        /// <summary>
        /// CurrentTeam.
        /// </summary>
        public MatchViewerData.Team CurrentTeam { get { return mData.mTeams[mCurrentSide]; } }

        /// <summary>
        /// GetTeam.
        /// </summary>
        public MatchViewerData.Team GetTeam(int side) { return mData.mTeams[side]; }

        public void Save() {
            // Nothing is written while the data is invalid or flagged as unchanged.
            if (!IsValid) { return; }
            if (IsOrigin) { return; }

            // e.g. a SelectPath of "ai/team.ai" saves as "team.aidata" inside GetUserEditPath().
            MatchViewerData.Serialize(mData, GetUserEditPath(), GetEditName(mAIParam.SelectPath));
        }

        /// <summary>
        /// GetAIName.
        /// </summary>
        public static string GetAIName(string filename) {
            return Path.GetFileNameWithoutExtension(filename) + ".ai";
        }

        /// <summary>
        /// GetEditName.
        /// </summary>
        public static string GetEditName(string filename) {
            return Path.GetFileNameWithoutExtension(filename) + ".aidata";
        }

        /// <summary>
        /// GetAIPath.
        /// </summary>
        public static string GetAIPath() {
            // All three folders sit under Unity's persistentDataPath and end with '/', so a file
            // name can be appended directly.
            return Application.persistentDataPath + "/ai/";
        }

        public static string GetUserAIPath() {
            return Application.persistentDataPath + "/MatchViewer/userai/";
        }

        public static string GetUserEditPath() {
            return Application.persistentDataPath + "/MatchViewer/useredit/";
        }
    }
}
