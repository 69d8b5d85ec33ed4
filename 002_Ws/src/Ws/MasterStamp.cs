/*
 * Handle onto one MasterStamp row: category and size category as uint, a name read with
 * GetStrByStringMaster, and a flag for initial ownership.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// stamp_cat(uint)	スタンプカテゴリ
    /// stamp_size_cat(uint)	スタンプサイズカテゴリ
    /// stamp_name(string)	スタンプ名
    ///has_initially(bool)	初期状態で持ち物にあるかどうか
    ///</summary>
    [Serializable]
    public class MasterStamp : MasterBase
    {
        public MasterStamp()
        {
            // This is the table name for every column read and for Exists.
            MsName = "MasterStamp";
        }

        ///<summary>スタンプカテゴリ</summary>
        public uint StampCat => MasterData.Manager.Data.GetUint(MsName, idKey, "stamp_cat");

        ///<summary>スタンプサイズカテゴリ</summary>
        public uint StampSizeCat => MasterData.Manager.Data.GetUint(MsName, idKey, "stamp_size_cat");

        ///<summary>スタンプ名</summary>
        public string StampName => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "stamp_name");

        ///<summary>初期状態で持ち物にあるかどうか</summary>
        public bool HasInitially => MasterData.Manager.Data.GetBool(MsName, idKey, "has_initially");

    }
}
