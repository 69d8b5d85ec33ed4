/*
 * Drives a match as a stack of stage coroutines and advances only the top stage each frame with a
 * speed-scaled delta time. Construction copies and fills in the match config, loads the saved
 * options, initialises the shared managers and starts an init coroutine; no stage runs until that
 * coroutine completes. A running stage yields values that push a new stage above it or replace it,
 * and when its coroutine ends it is popped; when the stack becomes empty, a queued next-stage
 * request is started. Retire and abort clear the stack and start the stage set by SetRetireStage
 * or SetAbortStage, and after that next-stage requests are refused. Static members reach one
 * instance, which Create registers and Dispose clears.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ws;

namespace match.stage
{
	using Debug = UnityEngine.Debug;
	using defines;
	using panel;
	using playback;
	using render;
	using skill;
	using sound;
	using effect;
	using waitable_task;
	using Util = match.Util;
	using UnityEngine;
	using static S2MatchInterface;

	internal class MatchStageMan : BaseClass
	{
		public delegate void StartedHandler();
		public delegate void FinishedHandler();
		public event FinishedHandler OnStarted;
		public event FinishedHandler OnFinished;

		public bool Initialized { get; private set; }

		/// <summary>
		/// Stage stack; the last entry is the running stage and the only one whose coroutine is
		/// advanced.
		/// </summary>
		private List<StageStack> m_stages;
		/// <summary>
		/// Shared with every StageStack: set before each step with the frame's delta, and read back
		/// afterwards for any time the stage left unused.
		/// </summary>
		private MatchStageDeltaTime m_stageDeltaTime;

		/// <summary>
		/// Coroutine of the stage that ran last frame; a mismatch with the top stage's coroutine
		/// marks a stage change.
		/// </summary>
		private IEnumerator<object> m_prevStageTask;
		/// <summary>
		/// One-shot callback from a stage request, run on the first frame a different stage is on
		/// top.
		/// </summary>
		private Action m_prevStageChangedCallback;

		/// <summary>
		/// Each request is consumed once by checkStageRequest: next when the stack becomes empty,
		/// retire and abort by Retire and Abort.
		/// </summary>
		StageRequest m_nextStageRequest;
		StageRequest m_retireStageRequest;
		StageRequest m_abortStageRequest;

		/// <summary>
		/// Init coroutine that builds the init stage; non-null until it completes or a halt
		/// disposes it.
		/// </summary>
		private Task m_task;
		private GameObject m_root;
		private bool m_halt;
		/// <summary>
		/// Set by retire and abort and never cleared here, so later SetNextStage calls are dropped.
		/// </summary>
		private bool m_rejectNextStageRequest;

		private MatchPanelMan m_panelMan;
		private MatchSkillMan m_skillMan;
		private MatchRenderMan m_renderMan;
		private MatchEffectMan m_effectMan;
		private MatchSoundMan m_soundMan;
		private MatchSyncMan m_syncMan;
		private MatchIndicatorMan m_indicatorMan;

		private MatchStageMan(GameObject root, MatchConfig matchConfig, MatchStageInitConfig initConfig)
		{
			// 画面の消灯処理タイムアウトを停止
			UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

			// 不要なアセットをアンロード(初回ロード時の回避策)
			// https://docs.unity3d.com/jp/540/ScriptReference/Resources.UnloadUnusedAssets.html
			Resources.UnloadUnusedAssets();
			System.GC.Collect();

			// The task and mount managers must be ready before the init coroutine, started at the
			// end of the constructor, loads its asset through them.
			TaskMan.Init();
			mount_man.MountMan.Init();

			m_root = root;

			MatchResourceMan.Init();

			m_stages = new List<StageStack>();
			m_stageDeltaTime = new MatchStageDeltaTime();

			if (matchConfig == null)
			{
				// With no config given, a default instance is made, so the null checks below fill
				// in its missing parts.
				matchConfig = MatchConfig.CreateInstance<MatchConfig>();
			}
			else
			{
				// 参照できなくなる設定の退避
				var playbackConfig = matchConfig.PlaybackConfig;
				var ai = matchConfig.AI;
				var voiceData   = matchConfig.VoiceData;
				var chantData   = matchConfig.ChantData;
				var bgmData     = matchConfig.BGMData;
				var cheerData   = matchConfig.CheerData;

				// Instantiate:コピー
				matchConfig = Object.Instantiate(matchConfig);

				// 復活
				matchConfig.AI               = ai;
				matchConfig.PlaybackConfig   = playbackConfig;
				matchConfig.VoiceData        = voiceData;
				matchConfig.ChantData        = chantData;
				matchConfig.BGMData          = bgmData;
				matchConfig.CheerData        = cheerData;
			}
			
			if (matchConfig.PlaybackConfig == null)
			{
				// パラメータ不足の場合は生成する(エディタ専用)
				matchConfig.PlaybackConfig = MatchPlaybackConfig.CreateInstance<MatchPlaybackConfig>();
			}
			if (matchConfig.MatchData == null)
			{
				// パラメータ不足の場合は生成する(エディタ専用)
				matchConfig.MatchData = new match.data.MatchData();
			}
			if (matchConfig.BGMData == null)
			{
				matchConfig.BGMData = new MatchBGMData();
			}

			// common.Config points at the playback config, so the option writes below are visible
			// through it.
			var common = MatchCommon.Common;

			common.MatchConfig   = matchConfig;
			common.Config = matchConfig.PlaybackConfig;
			common.LocalSaveData = MatchLocalSaveData.Load();

			// 設定のロード
			matchConfig.PlaybackConfig.Set(common.LocalSaveData.EnableBGM, "match/option/EnableBGM");
			matchConfig.PlaybackConfig.Set(common.LocalSaveData.EnableSE, "match/option/EnableSE");
			matchConfig.PlaybackConfig.Set(common.LocalSaveData.EnableStadiumSound, "match/option/EnableStadiumSound");
			matchConfig.PlaybackConfig.Set(common.LocalSaveData.EnableVoice, "match/option/EnableVoice");
			matchConfig.PlaybackConfig.Set(common.LocalSaveData.EnableStamp, "match/option/EnableStamp");
			matchConfig.PlaybackConfig.Set(common.LocalSaveData.EnableDoubleSpeedPlayback, "match/option/EnableDoubleSpeedPlayback");
			// Stamps and double speed are forced off when their panel is disabled, whatever the
			// saved option says; a missing panel key counts as enabled because the default is
			// true.
			if (!matchConfig.PlaybackConfig.GetBool(true, "match/panel/StampSender/enable"))
			{
				matchConfig.PlaybackConfig.Set(false, "match/option/EnableStamp");
			}
			if (!matchConfig.PlaybackConfig.GetBool(true, "match/panel/SpeedCtrl/enable"))
			{
				matchConfig.PlaybackConfig.Set(false, "match/option/EnableDoubleSpeedPlayback");
			}
			// Seeds the shared random generator from the AI match data, so the same seed gives the
			// same random sequence.
			Util.SetRndSeed((int)matchConfig.AI.match.uRandSeed);

			TeamTargetEx.SetOurTeamSide(matchConfig.MatchData.OurTeamSide);
			// Offense direction starts at the first half and is recomputed on each OnHalfChanged
			// event.
			SideEx.SetOffenseDir(MatchHalf.First);
			MatchEventMan.GetInstance().OnHalfChanged += (defines.MatchHalf half) =>
			{
				SideEx.SetOffenseDir(half);
			};

			MatchResourceMan.CreateMatchObjects();

			MatchEventMan.Init();

			
			common.Stats         = match.stats.MatchStats.Create();
			common.Data          = matchConfig.MatchData;
			common.Data.Optimize();
			// Each data set falls back to its shared default table when absent; Optimize runs on
			// whichever object ends up in the config.
			if (matchConfig.VoiceData == null)
			{
				matchConfig.VoiceData = MatchVoiceData.Data;
			}
			matchConfig.VoiceData.Optimize();
			if (matchConfig.ChantData == null)
			{
				matchConfig.ChantData = MatchChantData.Data;
			}
			matchConfig.ChantData.Optimize();
			if (matchConfig.CheerData == null)
			{
				matchConfig.CheerData = MatchCheerData.Data;
			}
			matchConfig.CheerData.Optimize();
			
			// Dispose quits all seven of these managers; UpdateDelta ticks all of them except the
			// sync manager.
			m_panelMan = MatchPanelMan.Init();
			m_effectMan = MatchEffectMan.Init();
			m_skillMan = MatchSkillMan.Init();
			m_soundMan = MatchSoundMan.Init();
			m_syncMan = MatchSyncMan.Init();
			m_indicatorMan = MatchIndicatorMan.Init();
			m_renderMan = MatchRenderMan.Init();

			// Starts the init coroutine; updateDelta polls this task and runs no stage until it is
			// completed.
			m_task = Task.Run(this, initAsync(initConfig));
		}

		/// <summary>
		/// Disposes every stage from the top down, which quits each one and fires its post-finished
		/// callbacks, then leaves the stack empty and hides the match objects. The guard below is
		/// skipped when halted or when this is no longer the registered instance; Dispose clears
		/// g_instance first, so its teardown always gets past the guard.
		/// </summary>
		public void FinishAllStages()
		{
			// While the init stage is the only stage, a retire or abort tears nothing down, so a stage
			// change during start-up cannot drop it.
			if (m_stages.Count == 1 && m_stages[0].Stage is InitStage && !m_halt && g_instance == this)
			{
				return;
			}
			// Goes top down so a stage is quit before the stage it was pushed over.
			for (var i = m_stages.Count - 1; i >= 0; i--)
			{
				var stack = m_stages[i];
				Util.Dispose(ref stack);
			}
			m_stages = new List<StageStack>();

			MatchResourceMan.HideMatchObjects();
		}

		public static void PlaybackStarted()
		{
			var self = getInstance();
		}

		/// <summary>
		/// Static access to the post-finished event of whichever stage is on top at the time of
		/// subscribing; the handler fires once, when that stage is disposed. Needs a registered
		/// instance with at least one stage.
		/// </summary>
		public static event Action OnPostStageFinished
		{
			add
			{
				var self = MatchStageMan.getInstance();
				self.onPostStageFinished += value;
			}
			remove
			{
				var self = MatchStageMan.getInstance();
				self.onPostStageFinished -= value;
			}
		}

		private event Action onPostStageFinished
		{
			add
			{
				// The stack must be non-empty here.
				m_stages[m_stages.Count - 1].OnPostStageFinished += value;
			}
			remove
			{
				m_stages[m_stages.Count - 1].OnPostStageFinished -= value;
			}
		}

		/// <summary>
		/// IsPlaying decides whether updateDelta adds to PlayingTime; with no instance it reads
		/// false and writes are ignored.
		/// </summary>
		public static bool IsPlaying
		{
			get
			{
				var self = getInstance();
				if (self == null)
				{
					return false;
				}
				return self.m_isPlaying;
			}

			set
			{
				var self = getInstance();
				if (self == null)
				{
					return;
				}
				self.m_isPlaying = value;
			}
		}

		/// <summary>
		/// Scaled time accumulated while IsPlaying was true; 0 with no instance.
		/// </summary>
		public static float PlayingTime
		{
			get
			{
				var self = getInstance();
				if (self == null)
				{
					return 0f;
				}
				return self.m_playingTime;
			}
		}

		public static float Speed
		{
			get
			{
				var self = getInstance();
				return self.m_speed;
			}

			set
			{
				var self = getInstance();
				if (self == null)
				{
					return;
				}
				// The playback-speed event is raised only when the value actually changes.
				if (self.m_speed != value)
				{
					self.m_speed = value;
					MatchEventMan.GetInstance().InvokePlaybackSpeedChanged(value);
				}
			}
		}

		private static MatchStageMan getInstance()
		{
			return g_instance;
		}

		/// <summary>
		/// Clears the static instance before teardown, so static accessors stop reaching this
		/// object and FinishAllStages does not keep the init stage.
		/// </summary>
		public override void Dispose()
		{
			g_instance = null;
			FinishAllStages();

			m_panelMan.Quit();
			m_skillMan.Quit();
			m_renderMan.Quit();
			m_effectMan.Quit();
			m_soundMan.Quit();
			m_syncMan.Quit();
			m_indicatorMan.Quit();

			MatchEventMan.Quit();

			mount_man.MountMan.Quit();

			TaskMan.Quit();

			Util.Dispose(ref m_root);

			// 表示していたターゲットを表示に戻す
			MatchResourceMan.RestoreDisabledMatchObjects();

			MatchResourceMan.Quit();
			
			UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

			base.Dispose();
		}

		/// <summary>
		/// The instance becomes reachable through the static members only after its constructor
		/// returns.
		/// </summary>
		public static MatchStageMan Create(GameObject root, MatchConfig matchConfig, MatchStageInitConfig initConfig = null)
		{
			var inst = new MatchStageMan(root, matchConfig, initConfig);
			g_instance = inst;

			return inst;
		}

		public const string TAG_INIT = "stage/init";

		// 初期化ステージを準備するコルーチン
		private IEnumerator<object> initAsync(MatchStageInitConfig initConfig)
		{
			// A supplied config is used as is and nothing is loaded; otherwise the init config
			// asset is loaded.
			if (initConfig != null)
			{
				initInitStage(initConfig);
				yield break;
			}

			var tag = TAG_INIT;

			// マッチで使用する共通リソースのリストを読み込む
			var path = "Assets/BundleData/Match/3D/Stages/Init.asset";

			// 初期化ステージはマッチから戻った時でも有効にしておきたいのでキープしておく
			resident_man.ResidentResourceMan.SetTag(path, tag);

			// The load is awaited by yielding its task; the using blocks dispose the load handle
			// and the config after initInitStage returns, so the init stage must be built inside
			// this scope.
			using (var configAsset = mount_man.MountMan.MountAndLoadAssetAsync("ws/ma/mama", path, mount_man.Priority.Normal, false))
			{

				yield return Task.Wait(configAsset);

				using (var config = configAsset.Result as MatchStageInitConfig)
				{
					// A missing or wrong-typed asset halts the manager; updateDelta then tears
					// down and raises OnFinished.
					if (config == null)
					{
						Halt();
						yield break;
					}

					initInitStage(config);
				}
			}
		}

		/// <summary>
		/// Stores both retire dialog texts for showRetireDialog, pushes the init stage as the first
		/// stack entry, and resets playback speed to the default through the static setter, which
		/// acts on the registered instance.
		/// </summary>
		void initInitStage(MatchStageInitConfig config)
		{
			m_retireDialogInfo = config.RetireDialog;
			m_watchRetireDialogInfo = config.WatchRetireDialog;

			var stage = MatchStage.CreateStage(config);
			pushStage(stage);

			Speed = MatchPlaybackManager.DefaultPlaybackSpeed;
		}

		/// <summary>
		/// The first paused frame freezes animations once, and every paused frame feeds 0 to the
		/// stages and managers. When not paused, the delta is scaled by Speed and floored at 0: for
		/// example, 0.016 at speed 2 becomes 0.032, and a negative speed gives 0.
		/// </summary>
		public void UpdateDelta(float deltaTime)
		{
			if(m_pause)
			{
				if (!m_paused)
				{
					// 一時停止
					pauseAnimations();

					m_paused = true;
				}

				deltaTime = 0;
				MatchTime.Pause();
			}
			else
			{
				MatchTime.Tick();

				deltaTime *= m_speed;

				if(deltaTime < 0)
				{
					deltaTime = 0;
				}
			}
			
			// Stages step first, then the sub-managers get the same scaled delta.
			updateDelta(deltaTime);

			m_skillMan.UpdateDelta(deltaTime);
			m_effectMan.UpdateDelta(deltaTime);
			
			m_panelMan.UpdateDelta(deltaTime);

			m_soundMan.UpdateDelta(deltaTime);
			m_indicatorMan.UpdateDelta(deltaTime);
			
			m_renderMan.UpdateDelta(deltaTime);
		}

		public bool Halted { get { return m_halt; } }
		/// <summary>
		/// Works in phases: halt handling, waiting for the init task, accumulating playing time,
		/// then one step of the top stage's coroutine and applying what it yielded.
		/// </summary>
		private void updateDelta(float deltaTime)
		{
			// 初期化途中
			if (m_halt)
			{
				// 停止した場合は即座に終了する
				if (m_task != null)
				{
					// A halt during init disposes the unfinished task but still raises OnStarted,
					// so listeners see a start before the finish.
					Util.Dispose(ref m_task);
					if (OnStarted != null)
					{
						OnStarted();
					}
				}

				// A halted frame tears down every stage, because the init-stage guard in
				// FinishAllStages does not apply while halted.
				FinishAllStages();
			}
			if (m_task != null)
			{
				// Until the init coroutine completes, no stage runs; OnStarted fires once, on the
				// frame the task is seen complete.
				if (!m_task.IsCompleted)
				{
					return;
				}
				Util.Dispose(ref m_task);
				if (OnStarted != null)
				{
					OnStarted();
				}
			}

			if (m_halt)
			{
				// OnFinished fires on every halted frame for as long as updateDelta keeps being
				// called.
				if (OnFinished != null)
				{
					OnFinished();
				}

				return;
			}
				
			if (m_isPlaying)
			{
				m_playingTime += deltaTime;
			}

			// An empty stack is the only point where a next-stage request is consumed.
			if (m_stages.Count == 0)
			{
				checkNextStageRequest();

				if (m_stages.Count == 0)
				{
					return;
				}
			}

			var stackedStage = m_stages[m_stages.Count - 1];
			var task = stackedStage.Task;

			// A changed coroutine means a push or pop since the last frame: match objects are set
			// up for any non-init stage, and a pending prevStageChanged callback runs once.
			if (m_prevStageTask != task)
			{
				m_prevStageTask = task;
				if (!(stackedStage.Stage is InitStage))
				{
					MatchResourceMan.SetupMatchObjects();
				}
				
				if (m_prevStageChangedCallback != null)
				{
					m_prevStageChangedCallback();
					m_prevStageChangedCallback = null;
				}
			}

			MatchEventMan.GetInstance().InvokeScreeSizeChanged();
			// During MoveNext the stage reads this frame's delta, plus any catch-up time, from the
			// shared MatchStageDeltaTime; any unused time it reports is collected right after.
			setStageDeltaTime(deltaTime);
			bool update = task.MoveNext();

			updateRemainStageDeltaTime();

			// A finished coroutine pops its stage along with anything above it, and finishing the
			// init stage marks the manager Initialized. A stack left empty hides the match
			// objects.
			if (!update)
			{
				if (stackedStage.Stage is InitStage)
				{
					Initialized = true;
				}
				popStage(stackedStage);

				if (m_stages.Count == 0)
				{
					MatchResourceMan.HideMatchObjects();
					return;
				}
				return;
			}

			// Current is read only while the stage is still running; a finished stage's last value
			// is not applied again.
			var cur = task.Current;
			if (cur == null)
			{
				return;
			}

			// A yielded stage config or stage is pushed above the running stage, which stays
			// suspended until the new one finishes and is popped; ReplaceStage pops the running
			// stage first. Any other non-null value is ignored.
			if (cur is MatchStageConfig)
			{
				pushStage(MatchStage.CreateStage(cur as MatchStageConfig));
				return;
			}
			if (cur is IStage)
			{
				pushStage(cur as IStage);
				return;
			}
			if (cur is ReplaceStage)
			{
				popStage(stackedStage);
				pushStage((cur as ReplaceStage).Stage);
				if (m_stages.Count == 0)
				{
					MatchResourceMan.HideMatchObjects();
					return;
				}
				return;
			}
		}
		/// <summary>
		/// Consumes a request once by nulling its field, pushes the requested stage, keeps its
		/// prevStageChanged callback for the next stage change, and attaches its post-finished
		/// callback to the new top stage.
		/// </summary>
		void checkStageRequest(ref StageRequest stageRequest)
		{
			var request = stageRequest;
			if (request == null)
			{
				return;
			}
			stageRequest = null;

			var stageId = request.StageID;
			pushStage(MatchStage.CreateStage(stageId));
			m_prevStageChangedCallback = request.PrevStageChanged;
			onPostStageFinished += request.PostStageFinished;
		}

		void checkNextStageRequest()
		{
			checkStageRequest(ref m_nextStageRequest);
		}

		/// <summary>
		/// Only consulted when the stack becomes empty, and ignored after Retire or Abort. A later
		/// call replaces a request that has not yet been consumed.
		/// </summary>
		public void SetNextStage(StageID stageId, Action prevStageChanged = null, Action postStageFinished = null)
		{
			if (m_rejectNextStageRequest)
			{
				return;
			}
			m_nextStageRequest = new StageRequest(stageId, prevStageChanged, postStageFinished);

		}

		/// <summary>
		/// Stored until Retire runs it; showRetireDialog also needs it set before it offers the
		/// dialog.
		/// </summary>
		public void SetRetireStage(StageID stageId, Action prevStageChanged = null, Action postStageFinished = null)
		{
			m_retireStageRequest = new StageRequest(stageId, prevStageChanged, postStageFinished);
		}
		/// <summary>
		/// Stored until Abort runs it.
		/// </summary>
		public void SetAbortStage(StageID stageId, Action prevStageChanged = null, Action postStageFinished = null)
		{
			m_abortStageRequest = new StageRequest(stageId, prevStageChanged, postStageFinished);
		}
		private static void PushStage(MatchStageConfig config)
		{
			PushStage(MatchStage.CreateStage(config));
		}

		public static void PushStage(IStage stage)
		{
			var man = getInstance();
			man.pushStage(stage);
		}

		public static void PushStage(StageID stageId)
		{
			MatchStageMan.PushStage(MatchStage.CreateStage(stageId));
		}

		public static void Retire()
		{
			var man = getInstance();
			man.retire();
		}

		/// <summary>
		/// Clears every stage, starts the retire stage if one was set, and clears resume data; from
		/// then on SetNextStage is ignored.
		/// </summary>
		private void retire()
		{
			FinishAllStages();
			checkStageRequest(ref m_retireStageRequest);
			MatchResume.Clear();
			
			m_rejectNextStageRequest = true;
		}

		public static void Abort()
		{
			var man = getInstance();
			man.abort();
		}

		/// <summary>
		/// Same sequence as retire, using the abort request.
		/// </summary>
		private void abort()
		{
			FinishAllStages();
			checkStageRequest(ref m_abortStageRequest);
			MatchResume.Clear();

			m_rejectNextStageRequest = true;
		}

		/// <summary>
		/// Null stages are dropped. StageStack's constructor calls Init and Start on the stage, and
		/// updateDelta is what first advances its coroutine.
		/// </summary>
		private void pushStage(IStage stage)
		{
			if (stage == null)
			{
				return;
			}
			m_stages.Add(new StageStack(stage, m_stageDeltaTime));
		}

		/// <summary>
		/// Disposes entries from the top down to and including stackedStage, then removes them. For
		/// example, with stages [A, B, C] and stackedStage B: i=1 disposes C, i=2 disposes B and
		/// breaks, and RemoveRange drops the last 2, leaving [A].
		/// </summary>
		private void popStage(StageStack stackedStage)
		{
			if (m_stages.Count == 0)
			{
				return;
			}
			var i = 1;
			for (; i <= m_stages.Count; i++)
			{
				var stack = m_stages[m_stages.Count - i];
				var needBreak = false;
				if (stack == stackedStage)
				{
					needBreak = true;
				}

				Util.Dispose(ref stack);
				if (needBreak)
				{
					break;
				}
			}
			if (m_stages.Count >= i)
			{
				m_stages.RemoveRange(m_stages.Count - i, i);
			}
		}

		/// <summary>
		/// Only sets a flag; the teardown and OnFinished happen on the next updateDelta. Does
		/// nothing without a registered instance.
		/// </summary>
		public static void Halt()
		{
			var inst = getInstance();
			if (inst != null)
			{
				inst.m_halt = true;
			}
		}

		/// <summary>
		/// Forwards the application's pause state to event listeners; it does not pause the match
		/// itself.
		/// </summary>
		public static void OnApplicationPause(bool pause)
		{
			var man = MatchEventMan.GetInstance();
			if (man == null)
			{
				return;
			}

			man.InvokeApplicationPauseStateChanged(pause);
		}

		/// <summary>
		/// Takes effect on the next UpdateDelta, which freezes animations on its first paused
		/// frame.
		/// </summary>
		public void Pause()
		{
			m_pause = true;
		}

		public void Resume()
		{
			m_pause = false;

			// Animations are restarted only if a paused frame actually froze them since Pause.
			if(m_paused)
			{
				m_paused = false;
				// アニメーションの再生を再開
				resumeAnimations();
			}
		}

		/// <summary>
		/// Freezes every Animator, ParticleSystem and TexAnim3DComponent under the match root at
		/// the time of the call; objects created later are not affected.
		/// </summary>
		private void pauseAnimations()
		{
			var animators = MatchCommon.Common.RootTransform.gameObject.GetComponentsInChildren<Animator>();
			foreach (var animator in animators)
			{
				animator.speed = 0;
			}

			var particles = MatchCommon.Common.RootTransform.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var particle in particles)
			{
				particle.Pause();
			}

			var texanims = MatchCommon.Common.RootTransform.gameObject.GetComponentsInChildren<texanim3d.TexAnim3DComponent>();
			foreach (var texanim in texanims)
			{
				texanim.Pause();
			}
		}

		/// <summary>
		/// Sets Animator speed back to 1, not to any earlier value, and plays the particle systems
		/// found under the root now.
		/// </summary>
		private void resumeAnimations()
		{
			var animators = MatchCommon.Common.RootTransform.gameObject.GetComponentsInChildren<Animator>();
			foreach (var animator in animators)
			{
				animator.speed = 1;
			}

			var particles = MatchCommon.Common.RootTransform.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var particle in particles)
			{
				particle.Play();
			}

			var texanims = MatchCommon.Common.RootTransform.gameObject.GetComponentsInChildren<texanim3d.TexAnim3DComponent>();
			foreach (var texanim in texanims)
			{
				texanim.Resume();
			}
		}

		/// <summary>
		/// Adds part of the stored catch-up time to this frame's delta, at m_remainDeltaTimeDelta
		/// per second of scaled time and never more than is left. For example, with 0.2 s stored
		/// the rate is 0.05, so a 0.016 frame adds 0.0008 and leaves 0.1992; RemainDeltaTime is
		/// then reset so the stage can report into it.
		/// </summary>
		void setStageDeltaTime(float deltaTime)
		{
			var remainDeltaTime = m_remainDeltaTime;
			if (remainDeltaTime > 0f)
			{
				var remainDeltaTimeDelta = m_remainDeltaTimeDelta * deltaTime;

				if (remainDeltaTime >= remainDeltaTimeDelta)
				{
					remainDeltaTime -= remainDeltaTimeDelta;
				}
				else
				{
					remainDeltaTimeDelta = remainDeltaTime;
					remainDeltaTime = 0f;
				}

				m_remainDeltaTime = remainDeltaTime;
				deltaTime += remainDeltaTimeDelta;
			}

			m_stageDeltaTime.DeltaTime = deltaTime;
			m_stageDeltaTime.RemainDeltaTime = 0f;
		}

		void updateRemainStageDeltaTime()
		{
			addRemainStageDeltaTime(m_stageDeltaTime.RemainDeltaTime);
		}

		/// <summary>
		/// Non-positive amounts are ignored. The rate is recomputed from the whole store so that
		/// the total is paid back over RemainRecoveryTime (4) seconds of scaled delta: for example,
		/// adding 0.1 to 0.2 gives 0.3 at 0.075 per second.
		/// </summary>
		void addRemainStageDeltaTime(float time)
		{
			if (time <= 0f)
			{
				return;
			}

			m_remainDeltaTime += time;
			m_remainDeltaTimeDelta = m_remainDeltaTime / RemainRecoveryTime;
		}

		/// <summary>
		/// Lets other code add time to the catch-up store; needs a registered instance.
		/// </summary>
		public static void AddRemainStageDeltaTime(float time)
		{
			var self = getInstance();
			self.addRemainStageDeltaTime(time);
		}

		public static void ShowRetireDialog()
		{
			var self = getInstance();
			self.showRetireDialog();
		}

		/// <summary>
		/// Returns false without showing anything when the chosen message list is null or no retire
		/// request is set; watch mode uses the watch-specific texts. The title and each line are
		/// looked up as text keys, and the lines are joined with line breaks. A dialog result of 1
		/// retires, and any result clears the shown flag.
		/// </summary>
		private bool showRetireDialog()
		{
			var title = m_retireDialogInfo.Title;
			var lines = m_retireDialogInfo.Messages;

			if (MatchPlaybackManager.WatchMode)
			{
				title = m_watchRetireDialogInfo.Title;
				lines = m_watchRetireDialogInfo.Messages;
			}

			if (lines == null)
			{
				return false;
			}

			if (m_retireStageRequest == null)
			{
				return false;
			}

			title = Ws.TextResources.GetText(title);
			var buf = new System.Text.StringBuilder();
			foreach (var line in lines)
			{
				buf.AppendLine(Ws.TextResources.GetText(line));
			}
			var message = buf.ToString();

			m_isRetireDialogShwon = true;
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(message, DialogManager.TemplateType.NoYes, title,
					result =>
					{
						if (result == 1)
						{
							retire();
						}

						m_isRetireDialogShwon = false;
					});

			return true;
		}

		public static bool IsRetireDialogShown
		{
			get
			{
				var self = getInstance();
				if (self == null)
				{
					return false;
				}
				return self.m_isRetireDialogShwon;
			}
		}

		/// <summary>
		/// Back-key handling in order: an open panel may consume it; otherwise the top stage must
		/// allow the back key, the option must allow it, and the retire dialog must actually open.
		/// Returns true only when something handled it.
		/// </summary>
		public bool OnBack()
		{
			if (m_panelMan.InvokeOnBack())
			{
				return true;
			}
			if (m_stages.Count == 0)
			{
				return false;
			}

			var stackedStage = m_stages[m_stages.Count - 1];
			if (!stackedStage.Stage.EnableBackKey)
			{
				return false;
			}
			if (!MatchOption.AllowBackKey)
			{
				return false;
			}
			if (showRetireDialog())
			{
				return true;
			}
			return false;
		}

		[Conditional("MATCH_ENABLE_DEBUG")]
		public static void DebugSetStopTime(int time)
		{
		}

		[Conditional("MATCH_ENABLE_DEBUG")]
		public void updateDeltaDebug(ref float deltaTime)
		{
		}

		[Conditional("MATCH_ENABLE_LOG")]
		private static void TRACE(string format, params object[] args)
		{
		}

		[Conditional("MATCH_ENABLE_LOG")]
		private static void LOG(string format, params object[] args)
		{
		}

		[Conditional("MATCH_ENABLE_LOG")]
		private static void WARNING(string format, params object[] args)
		{
		}

		[Conditional("MATCH_ENABLE_LOG")]
		private static void ERROR(string format, params object[] args)
		{
		}

		/// <summary>
		/// Holds a requested stage ID with its two optional callbacks until checkStageRequest
		/// consumes it.
		/// </summary>
		private class StageRequest : IDisposable
		{
			public StageID StageID;
			public Action PrevStageChanged;
			public Action PostStageFinished;

			public StageRequest(StageID stageId, Action prevStageChanged, Action postStageFinished)
			{
				StageID = stageId;
				PrevStageChanged = prevStageChanged;
				PostStageFinished = postStageFinished;
			}

			public void Dispose()
			{

			}
		}

		/// <summary>
		/// Pairs a stage with the coroutine returned by its Start; building one runs Init and then
		/// Start with the shared delta-time object.
		/// </summary>
		class StageStack : IDisposable
		{
			public IStage Stage;
			public IEnumerator<object> Task;

			public event Action OnPostStageFinished;

			public StageStack(IStage stage, MatchStageDeltaTime time)
			{
				Stage = stage;
				stage.Init();
				Task = stage.Start(time);
			}

			/// <summary>
			/// Quits and disposes the stage and its coroutine, then fires the post-finished
			/// handlers once; the event is cleared before invoking, so a second Dispose does not
			/// fire them again.
			/// </summary>
			public void Dispose()
			{
				if (Stage != null)
				{
					Stage.Quit();
				}
				Util.Dispose(ref Stage);
				Util.Dispose(ref Task);

				var onPostStageFinished = OnPostStageFinished;
				if (onPostStageFinished != null)
				{
					OnPostStageFinished = null;
					onPostStageFinished();
				}
			}
		}

		#region 一時停止
		/// <summary>
		/// m_pause is the requested state; m_paused records that animations were actually frozen,
		/// so Resume only restarts what UpdateDelta stopped.
		/// </summary>
		private bool m_paused = false;
		private bool m_pause = false;

		#endregion
		
		float m_speed;
		float m_playingTime;
		
		bool m_isPlaying;

		/// <summary>
		/// Catch-up time left unused by stages, and the per-second rate at which setStageDeltaTime
		/// feeds it back.
		/// </summary>
		float m_remainDeltaTime;
		float m_remainDeltaTimeDelta;
		const float RemainRecoveryTime = 4f;


		MatchStageInitConfig.DialogInfo m_retireDialogInfo;
		MatchStageInitConfig.DialogInfo m_watchRetireDialogInfo;

		/// <summary>
		/// Registered by Create and cleared by Dispose; the static members act on it.
		/// </summary>
		static MatchStageMan g_instance;


		/// <summary>
		/// True from the moment the retire dialog is shown until its callback runs.
		/// </summary>
		bool m_isRetireDialogShwon;
	}
}
