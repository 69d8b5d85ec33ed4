/*
 * Base for each screen. It stores a delegate that supplies the shared SharedParam, shows or hides
 * its GameObject when Views switches screens, and runs the subclass OnChange hook a short time
 * after activation.
 */
using System;
using UnityEngine;

namespace match_repeat_simulator
{
    public abstract class ViewBase : MonoBehaviour, IView
    {
        private enum State
        {
            None,
            Active,
            Change,
        }
        private State state;
        /// <summary>
        /// Init sets this delegate. GetShared throws if Init was never called or after OnDestroy
        /// has cleared it.
        /// </summary>
        private Func<SharedParam> sharedFunc;

        public void Init(Func<SharedParam> func)
        {
            sharedFunc = func;
        }

        protected abstract void OnChange();

        public abstract Views.ViewName GetViewName();
        public abstract string GetHeaderText();

        // Update is called once per frame
        void Update()
        {
            // After activation, the first Update moves Active to Change and the second calls
            // OnChange. The hook therefore runs two frames later, once per activation.
            switch(state)
            {
                case State.None:
                    break;
                case State.Active:
                    state = State.Change;
                    break;
                case State.Change:
                    OnChange();
                    state = State.None;
                    break;
            }
        }

        void IView.OnChange(bool onChange)
        {
            gameObject.SetActive(onChange);
            if (onChange)
                state = State.Active;
        }

        protected SharedParam GetShared()
        {
            return sharedFunc();
        }

        public virtual void OnBack()
        {
            Views.Clear();
            // Views.Clear drops the static view list and history before the scene is reset to
            // "Initial".
            Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "Initial", null, false);
        }

        private void OnDestroy() {
            sharedFunc = null;
        }
    }
}
