/*
 * Declares one read-only float property, OffsideStopTime, for implementers to supply.
 */
using UnityEngine;
using UnityEngine.UI;
namespace match.stage
{
    interface IReplayOffsideStopTime
    {
        float OffsideStopTime { get; }
    }
}
