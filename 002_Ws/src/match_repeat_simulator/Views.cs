/*
 * Keeps a static registry of views and a history of view names capped at ten entries. ChangeView
 * shows the view with the given name, hides every other registered view and records the name.
 * BackView steps back through that history, and ReloadView re-activates the current view without
 * recording anything. Init and Clear empty both lists and drop the change callback, which
 * ChangeView otherwise calls after each switch.
 */
using System;
using System.Collections.Generic;
namespace match_repeat_simulator
{
    public class Views
    {
        private static readonly int HISTORY_MAX = 10;
        private static Action onChange;
        public enum ViewName
        {
            INVALID = -1,
            SETTING,
            MATCH,
            RESULT,
        }
        private static List<IView> mViewList = new List<IView>();
        private static List<ViewName> mHistory = new List<ViewName>();

        public static void Init(Action onChangeCallback=null)
        {
            Clear();
            onChange = onChangeCallback;
        }
        public static void Register(IView view)
        {
            // Registering the same instance twice has no effect.
            if (!mViewList.Contains(view))
            {
                mViewList.Add(view);
            }
        }
        public static void Clear()
        {
            mViewList.Clear();
            mHistory.Clear();
            onChange = null;
        }

        public static void ChangeView(ViewName viewName)
        {
            // If no registered view has the name, every view is hidden and nothing is pushed. If
            // two views share the name, it is pushed twice.
            foreach (IView view in mViewList)
            {
                bool isOpen = false;
                if (view.GetViewName() == viewName)
                {
                    isOpen = true;
                    // Every switch adds to history, including BackView's, so going back pops the
                    // current and target entries and then pushes the target again.
                    PushHistory(viewName);
                }
                view.OnChange(isOpen);
            }
            if (onChange != null)
                onChange();
        }

        /// <summary>
        /// Take the history SETTING, MATCH, RESULT: the previous entry is MATCH. Both pops leave
        /// SETTING, and ChangeView pushes MATCH, giving SETTING, MATCH. With fewer than two entries
        /// nothing happens.
        /// </summary>
        public static void BackView()
        {
            if (BeforePeekHistory() == ViewName.INVALID)
                return;
            PopHistory();
            ViewName viewName = PeekHistory();
            PopHistory();

            ChangeView(viewName);
        }

        public static void ReloadView()
        {
            // The top of history is read without changing it. The matching view is re-activated,
            // which restarts its ViewBase state cycle.
            ViewName viewName = PeekHistory();
            foreach (IView view in mViewList)
            {
                if (view.GetViewName() == viewName)
                {
                    view.OnChange(true);
                }
            }
        }

        public static void PushHistory(ViewName viewName)
        {
            mHistory.Add(viewName);
            // When an eleventh entry arrives the oldest one is dropped, so repeated BackView calls
            // can step back at most nine times.
            if (mHistory.Count > HISTORY_MAX)
            {
                mHistory.RemoveAt(0);
            }
        }

        public static void PopHistory()
        {
            // Popping an empty history does nothing.
            if (PeekHistory() == ViewName.INVALID)
                return;
            mHistory.RemoveAt(mHistory.Count - 1);
        }

        public static ViewName PeekHistory()
        {
            if (mHistory.Count == 0)
                return ViewName.INVALID;
            return mHistory[mHistory.Count - 1];
        }

        public static ViewName BeforePeekHistory()
        {
            if (mHistory.Count <= 1)
                return ViewName.INVALID;
            return mHistory[mHistory.Count - 2];
        }
    }
}
