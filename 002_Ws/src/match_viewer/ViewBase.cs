/*
 * Base for the viewer's views: each one names itself, reacts to being shown and supplies header
 * text, and by default backing out leaves the viewer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace match_viewer
{
    /// <summary>
    /// ViewBase.
    /// </summary>
    public abstract class ViewBase : MonoBehaviour
    {
        /// <summary>
        /// OnChange.
        /// </summary>
        public abstract void OnChange();

        /// <summary>
        /// GetViewName.
        /// </summary>
        public abstract Views.ViewName GetViewName();

        /// <summary>
        /// OnBack.
        /// </summary>
        public virtual void OnBack()
        {
            // Saves before MatchParam.Clear nulls the instance, then clears the views and requests
            // a reset to the Initial scene.
            MatchParam.Instance.Save();

            Views.Clear();
            MatchParam.Clear();
            Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "Initial", null, false);
        }

        /// <summary>
        /// GetHeaderText.
        /// </summary>
        public virtual string GetHeaderText()
        {
            return "MatchViewer";
        }
    }
}
