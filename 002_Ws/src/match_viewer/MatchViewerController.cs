/*
 * Scene entry point of the match viewer. Start creates the MatchParam singleton and the config
 * setupper, initialises every view controller and registers it with its link label, gives the
 * match view a back action that restores the common view, and opens the AI_DUMP view. Update
 * enables the listed buttons only while the parameters are valid. The button handlers switch views
 * or controllers, save the parameters, or start a match by rebuilding the config, swapping the
 * common view for the match view and starting its playback coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace match_viewer
{
    /// <summary>
    /// MatchViewerController.
    /// </summary>
    [RequireComponent(typeof(TransitionLeader))]
    public class MatchViewerController : MonoBehaviour, Ws.ISceneInfo.BackKey
    {
        [SerializeField]
        private match.MatchConfig mMatchConfig;

        [SerializeField]
        private List<ViewControllerBase> mControllerList;

        [SerializeField]
        private List<Text> mLinkLabels;

        [SerializeField]
        private GameObject mCommonView;

        [SerializeField]
        private MatchView mMatchView;

        [SerializeField]
        private Text mHeaderLabel;

        [SerializeField]
        private List<Button> mValidButtons;

        private ConfigSetupper mSetupper;

        private MatchParam mMatchParam;

        bool Ws.ISceneInfo.BackKey.Enable()
        {
            // Returns false for the scene's back-key query.
            return false;
        }

        private IEnumerator Start()
        {
            MatchParam.Init();
            mMatchParam = MatchParam.Instance;

            mSetupper = new ConfigSetupper();

            mSetupper.Create(CSDEF.CONST.MATCH_MEMBER_MAX);

            // ビュー初期化
            foreach (var i in mControllerList)
            {
                i.Init(mHeaderLabel);
            }

            // ビュー登録
            for (int i = 0; i < mControllerList.Count; i++)
            {
                // Controllers and link labels are paired by index, so mLinkLabels needs at least
                // as many entries as mControllerList.
                Views.Register(mControllerList[i], mLinkLabels[i]);
            }

            // 試合View初期化
            mMatchView.Init(() =>
            {
                // Runs when playback ends after a back request: hides the match view, shows the
                // common view again and reloads the current view.
                mMatchView.gameObject.SetActive(false);
                mCommonView.SetActive(true);
                Views.ReloadView();
            }
            );

            Views.ChangeView(Views.ViewName.AI_DUMP);

            yield return null;
        }

        private void Update()
        {
            var instance = MatchParam.Instance;
            // After MatchParam.Clear the instance is null, and the buttons keep their last state.
            if (instance == null) { return; }

            var isValidButtons = instance.IsValid;

            for (int i = 0; i < mValidButtons.Count; i++)
            {
                mValidButtons[i].enabled = isValidButtons;
            }
        }

        /// <summary>
        /// OnClickStartGame.
        /// </summary>
        public void OnClickStartGame()
        {
            // Create runs again before each match, with the same member count as in Start.
            mSetupper.Create(CSDEF.CONST.MATCH_MEMBER_MAX);

            Views.ChangeView(Views.ViewName.MATCH);
            mCommonView.SetActive(false);
            mMatchView.gameObject.SetActive(true);

            mMatchView.StartGame();
        }

        /// <summary>
        /// OnClickBack.
        /// </summary>
        public void OnClickBack()
        {
            foreach (var c in mControllerList)
            {
                // Only controllers whose current view matches the top of the view history receive
                // OnBack.
                if (c.CurrentView.GetViewName() == Views.PeekHistory())
                {
                    c.CurrentView.OnBack();
                }
            }
        }

        /// <summary>
        /// OnClickBackYes.
        /// </summary>
        public void OnClickBackYes()
        {
        }

        /// <summary>
        /// OnClickBackNo.
        /// </summary>
        public void OnClickBackNo()
        {
        }

        /// <summary>
        /// OnClickSave.
        /// </summary>
        public void OnClickSave()
        {
            mMatchParam.Save();
        }

        /// <summary>
        /// OnClickAI.
        /// </summary>
        public void OnClickAI()
        {
            Views.ChangeController(Views.ControllerName.AI);
        }

        /// <summary>
        /// OnClickFormation.
        /// </summary>
        public void OnClickFormation()
        {
            Views.ChangeView(Views.ViewName.FORMATION_VIEW);
        }
    }
}
