/*
 * Groups several views under one controller and shows one of them at a time. Init makes the first
 * listed view current and stores the header label. OnChange(viewName) hides every view and lets
 * the subclass react. It then activates, notifies and titles the first view whose name matches.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match_viewer
{
    /// <summary>
    /// ViewControllerBase.
    /// </summary>
    public abstract class ViewControllerBase : MonoBehaviour
    {
        [SerializeField]
        private List<ViewBase> mViewList;

        protected Text mHeaderLabel;

        /// <summary>
        /// CurrentView.
        /// </summary>
        public ViewBase CurrentView { get { return mCurrentView; } }

        private ViewBase mCurrentView;

        /// <summary>
        /// Init.
        /// </summary>
        public void Init(Text header)
        {
            mHeaderLabel = header;
            // Init must run before OnChange, which writes to mHeaderLabel.
            mCurrentView = mViewList[0];
        }

        /// <summary>
        /// OnChange.
        /// </summary>
        /// <param name="viewName">View name.</param>
        public void OnChange(Views.ViewName viewName)
        {
            foreach (var v in mViewList)
            {
                v.gameObject.SetActive(false);
            }

            OnChange();

            // First throws InvalidOperationException if no view has this name; ContainsView can
            // check beforehand.
            mCurrentView = mViewList.First(view => view.GetViewName() == viewName);
            mCurrentView.gameObject.SetActive(true);
            mCurrentView.OnChange();
            mHeaderLabel.text = mCurrentView.GetHeaderText();
        }

        /// <summary>
        /// OnChange.
        /// </summary>
        protected abstract void OnChange();

        /// <summary>
        /// ContainsView.
        /// </summary>
        public bool ContainsView(Views.ViewName viewName)
        {
            return mViewList.Any(view => view.GetViewName() == viewName);
        }

        /// <summary>
        /// ControllerName.
        /// </summary>
        public abstract Views.ControllerName GetControllerName();
    }
}
