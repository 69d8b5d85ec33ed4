/*
 * A two-button dialog: Init stores optional callbacks, and each button closes the dialog before
 * running its callback, if any; both callbacks are dropped on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace model_viewer
{
    public class YesNoDialog : DialogBase
    {
        // 押した時のコールバック
        private Action mYesCallback;
        private Action mNoCallback;

        /// <summary>
        /// Calling Init again replaces both callbacks, including with null.
        /// </summary>
        public void Init(Action yesCallback = null, Action noCallback = null)
        {
            mYesCallback = yesCallback;
            mNoCallback = noCallback;
        }

        public virtual void OnClickYes()
        {
            Close();
            if (mYesCallback != null) { mYesCallback(); }
        }

        public virtual void OnClickNo()
        {
            Close();
            if (mNoCallback != null) { mNoCallback(); }
        }

        private void OnDestroy()
        {
            mYesCallback = null;
            mNoCallback = null;
        }
    }

}
