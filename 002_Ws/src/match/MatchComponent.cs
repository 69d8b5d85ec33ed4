using System;
#if MATCH_ENABLE_DEBUG
#endif
using System.Collections.Generic;
using UnityEngine;


namespace match
{
    class MatchComponent : MonoBehaviour
    {
        public MatchConfig MatchConfig;

        private GameObject m_root;

        private bool m_started;

        struct Prefetch
        {
            public model3d.BallModelConfig Ball;
            public model3d.StadiumModelConfig Stadium;
            public model3d.PlayerModelConfig[] HomePlayers;
            public model3d.PlayerModelConfig[] AwayPlayers;


            public void Clear()
            {
                Ball = null;
                Stadium = null;
                HomePlayers = null;
                AwayPlayers = null;
            }

            public void Invoke()
            {
                if (Ball != null)
                {
                    MatchResourceMan.CreateSetupBallTask(Ball);
                    Ball = null;
                }
                if (Stadium != null)
                {
                    MatchResourceMan.CreateSetupStadiumTask(Stadium);
                    Stadium = null;
                }
                if (HomePlayers != null)
                {
                    MatchResourceMan.CreateSetupHomePlayersTask(HomePlayers);
                    HomePlayers = null;
                }
                if (AwayPlayers != null)
                {
                    MatchResourceMan.CreateSetupAwayPlayersTask(AwayPlayers);
                    AwayPlayers = null;
                }
            }
        }

        private Prefetch m_prefetch;


        void OnDestroy()
        {
            if (m_started)
            {
                MatchResourceMan.Quit();
                waitable_task.TaskManComponent.Quit();
            }
            UnityEngine.Object.Destroy(m_root);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        System.Collections.IEnumerator Start()
        {
            // シーン中の多重起動防止.
            while (UnityEngine.Object.FindObjectsOfType<MatchComponent>().Length >= 2)
            {
                stage.MatchStageMan.Halt();
                yield return null;
            }
            while (UnityEngine.Object.FindObjectOfType<stage.MatchStageManComponent>() != null)
            {
                stage.MatchStageMan.Halt();
                yield return null;
            }
            //Wait till MatchCommon terminates
            while(MatchCommon.IsUsed())
                yield return null;
            match.ai.AI.DebugSetDumpDir(Application.persistentDataPath);
            //ResidentResourceマネージャのサイズをセットアップ
            resident_man.ResidentResourceMan.SetMaxSize("unixml/xml", 5);
            resident_man.ResidentResourceMan.SetMaxSize("player/bodyset", 5);
            resident_man.ResidentResourceMan.SetMaxSize("player/bodyset_lod", 4);
            resident_man.ResidentResourceMan.SetMaxSize("uniform/image", 4);
            resident_man.ResidentResourceMan.SetMaxSize("uniform/font", 4);
            resident_man.ResidentResourceMan.SetMaxSize("uniform/referee_image", 1);
            resident_man.ResidentResourceMan.SetMaxSize("uniform/skin", 4);
            resident_man.ResidentResourceMan.SetMaxSize("uniform/texture", 37);
            resident_man.ResidentResourceMan.SetMaxSize("resource/anim", 1);


            // 非同期タスク管理の資源を取得.
            waitable_task.TaskManComponent.Init();
            MatchResourceMan.Init();

            m_started = true;

            m_root = new GameObject("match");
            UnityEngine.Object.DontDestroyOnLoad(m_root);
            m_root.layer = gameObject.layer;
            var stageRoot = new GameObject("root");
            stageRoot.layer = gameObject.layer;
            stageRoot.transform.SetParent(m_root.transform, false);
            MatchCommon.Common.RootTransform = stageRoot.transform;

            // シーン不要の非同期資源を使い始め.
            MatchResourceMan.CreateSetupPlaybackManagerTask();
            MatchResourceMan.CreateSetupDBTask();
            MatchResourceMan.CreateSetupAnimTask();
            MatchResourceMan.CreateSetupRefereeTask();
            MatchResourceMan.CreateSetupSoundTask();

            // 試合設定を待つ.
            while (MatchConfig == null)
            {
                m_prefetch.Invoke();
                yield return null;
            }
            m_prefetch.Clear();

            var config = this.MatchConfig;
            var man = m_root.AddComponent<stage.MatchStageManComponent>();
            man.MatchConfig = config;
            
            yield return null;

            // Stage終了でデストロイ.
            man.Man.OnFinished += () =>
            {
                UnityEngine.Object.Destroy(this);
            };
        }

        public void PrefetchBallModel(model3d.BallModelConfig ballModelConfig)
        {
            m_prefetch.Ball = ballModelConfig;
        }

        public void PrefetchStadiumModel(model3d.StadiumModelConfig stadiumModelConfig)
        {
            m_prefetch.Stadium = stadiumModelConfig;
        }

        public void PrefetchHomeTeamPlayerModels(model3d.PlayerModelConfig[] playerModelsConfig)
        {
            m_prefetch.HomePlayers = playerModelsConfig;
        }

        public void PrefetchAwayTeamPlayerModels(model3d.PlayerModelConfig[] playerModelsConfig)
        {
            m_prefetch.AwayPlayers = playerModelsConfig;
        }

    }
}
