using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    ///pack_id(int)	パックID
    ///</summary>
    [Serializable]
    public class MasterStampPack : MasterBase
    {
        /// <summary>
        /// Stamp pack record holding a single pack id.
        /// </summary>
        public MasterStampPack()
        {
            // Table name matches the class name, as MasterDataAccessor enumeration requires.
            MsName = "MasterStampPack";
        }

        ///<summary>パックID</summary>
        public int PackId => MasterData.Manager.Data.GetInt(MsName, idKey, "pack_id");

    }
}
