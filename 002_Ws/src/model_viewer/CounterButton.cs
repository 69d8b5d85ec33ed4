/*
 * Turns pointer down and up events into a hold-to-repeat button. Start attaches PointerDown and
 * PointerUp entries to the object's EventTrigger, adding that component if absent; those handlers
 * only reset a frame counter, which Update advances once per frame while held. The first Update
 * after a press fires the down callback once, and after a delay each later frame fires the press
 * callback until release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace model_viewer
{
	public class CounterButton : MonoBehaviour
	{
		/// <summary>
		/// Left at its default of zero; a counter below it means released, so Update returns early.
		/// </summary>
		private readonly int INIT_FRAME;
		/// <summary>
		/// With a press setting the counter to 0, Updates reaching 2 through 15 fire nothing and 16
		/// onward fire the press callback every frame.
		/// </summary>
		private readonly int PRESS_FRAME = 15;

		private Action mOnDown;
		private Action mOnPress;
		
        private Button mButton;
        private int mFrame;

		public CounterButton()
		{
		}

		public void SetCallback(Action onDown, Action onPress)
		{
            mOnDown = onDown;
            mOnPress = onPress;
		}

        private void Start()
        {
            mFrame = INIT_FRAME - 1;
            EventTrigger trigger = this.gameObject.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                this.gameObject.AddComponent<EventTrigger>();
            }

            // Down
            EventTrigger eTrigger = this.gameObject.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener(data => { OnPointerDown((PointerEventData)data); });
            eTrigger.triggers.Add(entry);
            // Up
            EventTrigger.Entry entry2 = new EventTrigger.Entry();
            entry2.eventID = EventTriggerType.PointerUp;
            entry2.callback.AddListener(data => { OnPointerUp((PointerEventData)data); });
            eTrigger.triggers.Add(entry2);
        }

        private void Update()
        {
            if (mFrame < INIT_FRAME)
            {
                return;
            }
            mFrame++;
            if (mFrame == INIT_FRAME + 1)
            {
                if (mOnDown != null)
                {
                    mOnDown();
                }
            }
            else if (mFrame > PRESS_FRAME)
            {
                if (mOnPress != null)
                {
                    mOnPress();
                }
            }
        }

        private void OnPointerDown(PointerEventData data)
        {
            mFrame = INIT_FRAME;
        }

        private void OnPointerUp(PointerEventData data)
        {
            mFrame = INIT_FRAME - 1;
        }

        private void OnDestroy()
        {
            mOnDown = null;
            mOnPress = null;
        }
	}
}
