/*
 * Exposes a radar click handler whose body is empty.
 */
using UnityEngine;

namespace match.panel
{
    /// <summary>
    /// レーダー用Component.
    /// </summary>
    internal class MatchPanelRadarComponent : MonoBehaviour
    {
        public void OnRadarClicked()
        {
        }
    };
};
