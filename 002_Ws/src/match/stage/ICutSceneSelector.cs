/*
 * Exposes a read-only cut scene with two mirroring flags, left-right and home-away.
 */
using UnityEngine;
using UnityEngine.UI;
using match.cutscene;
namespace match.stage
{
    interface ICutSceneSelector
    {
        CutScene CutScene { get; }

        bool IsMirrorLeftRight { get; }

        bool IsMirrorHomeAway { get; }
    }
}
