/*
 * Base for viewer controllers that holds one back action supplied by the caller; OnBack runs it if
 * it is set, and destroying the controller drops it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace model_viewer
{
    public abstract class ViewControllerBase : MonoBehaviour
    {
        private Action mBackAction;

        public void SetBackAction(Action backAction)
        {
            mBackAction = backAction;
        }

        public virtual void OnBack()
        {
            if (mBackAction != null)
            {
                // 親のシーンに戻る
                mBackAction();
            }
        }

        protected virtual void OnDestroy()
        {
            mBackAction = null;
        }
    }
}
