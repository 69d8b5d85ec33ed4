/*
 * Drives the repeat simulator screen. On Start it registers every view with the shared Views
 * navigator, gives each view the same SharedParam, and opens the settings view. It then keeps the
 * header text in step with the view on top of the history.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match_repeat_simulator
{
    /// <summary>
    /// 繰り返しシミュレーター: 設定・試合・結果の画面を切り替え、共有パラメータを各画面に渡す
    /// </summary>
    [RequireComponent(typeof(TransitionLeader))]
    public class MatchRepeatSimulatorController : MonoBehaviour, Ws.ISceneInfo.BackKey
    {
        [SerializeField] private Text header = null;
        [SerializeField] private List<ViewBase> viewList = new List<ViewBase>();

        private SharedParam shared = new SharedParam();

        /// <summary>
        /// The scene-level back key is always turned off; going back is handled by OnClickBack
        /// instead.
        /// </summary>
        bool Ws.ISceneInfo.BackKey.Enable()
        {
            return false;
        }

        private void Start()
        {
            Views.Init(OnChangeView);
            foreach (var view in viewList)
            {
                // Every view gets a getter that returns this one SharedParam instance, so
                // settings, match and result views share their data.
                view.Init(() => shared);
                Views.Register(view);
            }
            Views.ChangeView(Views.ViewName.SETTING);
        }

        private void OnChangeView()
        {
            foreach (var view in viewList)
            {
                if (view.GetViewName() == Views.PeekHistory())
                {
                    // The loop does not stop at the first match, so if several views share a name,
                    // the last one sets the header.
                    header.text = view.GetHeaderText();
                }
            }
        }

        public void OnClickSetting()
        {
            Views.ChangeView(Views.ViewName.SETTING);
        }

        public void OnClickResult()
        {
            Views.ChangeView(Views.ViewName.RESULT);
        }

        /// <summary>
        /// Back is handed to whichever view is currently on top of the history, and only the first
        /// such view is used.
        /// </summary>
        public void OnClickBack()
        {
            foreach (var view in viewList)
            {
                if (view.GetViewName() == Views.PeekHistory())
                {
                    view.OnBack();
                    return;
                }
            }
        }
    }
}
