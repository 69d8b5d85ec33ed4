/*
 * Unity component that owns a MatchStageMan: Start creates it from the inspector configs under the
 * match root, and Update feeds it MatchTime.deltaTime each frame. When the manager finishes, the
 * component destroys itself and OnDestroy disposes the manager. The other members forward to the
 * manager or to its static API.
 */
using Debug = UnityEngine.Debug;
using match.panel;
using System;
using UnityEngine;
using waitable_task;

namespace match.stage
{
	internal class MatchStageManComponent : MonoBehaviour
	{
		MatchStageMan m_man;
		bool m_started;
		public MatchStageInitConfig InitStageConfig;
		public MatchConfig MatchConfig;

		public MatchStageMan Man
		{
			get
			{
				return m_man;
			}
		}

		public float Speed
		{
			get
			{
				return MatchStageMan.Speed;
			}

			set
			{
				MatchStageMan.Speed = value;
			}
		}

		/// <summary>
		/// The resource and task-manager components are shut down only if Start ran, matching its
		/// Init calls.
		/// </summary>
		void OnDestroy()
		{
			Util.Dispose(ref m_man);
			if (m_started)
			{
				MatchResourceMan.Quit();
				TaskManComponent.Quit();
			}
		}

		void Start()
		{
			TaskManComponent.Init();
			MatchResourceMan.Init();

			m_started = true;
			transform.SetParent(MatchCommon.Common.RootTransform, false);

			m_man = MatchStageMan.Create(gameObject, MatchConfig, InitStageConfig);
			// OnFinished can fire on several halted frames; Destroy takes effect later, and
			// OnDestroy then disposes the manager.
			m_man.OnFinished += () =>
			{
				// 削除要求
				Destroy(this);
			};
		}

		void Update()
		{
			var deltaTime = MatchTime.deltaTime;
			m_man.UpdateDelta(deltaTime);
		}

		void OnApplicationPause(bool pause)
		{
			MatchStageMan.OnApplicationPause(pause);
		}

		public void SetNextStage(StageID stageId, Action prevStageChanged = null, Action postStageFinished = null)
		{
			m_man.SetNextStage(stageId, prevStageChanged, postStageFinished);
		}

		public void SetRetireStage(StageID stageId, Action prevStageChanged = null, Action postStageFinished = null)
		{
			m_man.SetRetireStage(stageId, prevStageChanged, postStageFinished);
		}

		public void SetAbortStage(StageID stageId, Action prevStageChanged = null, Action postStageFinished = null)
		{
			m_man.SetAbortStage(stageId, prevStageChanged, postStageFinished);
		}

		// ちょっと無理やり。。。
		public void ChangeStage()
		{
			// Empties the stage stack, so the next updateDelta starts any pending next-stage
			// request. Has no effect while the init stage is the only stage.
			m_man.FinishAllStages();
		}

		public void SetPlaybackSpeed(float speed)
		{
			Speed = speed;
		}

		public void Pause()
		{
			m_man.Pause();
		}

		public void Resume()
		{
			m_man.Resume();
		}

		public void Retire()
		{
			MatchStageMan.Retire();
		}

		public bool Initialized
		{
			get
			{
				if(m_man == null)
				{
					return false;
				}
				return m_man.Initialized;
			}
		}

		public bool OnBack()
		{
			if (m_man == null)
			{
				return false;
			}

			return m_man.OnBack();
		}

		/////////////////////////////////////////////////////////////////////////////////////////

		// ログ出力

		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		private static void ERROR(string format, params object[] args)
		{
		}
	}
}
