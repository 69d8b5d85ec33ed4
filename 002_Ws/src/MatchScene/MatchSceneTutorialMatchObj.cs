/*
 * Shows one match-start tutorial window: when the step is MATCH and the START scene has played, it
 * waits half a second, opens the window, closes it on a click and advances the step to EP. The
 * handlers subscribed in SetUp keep _Step and _SceneNow current for these waits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MatchScene
{
    public class MatchSceneTutorialMatchObj : MatchSceneObj
    {
        [SerializeField] Text _TextWindow;

        [SerializeField] TweenManager _TweenManagerWindow;

        SCENE _SceneNow;
        STEP_TUTORIAL _Step;


        public IEnumerator SetUp()
        {
            _CanvasGroup.alpha = 0f;

            EventManager.GetInstance().OnScenePlayed += OnScenePlayed;
            EventManager.GetInstance().OnTutorialStepChenged += OnTutorialStepChenged;

            yield return null;
        }


        void OnDestroy()
        {
            OnDestory();
        }


        void OnDestory()
        {
            EventManager.GetInstance().OnScenePlayed -= OnScenePlayed;
            EventManager.GetInstance().OnTutorialStepChenged -= OnTutorialStepChenged;
        }


        public IEnumerator PlayTutorial()
        {
            yield return new WaitUntil(() => _Step == STEP_TUTORIAL.MATCH);

            // Both waits poll fields set only by event handlers, so a START scene that played
            // before the step became MATCH still passes, as long as no later scene replaced
            // _SceneNow.
            yield return new WaitUntil(() => _SceneNow == SCENE.START);
            yield return new WaitForSeconds(0.5f);
            _TextWindow.text = Ws.TextResources.GetText("TXT_TU__00004");
            _TweenManagerWindow.Run(true);
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);

            _CanvasGroup.alpha = 1f;
            yield return new WaitWhile(() => _TweenManagerWindow.bMoving == true);
            yield return new WaitUntil(() => Input.GetMouseButtonDown(0) == true);

            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_CLOSE);
            _CanvasGroup.alpha = 0f;

            // The step advances before this object is deactivated, so the EP tutorial, which waits
            // for this step, starts as the window hides.
            EventManager.GetInstance().InvokeTutorialStepChenged(STEP_TUTORIAL.EP);

            this.gameObject.SetActive(false);
        }


        void OnScenePlayed(SCENE scene)
        {
            _SceneNow = scene;

            // 試合が既に始まっており始動チュートリアル未実施ならEPチュートリアルに進める
            if (_SceneNow == SCENE.PLAYBACK_1ST)
            {
                EventManager.GetInstance().InvokeTutorialStepChenged(STEP_TUTORIAL.EP);
                this.gameObject.SetActive(false);
            }
        }


        void OnTutorialStepChenged(STEP_TUTORIAL step)
        {
            _Step = step;
        }
    }
}
