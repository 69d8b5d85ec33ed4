using UnityEngine;

namespace match.playback
{
    /// <summary>
    /// ボールが持たされる情報.
    /// </summary>
    internal interface IBallAnchor
    {
        /// <summary>指定時間に飛ばす.</summary>
        /// <param name="time">Time.</param>
        bool Seek(float time);

        /// <summary>位置取得.</summary>
        /// <value>The position.</value>
        Vector3 Pos{ get; }

        /// <summary>回転.</summary>
        /// <value>The rot.</value>
        Quaternion Rot{ get; }
    }
}
