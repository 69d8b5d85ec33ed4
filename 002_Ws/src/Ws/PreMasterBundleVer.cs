using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// key(string)	プラットフォーム+Record.Lang
    /// bundle_build_ver(uint)	バンドルバージョン
    /// build_no(uint)	ビルド番号
    ///updated_at(long)	更新日時
    ///</summary>
    [Serializable]
    public class PreMasterBundleVer : MasterBundleVer
    {
        /// <summary>
        /// Bundle-version row read from the pre table; the base-class constructor runs first, then
        /// MsName is overwritten here.
        /// </summary>
        public PreMasterBundleVer()
        {
            // Replaces the parent's table name, so inherited properties also read
            // PreMasterBundleVer.
            MsName = "PreMasterBundleVer";
        }

        ///<summary>プラットフォーム+Record.Lang</summary>
        public string Key => MasterData.Manager.Data.GetStr(MsName, idKey, "key");

        ///<summary>ビルド番号</summary>
        public uint BuildNo => MasterData.Manager.Data.GetUint(MsName, idKey, "build_no");

    }
}
