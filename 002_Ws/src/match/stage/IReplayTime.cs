/*
 * Supplies a replay start time and end time as two read-only floats.
 */
using UnityEngine;
using UnityEngine.UI;
namespace match.stage
{
    interface IReplayTime
    {
        float ReplayStartTime { get; }

        float ReplayEndTime { get; }
    }
}
