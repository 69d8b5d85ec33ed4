using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// key(string)	キー
    ///value(string)	value
    ///</summary>
    [Serializable]
    public class MasterString : MasterBase
    {
        /// <summary>
        /// Key and value text table; both columns are read directly, not through the string master.
        /// </summary>
        public MasterString()
        {
            // Table name matches the class name, as MasterDataAccessor enumeration requires.
            MsName = "MasterString";
        }

        ///<summary>キー</summary>
        public string Key => MasterData.Manager.Data.GetStr(MsName, idKey, "key");

        ///<summary>value</summary>
        public string Value => MasterData.Manager.Data.GetStr(MsName, idKey, "value");

    }
}
