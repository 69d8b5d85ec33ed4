/*
 * Owns the shared match resources for a run without rendering: empty DB tables, the playback
 * manager with its AI message queue and parser, and named GameObjects for the stadium, ball and
 * players. Each setup is a Task started at most once per name through runOnce and kept until Quit
 * disposes it, so callers may request the same setup many times. Stadium, ball and player setups
 * first wait on the playback task, and player setup also waits for AnimationDB from the anim task.
 * Init runs lazily on first use, and Quit returns everything to the uninitialised state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match
{
	using defines;
	using playback;
	using playback.aiparser;
	using waitable_task;

	/// <summary>
	/// 試合の資源: DB、アニメ、再生管理、スタジアム・ボール・選手のオブジェクト.
	/// 用意は一度だけ (同じ種類のタスクは最初のものを返す). 描画が無いので、オブジェクトは名前と位置だけを持つ
	/// </summary>
	internal static class MatchResourceMan
	{
		private const int AIQueueCapacity = 4096;
		/// <summary>
		/// The replay frame count is the queue's keep time multiplied by the AI frame rate, then
		/// truncated: a keep time of 10 seconds at 30 FPS would give 300 frames.
		/// </summary>
		private const int ReplayFrameCapacity = (int)(AIMessageQueue.KeepTime * ai.AI.FPS);
		private const int ReplayEventCapacity = 256;

		/// <summary>
		/// Null means not initialised; Init and Quit both test it.
		/// </summary>
		private static Dictionary<string, Task> g_tasks;
		/// <summary>
		/// Every object created here is tracked and handed to Util.Dispose on Quit.
		/// </summary>
		private static List<GameObject> g_matchObjects;
		/// <summary>
		/// Holds objects hidden by HideMatchObjects until RestoreDisabledMatchObjects shows them
		/// again.
		/// </summary>
		private static List<GameObject> g_disabledObjects;

		public static AIParser AIParser { get; private set; }
		public static ai.MatchAIAnimationDB AIAnimationDB { get; private set; }

		public static void Init()
		{
			if (g_tasks != null)
			{
				return;
			}
			g_tasks = new Dictionary<string, Task>();
			g_matchObjects = new List<GameObject>();
			g_disabledObjects = new List<GameObject>();
			// MatchCommon.Init runs only when MatchCommon.IsUsed reports false.
			if (!MatchCommon.IsUsed())
			{
				MatchCommon.Init();
			}
		}

		public static void Quit()
		{
			if (g_tasks == null)
			{
				return;
			}
			// Tasks are disposed before the lists and properties are cleared, and MatchCommon.Quit
			// runs last.
			foreach (Task task in g_tasks.Values)
			{
				task.Dispose();
			}
			g_tasks = null;
			Util.Dispose(ref g_matchObjects);
			g_disabledObjects = null;
			AIParser = null;
			AIAnimationDB = null;
			MatchCommon.Quit();
		}

		/// <summary>
		/// The caller creates the enumerator even when a task for that name already exists. It is
		/// then discarded without running, since an iterator body only starts on its first
		/// MoveNext.
		/// </summary>
		private static Task runOnce(string name, IEnumerator<object> func)
		{
			Init();
			Task task;
			if (!g_tasks.TryGetValue(name, out task))
			{
				task = Task.RunStatic(func);
				g_tasks.Add(name, task);
			}
			return task;
		}

		private static GameObject createObject(string name)
		{
			var obj = new GameObject(name);
			Transform root = MatchCommon.Common.RootTransform;
			// Without a root, the object stays at the scene's top level but is still tracked for
			// Quit.
			if (root != null)
			{
				obj.transform.SetParent(root, false);
			}
			g_matchObjects.Add(obj);
			return obj;
		}

		/// <summary>試合のルート (シーンをまたいで残る) を作る</summary>
		public static void CreateMatchObjects()
		{
			Init();
			// The root is created only once. It survives scene loads and is tracked so Quit can
			// dispose it.
			if (MatchCommon.Common.RootTransform == null)
			{
				var root = new GameObject("match");
				Object.DontDestroyOnLoad(root);
				g_matchObjects.Add(root);
				MatchCommon.Common.RootTransform = root.transform;
			}
		}

		/// <summary>試合のオブジェクトを表示する (ステージが始まる時)</summary>
		public static void SetupMatchObjects()
		{
			Transform root = MatchCommon.Common.RootTransform;
			if (root != null)
			{
				root.gameObject.SetActive(true);
			}
		}

		/// <summary>試合のオブジェクトを隠す (ステージが無い間). 隠したものは RestoreDisabledMatchObjects で戻す</summary>
		public static void HideMatchObjects()
		{
			Transform root = MatchCommon.Common.RootTransform;
			// The activeSelf check keeps the root from being listed twice when it is hidden
			// repeatedly.
			if (root != null && root.gameObject.activeSelf)
			{
				root.gameObject.SetActive(false);
				g_disabledObjects.Add(root.gameObject);
			}
		}

		public static void RestoreDisabledMatchObjects()
		{
			// Null before Init or after Quit.
			if (g_disabledObjects == null)
			{
				return;
			}
			foreach (GameObject obj in g_disabledObjects)
			{
				if (obj != null)
				{
					obj.SetActive(true);
				}
			}
			g_disabledObjects.Clear();
		}

		public static Task CreateSetupDBTask()
		{
			return runOnce("db", setupDB());
		}

		private static IEnumerator<object> setupDB()
		{
			// 表は空で始める: ステージは名前の既定の設定から作り、エフェクト・カメラ・演出は描画が無いので持たない
			MatchCommon common = MatchCommon.Common;
			common.StageDB = ScriptableObject.CreateInstance<stage.MatchStageDB>();
			common.PanelDB = ScriptableObject.CreateInstance<panel.MatchPanelDB>();
			common.EffectDB = ScriptableObject.CreateInstance<effect.MatchEffectDB>();
			common.CameraDB = ScriptableObject.CreateInstance<camera.MatchCameraDB>();
			common.CutSceneDB = ScriptableObject.CreateInstance<cutscene.CutSceneDB>();
			common.SkillEffectDB = ScriptableObject.CreateInstance<skill.MatchSkillEffectDB>();
			yield break;
		}

		public static Task CreateSetupAnimTask()
		{
			return runOnce("anim", setupAnim());
		}

		private static IEnumerator<object> setupAnim()
		{
			// AI のアニメの表 (アニメの資源から作るもの) は無い: AI は動作の既定の時間のまま (AIAnimationDB は null)
			MatchCommon.Common.AnimationDB = ScriptableObject.CreateInstance<PlayerAnimationDB>();
			yield break;
		}

		/// <summary>再生管理とエンジン出力のキュー・解析器を作る</summary>
		public static Task CreateSetupPlaybackManagerTask()
		{
			return runOnce("playback", setupPlaybackManager());
		}

		private static IEnumerator<object> setupPlaybackManager()
		{
			// The same queue feeds both the playback manager and the parser.
			var queue = new AIMessageQueue(AIQueueCapacity);
			MatchPlaybackManager man = MatchPlaybackManager.Create(queue);
			// InitAsync is polled once per frame; the parser, camera and replay buffer are set up
			// only after it completes.
			Task init = man.InitAsync();
			while (!init.IsCompleted)
			{
				yield return null;
			}
			AIParser = new AIParser(queue);
			// 試合のカメラ (カメラの設定の表は空) と、リプレイの記録 (キューが保つ時間の分のフレーム)
			GameObject cameraObj = createObject("3D Camera");
			man.CreateCamera(ScriptableObject.CreateInstance<camera.MatchCameraManConfig>(), cameraObj.AddComponent<Camera>());
			man.SetReplayDataSize(ReplayFrameCapacity, ReplayEventCapacity);
			// PlaybackManager is published last. The other setups wait on this task, not on the
			// property.
			MatchCommon.Common.PlaybackManager = man;
		}

		public static Task CreateSetupStadiumTask(model3d.StadiumModelConfig config = null)
		{
			return runOnce("stadium", setupStadium());
		}

		private static IEnumerator<object> setupStadium()
		{
			// runOnce returns the one shared playback task, so the stadium, ball and player setups
			// never build a second manager.
			Task playback = CreateSetupPlaybackManagerTask();
			while (!playback.IsCompleted)
			{
				yield return null;
			}
			MatchCommon.Common.PlaybackManager.CreateStadium(createObject(Stage.StadiumName));
		}

		public static Task CreateSetupBallTask(model3d.BallModelConfig config = null)
		{
			return runOnce("ball", setupBall());
		}

		private static IEnumerator<object> setupBall()
		{
			Task playback = CreateSetupPlaybackManagerTask();
			while (!playback.IsCompleted)
			{
				yield return null;
			}
			MatchCommon.Common.PlaybackManager.CreateBall(createObject(Stage.BallName));
		}

		public static Task CreateSetupHomePlayersTask(model3d.PlayerModelConfig[] configs = null)
		{
			return runOnce("home", setupPlayers(Side.Home));
		}

		public static Task CreateSetupAwayPlayersTask(model3d.PlayerModelConfig[] configs = null)
		{
			return runOnce("away", setupPlayers(Side.Away));
		}

		/// <summary>選手 (控えを含む) を作る. キーパーはチームの並びの先頭</summary>
		private static IEnumerator<object> setupPlayers(Side side)
		{
			Task playback = CreateSetupPlaybackManagerTask();
			while (!playback.IsCompleted)
			{
				yield return null;
			}
			// AnimationDB is set by the anim setup; until CreateSetupAnimTask has run, this waits
			// each frame.
			while (MatchCommon.Common.AnimationDB == null)
			{
				yield return null;
			}
			// Creates one object per member slot from 0 to MEMBER_MAX - 1; only slot 0 passes true
			// as the last argument.
			for (int no = 0; no < S2MatchDef.MEMBER_MAX; no++)
			{
				var playerId = new PlayerID(side, no);
				MatchCommon.Common.PlaybackManager.CreatePlayer(playerId, createObject(Util.PlayerName(playerId)), MatchCommon.Common.AnimationDB, no == 0);
			}
		}

		/// <summary>審判: 描画が無いので用意するものは無い</summary>
		public static Task CreateSetupRefereeTask()
		{
			// Finishes on its first step, and is registered under a name so repeated calls share
			// the same task.
			return runOnce("referee", nothing());
		}

		/// <summary>音: 試合の音は MatchSoundMan が鳴らし、ここで読むものは無い</summary>
		public static Task CreateSetupSoundTask()
		{
			return runOnce("sound", nothing());
		}

		/// <summary>カードの絵 (交代で入る選手の顔): 描画が無いので読むものは無い</summary>
		public static Task LoadCardTextureAsync(PlayerID playerId)
		{
			// Not routed through runOnce: each call starts a new task that ends at once and is not
			// kept in g_tasks.
			return Task.RunStatic(nothing());
		}

		private static IEnumerator<object> nothing()
		{
			yield break;
		}
	}
}
