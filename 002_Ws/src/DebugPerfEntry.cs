/*
 * Times each frame for a DebugPerfMeter. Start registers the Update and Render entries. Update
 * starts a lap, LateUpdate records the lap as Update, and OnPostRender records it as Render. Every
 * step is skipped when no meter is assigned.
 */
using UnityEngine;

public class DebugPerfEntry : MonoBehaviour {
    [SerializeField]
    DebugPerfMeter meter;

    void Start() {
        if(meter) {
            meter.SetEntry( "Update", Color.red );
            meter.SetEntry( "Render", Color.blue );
        }
    }

    void Update() {
        if(meter) {
            meter.LapStart();
        }
    }

    void LateUpdate() {
        if(meter) {
            meter.LapTime( "Update" );
        }
    }

    void OnPostRender() {
        if(meter) {
            meter.LapTime( "Render" );
        }
    }
}
