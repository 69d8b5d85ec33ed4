/*
 * Material blend modes running from opaque through cutout and fade to transparent.
 */
using UnityEngine;

namespace match
{
    /// <summary>
    /// マテリアルのブレンドモード.
    /// </summary>
    internal enum BlendMode
    {
        Opaque,
        Cutout,
        Fade,
        Transparent,
    }
}
