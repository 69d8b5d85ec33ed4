/*
 * Row view over the "MasterBundleVer" table whose properties read the key string and the unsigned
 * build number for idKey from MasterData.Manager.Data on each access.
 */
using UnityEngine;

#pragma warning disable 1591
namespace Ws
{
    [System.Serializable]
    public class MasterBundleVer : MasterBase
    {
        public MasterBundleVer()
        {
            MsName = "MasterBundleVer";
        }

        /// <summary>
        /// バージョンキー
        /// </summary>
        public string Key         { get { return MasterData.Manager.Data.GetStr(MsName, idKey, "key", ""); } }

        /// <summary>
        /// ビルド番号
        /// </summary>
        public uint BuildNo         { get { return MasterData.Manager.Data.GetUint(MsName, idKey, "build_no", 0); } }
    }
}
#pragma warning restore 1591 // コメントの警告を切る
