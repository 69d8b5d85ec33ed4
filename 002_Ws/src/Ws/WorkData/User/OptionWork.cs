/*
 * Read-only typed view of the user's option settings: on/off switches and a start and end time, a
 * mute flag and volume for each sound channel, text language and voice id, two graphic levels and
 * a card lock flag. Every property reads its own key from the dictionary the node resolves on each
 * access, so values follow the latest merged data without being cached here. A missing key yields
 * false, zero or the stated enum default.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.User
{
    [System.Serializable]
    public sealed class OptionWork : WorkNode
    {
        public OptionWork() { }
        /// <summary>
        /// Binds to rootDic itself when dicKey is null, otherwise to the child dictionary under
        /// dicKey.
        /// </summary>
        public OptionWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        /// <summary>
        /// Used by UserWork with the key "Option", so reads go through the parent's current
        /// dictionary.
        /// </summary>
        public OptionWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        #region プッシュ通知

        public bool PushGp { get { return GetBool("PushGp"); } }
        public bool PushBp { get { return GetBool("PushBp"); } }
        public bool PushMatch { get { return GetBool("PushMatch"); } }
        public bool PushTm { get { return GetBool("PushTm"); } }
        public bool PushEvent { get { return GetBool("PushEvent"); } }
        public bool PushLeague { get { return GetBool("PushLeague"); } }
        public bool PushOther { get { return GetBool("PushOther"); } }
        public bool PushTimeEnabled { get { return GetBool("PushTimeEnabled"); } }
        /// <summary>
        /// Stored integers must be boxed long, since GetUint unboxes through long; a missing key
        /// gives 0.
        /// </summary>
        public uint PushTimeStart { get { return GetUint("PushTimeStart"); } }
        public uint PushTimeEnd { get { return GetUint("PushTimeEnd"); } }

        #endregion プッシュ通知

        #region サウンド

        public bool SoundBgmMute { get { return GetBool("SoundBgmMute"); } }
        public uint SoundBgmVolume { get { return GetUint("SoundBgmVolume"); } }

        public bool SoundSystemMute { get { return GetBool("SoundSystemMute"); } }
        public uint SoundSystemVolume { get { return GetUint("SoundSystemVolume"); } }

        public bool SoundStadiumMute { get { return GetBool("SoundStadiumMute"); } }
        public uint SoundStadiumVolume { get { return GetUint("SoundStadiumVolume"); } }

        public bool SoundVoiceMute { get { return GetBool("SoundVoiceMute"); } }
        public uint SoundVoiceVolume { get { return GetUint("SoundVoiceVolume"); } }

        #endregion サウンド

        #region 言語

        /// <summary>
        /// A missing key yields NONE; a stored integer is converted with Enum.ToObject even if no
        /// member matches it.
        /// </summary>
        public CSDEF.OPTION.LANGUAGE LanguageText { get { return GetEnum<CSDEF.OPTION.LANGUAGE>("LanguageText", CSDEF.OPTION.LANGUAGE.NONE); } }
        public uint LanguageVoiceId { get { return GetUint("LanguageVoiceId"); } }

        #endregion 言語

        #region その他

        /// <summary>
        /// Both graphic settings default to NORMAL when their key is absent.
        /// </summary>
        public CSDEF.OPTION.GRAPHIC GraphicMatch { get { return GetEnum<CSDEF.OPTION.GRAPHIC>("GraphicMatch", CSDEF.OPTION.GRAPHIC.NORMAL); } }
        public CSDEF.OPTION.GRAPHIC GraphicCard { get { return GetEnum<CSDEF.OPTION.GRAPHIC>("GraphicCard", CSDEF.OPTION.GRAPHIC.NORMAL); } }
        public bool CardLock { get { return GetBool("CardLock"); } }

        #endregion その他
    }
}
