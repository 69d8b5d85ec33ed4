/*
 * Handle onto one MasterSpMatchGroup row: a CAT enum, a group name read with GetStrByStringMaster,
 * and an unlockable flag, each read on every access.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// sp_match_cat(CSDEF.SP_MATCH.CAT)	スパ決定戦カテゴリ
    /// sp_match_group_name(string)	スパ決定戦グループ名
    ///is_unlockable(bool)	挑戦解放制かどうか
    ///</summary>
    [Serializable]
    public class MasterSpMatchGroup : MasterBase
    {
        public MasterSpMatchGroup()
        {
            // This name equals the class name used by the accessor's enumerator.
            MsName = "MasterSpMatchGroup";
        }

        ///<summary>スパ決定戦カテゴリ</summary>
        public CSDEF.SP_MATCH.CAT SpMatchCat => MasterData.Manager.Data.GetEnum<CSDEF.SP_MATCH.CAT>(MsName, idKey, "sp_match_cat");

        ///<summary>スパ決定戦グループ名</summary>
        public string SpMatchGroupName => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "sp_match_group_name");

        ///<summary>挑戦解放制かどうか</summary>
        public bool IsUnlockable => MasterData.Manager.Data.GetBool(MsName, idKey, "is_unlockable");

    }
}
