using UnityEngine;

namespace match.sound
{
    /// <summary>
    /// BGM決定するインターフェース.
    /// </summary>
    internal interface IMatchSoundBGMSelector
    {

        /// <summary>
        /// 取得.
        /// </summary>
        /// <value>The bgm.</value>
        Ws.SoundManager.BGM_TYPE BGM { get; }
    }
}
