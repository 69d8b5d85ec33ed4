using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;



/// <summary>
/// トグルの拡張メソッド
/// </summary>
internal static class ExtToggle
{
    public static void SetValueNoEvent( this Toggle obj, bool value )
    {
        // Only inspector listeners are turned off; runtime-added ones still receive the change.
        var count = obj.onValueChanged.GetPersistentEventCount();

        for (int i = 0; i < count; i++)
            obj.onValueChanged.SetPersistentListenerState(i, UnityEventCallState.Off);


        obj.isOn = value;


        // Listeners come back as RuntimeOnly regardless of their earlier state.
        for (int i = 0; i < count; i++)
            obj.onValueChanged.SetPersistentListenerState(i, UnityEventCallState.RuntimeOnly);
    }


}
