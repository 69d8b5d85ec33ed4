/*
 * Mounts the bundle named by the config's ball number as a task, which ends after the mount's own
 * task completes.
 */
using System.Collections.Generic;
using waitable_task;

namespace model3d
{
	/// <summary>
	/// ボールのモデル: 設定のボールのバンドルを読み込む. 描画が無いので読み込みを済ませるだけ
	/// </summary>
	internal class BallModel : Model3DMonoBehaviour
	{
		public Task CreateAsync(BallModelConfig config)
		{
			return Task.Run(this, createAsync(config));
		}

		private IEnumerator<object> createAsync(BallModelConfig config)
		{
			// 例: ボール 18 → ws/3d/3dba_18
			string path = string.Format("ws/3d/3dba_{0}", config.BallID);
			// The mount handle is disposed once its mount task has been waited on.
			using (var mount = mount_man.MountMan.MountAsync(path, mount_man.Priority.Normal))
			{
				yield return Task.Wait(mount.MountTask);
			}
		}
	}
}
