/*
 * Lets a view report its ViewName and receive a boolean change notification.
 */
using UnityEngine;
using UnityEngine.UI;
namespace match_repeat_simulator
{
    public interface IView
    {
        void OnChange(bool onChange);

        Views.ViewName GetViewName();
    }
}
