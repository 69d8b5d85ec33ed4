/*
 * Starts match playback. Start hides the menus, adds a MatchComponent with a fresh MatchConfig and
 * runs Main, which polls every frame until a MatchStageManComponent exists and is initialized,
 * then queues stages and starts them. When the match finishes, OnExitMatch moves ahead to the
 * MatchAfterResult scene, and OnDestroy reactivates any objects recorded in m_disabledObjs.
 */
using System.Collections;
using System.Collections.Generic;
using match;
using match.stage;
using UnityEngine;
using Ws;

class MatchPlayController : MonoBehaviour {
       /// <summary>
       /// Objects to switch back on when this component is destroyed; null when there are none.
       /// </summary>
       private List<GameObject> m_disabledObjs = null;

        void OnDestroy()
        {
            if (m_disabledObjs == null)
                return;

            foreach (var o in m_disabledObjs)
            {
                if (o != null)
                    o.SetActive(true);
            }
            m_disabledObjs = null;
        }
        void Start()
        {
            MenuManager.Instance.SetHeaderActive(false);
            MenuManager.Instance.SetFooterActive(false);

            var comp = gameObject.AddComponent<MatchComponent>();

            comp.MatchConfig = ScriptableObject.CreateInstance<MatchConfig>();

            StartCoroutine(Main());
        }

        public void OnExitMatch()
        {
            Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "MatchAfterResult");
        }

        private IEnumerator Main()
       {
            for (;;)
            {
                var man = GameObject.FindObjectOfType<MatchStageManComponent>();
                // yield return 0 waits one frame before looking again.
                if (man == null) { yield return 0; continue; }
                if (!man.Initialized) { yield return 0; continue; }

                // Subscribes only once, because the loop breaks right after.
                man.Man.OnFinished += () => OnExitMatch();
                // Each SetNextStage call carries a callback that queues the next id, giving the
                // order MatchPlayback, MatchPlayback, MatchQuit.
                man.SetNextStage(new StageID() { ID = "MatchPlayback" },
                    () => man.SetNextStage(new StageID() { ID = "MatchPlayback" },
                        () => man.SetNextStage(new StageID() { ID = "MatchQuit" })));
                man.ChangeStage();
                break;
            }
            
        }
}
