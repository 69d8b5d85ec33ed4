using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;



/// <summary>
/// ドロップダウンの拡張メソッド
/// </summary>
internal static class ExtDropdown
{
    public static void SetValueNoEvent( this Dropdown obj, int value )
    {
        // Only persistent listeners set in the inspector are silenced; listeners added at runtime
        // still fire.
        var count = obj.onValueChanged.GetPersistentEventCount();

        for (int i = 0; i < count; i++)
            obj.onValueChanged.SetPersistentListenerState(i, UnityEventCallState.Off);


        obj.value = value;


        // Listeners are restored to RuntimeOnly whatever state they had before.
        for (int i = 0; i < count; i++)
            obj.onValueChanged.SetPersistentListenerState(i, UnityEventCallState.RuntimeOnly);
    }


}
