/*
 * Sets up the EP and skill tutorial objects in parallel during Init, then in PlayScene sets the
 * step to EP and starts both tutorials without waiting, leaving their order to the step events.
 * Their SetUp subscriptions must be in place first, or the EP step event is missed.
 */
using System.Collections;
using UnityEngine;

namespace MatchScene
{	
	public class MatchSceneTutorialObj : MatchSceneObj
	{
        [SerializeField] MatchSceneTutorialEPObj _Ep;
        [SerializeField] MatchSceneTutorialSkillObj _Skill;

        public override IEnumerator Init(MatchSceneConfig sceneConfig)
        {
            yield return base.Init(sceneConfig);

            _Tasks.Clear();

            _Tasks.Add(StartCoroutine(_Ep.SetUp()));
            _Tasks.Add(StartCoroutine(_Skill.SetUp()));

            yield return WaitEndTask();
        }


        protected override IEnumerator PlayScene()
        {
            yield return base.PlayScene();

            EventManager.GetInstance().InvokeTutorialStepChenged(STEP_TUTORIAL.EP);

            StartCoroutine(_Ep.PlayTutorial());
            StartCoroutine(_Skill.PlayTutorial());
        }


        protected override void OnBackKeyRecieved()
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
        }
    }
}
