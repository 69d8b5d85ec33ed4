using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// plate_type(uint)	板の種類
    /// cond_flags(ulong)	出現条件フラグ
    /// level_lower(uint)	レベル下限
    /// level_upper(uint)	レベル上限
    /// title(string)	タイトル
    ///message(string)	本文
    ///</summary>
    [Serializable]
    public class MasterTips : MasterBase
    {
        /// <summary>
        /// Tip record: plate type, a 64-bit condition flag set, a level range and localized text.
        /// </summary>
        public MasterTips()
        {
            // Table name matches the class name, as MasterDataAccessor enumeration requires.
            MsName = "MasterTips";
        }

        ///<summary>板の種類</summary>
        public uint PlateType => MasterData.Manager.Data.GetUint(MsName, idKey, "plate_type");

        ///<summary>出現条件フラグ</summary>
        public ulong CondFlags => MasterData.Manager.Data.GetUlong(MsName, idKey, "cond_flags");

        ///<summary>レベル下限</summary>
        public uint LevelLower => MasterData.Manager.Data.GetUint(MsName, idKey, "level_lower");

        ///<summary>レベル上限</summary>
        public uint LevelUpper => MasterData.Manager.Data.GetUint(MsName, idKey, "level_upper");

        ///<summary>タイトル</summary>
        public string Title => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "title");

        ///<summary>本文</summary>
        public string Message => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "message");

    }
}
