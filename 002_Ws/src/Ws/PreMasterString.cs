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
    public class PreMasterString : MasterString
    {
        /// <summary>
        /// Key and value text read from the pre table; these members hide MasterString's members of
        /// the same name.
        /// </summary>
        public PreMasterString()
        {
            // Replaces the parent's table name, so inherited members also read PreMasterString.
            MsName = "PreMasterString";
        }

        ///<summary>キー</summary>
        public string Key => MasterData.Manager.Data.GetStr(MsName, idKey, "key");

        ///<summary>value</summary>
        public string Value => MasterData.Manager.Data.GetStr(MsName, idKey, "value");

    }
}
