/*
 * A component that follows match events. On a camera change it points the panel value binder at
 * the new camera number and binds its own object again. When a penalty shootout starts it destroys
 * itself, but first it makes one more camera switch if an odd number of switches were made through
 * OnSwitchCamera. Start subscribes to the events and OnDispose unsubscribes.
 */
using UnityEngine;

namespace match.panel
{
    class MatchPanelSwitchCameraComponent: MonoBehaviour
    {
        /// <summary>
        /// Flips on every OnSwitchCamera call, so it is true after an odd number of switches made
        /// from this component.
        /// </summary>
        private bool m_ff;

        void OnDispose()
        {
            var man = MatchEventMan.GetInstance();
            if (man != null)
            {
                man.OnCameraChanged -= onCameraChanged;
                man.OnPenaltyShootoutStarted -= onPenaltyShootoutStarted;
            }
        }

        void Start()
        {
            var man = MatchEventMan.GetInstance();
            man.OnCameraChanged += onCameraChanged;
            man.OnPenaltyShootoutStarted += onPenaltyShootoutStarted;
        }

        private void onCameraChanged(int no)
        {
            // Unity's overloaded equality reports a destroyed component as null, so an event that
            // arrives after destruction is ignored.
            if (this == null)
            {
                return;
            }

            var man = match.panel.MatchPanelMan.ValueBinder;
            man.ResetAllTarget();
            // The target number is the camera number plus one; for example, camera 2 sets target
            // number 3.
            man.SetTargetNumber( no + 1 );
            // Unbinds first, then binds again under the targets just set.
            man.UnbindValue(gameObject);
            man.BindValue(gameObject);
        }

        private void onPenaltyShootoutStarted()
        {
            // One extra switch evens out an odd count of switches, and the flag is cleared so it
            // cannot happen again.
            if (m_ff)
            {
                m_ff = false;
                var man = MatchEventMan.GetInstance();
                if (man != null)
                {
                    man.InvokeSwitchCamera();
                }
            }
            // The object is destroyed whether or not the extra switch was made.
            Object.Destroy(gameObject);
        }

        public void OnPlaySE(string label)
        {
            match.sound.MatchSoundMan.PlaySystemSE(label);
        }

        public void OnSwitchCamera()
        {
            if (this == null)
            {
                return;
            }

            var man = MatchEventMan.GetInstance();
            man.InvokeSwitchCamera();

            // Toggled after the switch so that the shootout handler knows whether an extra switch
            // is pending.
            m_ff = !m_ff;
        }
    }
}
