/*
 * Handle onto one MasterSoundVoiceAnnouncer row whose three string columns are read raw with
 * GetStr on each access.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    ///name(string)	インタビュアー名
    ///announcer(string)	アナウンサー
    ///variant(string)	ボイスによる差分
    ///</summary>
    [Serializable]
    public class MasterSoundVoiceAnnouncer : MasterBase
    {
        public MasterSoundVoiceAnnouncer()
        {
            // This name must equal the class name so that enumeration and column reads use the
            // same table.
            MsName = "MasterSoundVoiceAnnouncer";
        }

        ///<summary>インタビュアー名</summary>
        public string Name => MasterData.Manager.Data.GetStr(MsName, idKey, "name");

        ///<summary>アナウンサー</summary>
        public string Announcer => MasterData.Manager.Data.GetStr(MsName, idKey, "announcer");

        ///<summary>ボイスによる差分</summary>
        public string Variant => MasterData.Manager.Data.GetStr(MsName, idKey, "variant");

    }
}
