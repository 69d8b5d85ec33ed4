using UnityEngine;

namespace match.playback
{
    /// <summary>
    /// キャラクターの視線の方向
    /// </summary>
    internal enum LookAtTarget
    {
        /// <summary>
        /// Ball is zero and is therefore the default.
        /// </summary>
        Ball,
        Forward,    // 前方向
        Side,       // 左右
    }

}
