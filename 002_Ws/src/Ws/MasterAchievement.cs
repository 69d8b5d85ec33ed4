/*
 * Read-only view of one row of the "MasterAchievement" table. The constructor sets the table name,
 * and each property fetches its column for the row selected by idKey from MasterData.Manager.Data
 * on every access, with 0, false or "" passed as the default. MasterData.Init must have created
 * the manager before any property is read.
 */
using UnityEngine;

#pragma warning disable 1591
namespace Ws
{
    [System.Serializable]
    public class MasterAchievement : MasterBase
    {
        public MasterAchievement()
        {
            MsName = "MasterAchievement";
        }

        /// <summary>
        /// カテゴリ
        /// </summary>
        public int Category         { get { return MasterData.Manager.Data.GetInt(MsName, idKey, "category", 0); } }

        /// <summary>
        /// (多段なら下位)動くもの
        /// </summary>
        public int Norma         { get { return MasterData.Manager.Data.GetInt(MsName, idKey, "norma", 0); } }

        /// <summary>
        /// 中間進捗を表示するか
        /// </summary>
        public bool UseProgress         { get { return MasterData.Manager.Data.GetBool(MsName, idKey, "use_progress", false); } }

        /// <summary>
        /// 実装androidアチーバメントid
        /// </summary>
        public string AndroidAchievementId         { get { return MasterData.Manager.Data.GetStr(MsName, idKey, "android_achievement_id", ""); } }

        /// <summary>
        /// 実装iosアチーバメントid
        /// </summary>
        public string IosAchievementId         { get { return MasterData.Manager.Data.GetStr(MsName, idKey, "ios_achievement_id", ""); } }
    }
}
#pragma warning restore 1591 // コメントの警告を切る
