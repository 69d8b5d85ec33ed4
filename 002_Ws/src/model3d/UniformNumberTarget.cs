/*
 * Puts each number placement on its own bit, from 2 to 16, so placements can be OR-combined.
 */
using UnityEngine;
using UnityEngine.UI;
using model3d;
namespace model3d
{
    enum UniformNumberTarget
    {
        Back = 1 << 1,
        Chest = 1 << 2,
        LeftLeg = 1 << 3,
        RightLeg = 1 << 4,
    }
}
