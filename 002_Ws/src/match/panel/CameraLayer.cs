/*
 * Serializable binding of a panel camera to a single layer index.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// パネルカメラのレイヤーバインド
    /// </summary>
    [System.Serializable]
    internal struct CameraLayer
    {
        public int LayerIndex;
    }

}
