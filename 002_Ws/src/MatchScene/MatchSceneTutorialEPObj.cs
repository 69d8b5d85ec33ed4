/*
 * Runs the excitement-point tutorial: once the tutorial step is EP and enough excitement-point
 * events have arrived, one of them for our side, it pauses the match, circles that player on
 * screen and shows one player window and two gauge windows, each closed by a click. The event
 * handlers subscribed in SetUp feed the state that PlayTutorial polls: _Step, _EpCnt, _IsChecked
 * and _PlayerId. SetUp must run before the step turns EP, or the wait on _Step never passes. At
 * the end it resumes the match and advances the step to SKILL.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using match.stage;
using static match.MatchCommon;
using match;
using static CSDEF.MATCH;

namespace MatchScene
{
    public class MatchSceneTutorialEPObj : MatchSceneObj
    {
        /// <summary>
        /// Count of excitement-point events from both sides that must be reached before an our-side
        /// event triggers the tutorial; 0 or 1 lets the first our-side event trigger it.
        /// </summary>
        [SerializeField] uint _DispEpCount;
        [SerializeField] float _WaitTime;

        [SerializeField] TweenManager _TweenManagerPlayer;
        [SerializeField] TweenManager _TweenManagerGauge;

        [SerializeField] CanvasGroup _CanvasGroupWindowPlayer;
        [SerializeField] CanvasGroup _CanvasGroupMaskPlayer;
        [SerializeField] CanvasGroup _CanvasGroupArrowGauge;
        [SerializeField] CanvasGroup _CanvasGroupWindowGauge;
        [SerializeField] CanvasGroup _CanvasGroupMaskGauge;

        [SerializeField] GameObject _ObjMaskCircle;

        [SerializeField] Text _TextGauge;
        [SerializeField] Text _TextPlayer;

        /// <summary>
        /// Found on first use and cached; the search repeats on each get while none exists, and the
        /// setter discards assignments.
        /// </summary>
        MatchStageManComponent _MatchStageManComponent
        {
            get
            {
                if (_matchStageManComponent == null)
                {
                    _matchStageManComponent = FindObjectOfType<MatchStageManComponent>();
                }

                return _matchStageManComponent;
            }

            set
            {
            }
        }

        MatchStageManComponent _matchStageManComponent;
        bool _IsChecked;
        uint _EpCnt;

        PlayerID _PlayerId = new PlayerID();

        STEP_TUTORIAL _Step;

        public IEnumerator SetUp()
        {
            _CanvasGroup.alpha = 0f;
            _CanvasGroupWindowPlayer.alpha = 0f;
            _CanvasGroupMaskPlayer.alpha = 0f;
            _CanvasGroupArrowGauge.alpha = 0f;
            _CanvasGroupWindowGauge.alpha = 0f;
            _CanvasGroupMaskGauge.alpha = 0f;
            _CanvasGroupMaskPlayer.transform.gameObject.SetActive(false);
            _CanvasGroupMaskGauge.transform.gameObject.SetActive(false);

            // The materials array holds this renderer's own material instances, so swapping the
            // shader affects only this mask; if the shader is not found, the current one stays.
            Material mat = _ObjMaskCircle.GetComponent<MeshRenderer>().materials[0];
            if (mat != null)
            {
                Shader shader = Shader.Find("Custom/MatchInGame2DTutorialIntroEp");
                if (shader != null)
                {
                    mat.shader = shader;
                }
            }
            _ObjMaskCircle.SetActive(false);

            // Subscriptions are removed in OnDestory, called from OnDestroy.
            MatchEventMan.GetInstance().OnExcitementPointGet += OnExcitementPointGet;
            EventManager.GetInstance().OnTutorialStepChenged += OnTutorialStepChenged;

            yield return null;
        }


        void OnDestroy()
        {
            OnDestory();
        }


        void OnDestory()
        {
            MatchEventMan.GetInstance().OnExcitementPointGet -= OnExcitementPointGet;
            EventManager.GetInstance().OnTutorialStepChenged -= OnTutorialStepChenged;
        }


        void OnExcitementPointGet(PlayerID playerId, int point, int includedAdditionalPercent, EP_KIND kind)
        {
            // Every event counts, whichever side scored, even before the EP step, which is why
            // PlayTutorial resets the counter. Example with _DispEpCount 3: events 1 and 2 never
            // trigger; if event 3 is the opponent's, the next our-side event (count 4) triggers.
            _EpCnt++;

            if (_EpCnt >= _DispEpCount && playerId.Side == Common.Data.OurTeamSide)
            {
                // Later qualifying events overwrite the player until PlayTutorial reads it after
                // _WaitTime.
                _PlayerId = playerId;
                _IsChecked = true;
            }
        }


        public IEnumerator PlayTutorial()
        {
            yield return new WaitUntil(() => _Step == STEP_TUTORIAL.EP);

            _EpCnt = 0u;
            _IsChecked = false;
            yield return new WaitWhile(() => !_IsChecked);

            MatchSceneDialogFormationObj dialog = FindObjectOfType<MatchSceneDialogFormationObj>();
            if (dialog != null) dialog.CloseImmidiate();

            yield return new WaitForSeconds(_WaitTime);
            // The match stays paused through all three windows until Resume below.
            _MatchStageManComponent.Pause();

            _TextPlayer.text = Ws.TextResources.GetText("TXT_TU__00005");
            _TweenManagerPlayer.Run(true);
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);

            _CanvasGroup.alpha = 1f;
            _CanvasGroupWindowPlayer.alpha = 1f;

            Vector2 posPlayer = GetScreenPalyerPos(_PlayerId);
            // Added rather than assigned, so the player's canvas point plus 50 on y offsets the
            // circle from its placed position.
            _ObjMaskCircle.transform.localPosition += new Vector3(posPlayer.x, posPlayer.y + 50f);
            _ObjMaskCircle.SetActive(true);

            _CanvasGroupMaskPlayer.transform.gameObject.SetActive(true);
            _CanvasGroupMaskPlayer.alpha = 1f;
            // Waiting for the opening tween first keeps a click during the animation from closing
            // the window early; GetMouseButtonDown is true only on the frame of the press.
            yield return new WaitWhile(() => _TweenManagerPlayer.bMoving == true);
            yield return new WaitUntil(() => Input.GetMouseButtonDown(0) == true);

            _CanvasGroupWindowPlayer.alpha = 0f;
            _CanvasGroupMaskPlayer.alpha = 0f;
            _ObjMaskCircle.SetActive(false);
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_CLOSE);
            yield return new WaitForSeconds(0.1f);

            _TextGauge.text = Ws.TextResources.GetText("TXT_TU__00047");
            _TweenManagerGauge.Run(true);
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);

            _CanvasGroupWindowGauge.alpha = 1f;
            _CanvasGroupArrowGauge.alpha = 1f;
            _CanvasGroupMaskGauge.transform.gameObject.SetActive(true);
            _CanvasGroupMaskGauge.alpha = 1f;
            yield return new WaitWhile(() => _TweenManagerGauge.bMoving == true);
            yield return new WaitUntil(() => Input.GetMouseButtonDown(0) == true);
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_CLOSE);

            _CanvasGroupWindowGauge.alpha = 0f;
            _CanvasGroupArrowGauge.alpha = 0f;
            _CanvasGroupMaskGauge.alpha = 0f;

            // Reuses the gauge window and its tween for a second page of text, this time without
            // the arrow and mask.
            _TextGauge.text = Ws.TextResources.GetText("TXT_TU__00006");
            _TweenManagerGauge.Run(true);
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);

            _CanvasGroupWindowGauge.alpha = 1f;
            yield return new WaitWhile(() => _TweenManagerGauge.bMoving == true);
            yield return new WaitUntil(() => Input.GetMouseButtonDown(0) == true);
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_CLOSE);

            _CanvasGroup.alpha = 0f;
            _MatchStageManComponent.Resume();
            // A coroutine belongs to the component that started it, so deactivating this object
            // does not stop the step change below when PlayTutorial is started from another
            // component.
            this.gameObject.SetActive(false);

            EventManager.GetInstance().InvokeTutorialStepChenged(STEP_TUTORIAL.SKILL);
        }


        /// <summary>
        /// Projects the player's world position to a screen point with the 3D camera, then to a
        /// local point in the parent canvas's rect as seen by the UI camera; PlayTutorial adds the
        /// result to the mask circle's local position.
        /// </summary>
        Vector2 GetScreenPalyerPos(PlayerID playerId)
        {
            Vector2 pos = new Vector3();

            Camera UICamera = FindObjectOfType<MatchSceneController>().transform.FindChild("Camera").GetComponent<Camera>();
            Camera camera = GameObject.Find("3D Camera").GetComponent<Camera>();
            RectTransform CanvasRect = gameObject.GetComponentInParent<Canvas>().GetComponent<RectTransform>();

            Vector3 viewportPoint = Common.PlaybackManager.GetPlayerPos(playerId);
            Vector2 ViewportPosition = RectTransformUtility.WorldToScreenPoint(camera, viewportPoint);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasRect, ViewportPosition, UICamera, out pos);

            return pos;
        }


        void OnTutorialStepChenged(STEP_TUTORIAL step)
        {
            _Step = step;
        }
    }
}
