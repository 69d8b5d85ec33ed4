/*
 * Mounts a player's bundles one after another. PlayerModel.CreateAsync stores the config and runs
 * the mounts as a task, and PlayerModelComponent starts this once its Config is assigned.
 * IsFinished turns true after the last mount.
 */
using System.Collections.Generic;
using UnityEngine;
using waitable_task;

namespace model3d
{
	/// <summary>
	/// 選手のモデル: 設定のユニフォーム・スパイク・顔のバンドルを読み込む. 描画が無いので読み込みを済ませるだけ
	/// </summary>
	internal class PlayerModel : Model3DMonoBehaviour
	{
		private PlayerModelConfig m_config;

		/// <summary>詳細度 (0 が高い)</summary>
		public int LOD { get; set; }
		public bool IsFinished { get; private set; }

		public Task CreateAsync(PlayerModelConfig config, mount_man.Priority priority)
		{
			m_config = config;
			return CreateAsync(priority);
		}

		/// <summary>
		/// Reuses the config stored by the other overload; IsFinished is reset so that a rerun
		/// reads false until it ends.
		/// </summary>
		public Task CreateAsync(mount_man.Priority priority)
		{
			IsFinished = false;
			return Task.Run(this, createAsync(priority));
		}

		private IEnumerator<object> createAsync(mount_man.Priority priority)
		{
			// Without a config nothing is mounted, and IsFinished becomes true at once.
			if (m_config != null)
			{
				// LOD 0 picks the full uniform and spike bundles, and any other value picks the
				// "_l" ones; a null EditHead falls back to the fixed face bundle.
				string[] paths =
				{
					PlayerModelConfig.GetCommonAssetBundlePath(),
					LOD == 0 ? m_config.GetUniformModelAssetBundlePath() : m_config.GetUniformLODModelAssetBundlePath(),
					LOD == 0 ? m_config.GetSpikeAssetBundlePath() : m_config.GetSpikeLODAssetBundlePath(),
					m_config.EditHead != null ? m_config.EditHead.GetFaceAssetBundlePath() : m_config.GetNonEditFaceAssetBundlePath(),
				};
				foreach (string path in paths)
				{
					using (var mount = mount_man.MountMan.MountAsync(path, priority))
					{
						yield return Task.Wait(mount.MountTask);
					}
				}
			}
			IsFinished = true;
		}

		/// <summary>キャプテンの腕章をつける. 描画が無いのでつけるものは無い</summary>
		public void SetCaptainMark()
		{
		}
	}

	/// <summary>設定 (Config) が入ると選手のモデルを作るコンポーネント</summary>
	internal class PlayerModelComponent : MonoBehaviour
	{
		public PlayerModelConfig Config;

		public bool IsFinished { get; private set; }

		System.Collections.IEnumerator Start()
		{
			// Polls once per frame until Config is set, then disposes the task after it completes.
			while (Config == null)
			{
				yield return null;
			}
			PlayerModel model = gameObject.AddComponent<PlayerModel>();
			using (Task task = model.CreateAsync(Config, mount_man.Priority.Normal))
			{
				while (!task.IsCompleted)
				{
					yield return null;
				}
			}
			IsFinished = true;
		}
	}
}
