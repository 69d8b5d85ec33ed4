/*
 * Waits until every LWF player under this object has loaded, then marks the object ready and at
 * once requests the next scene: scenePlay2dAfter, or GachaResult when that is empty.
 */
using System.Collections;
using UnityEngine;

namespace gacha
{
	/// <summary>
	/// 3D ガチャ演出のプレハブの根: 下にある LWF の演出をすべて読み込んだら準備完了。
	/// 演出が終わったら次の画面へ (LocalPlayData.scenePlay2dAfter、指定が無ければ結果画面 "GachaResult")
	/// </summary>
	public class GachaComponent : MonoBehaviour
	{
		/// <summary>バンドル名を指定していない LWF の演出が入るバンドル</summary>
		public static readonly string DefaultBundleName = "ws/menu/gacha/3d/lwf";

		public bool IsReady { get; private set; }

		IEnumerator Start()
		{
			foreach (waitable_task.Task task in GachaUtil.LoadAllLwfPlayer(gameObject))
			{
				// Each task is polled once per frame, one after another.
				while (!task.IsCompleted)
				{
					yield return null;
				}
			}
			IsReady = true;

			var local = GachaCommon.GetLocalPlayData();
			string next = string.IsNullOrEmpty(local.scenePlay2dAfter) ? "GachaResult" : local.scenePlay2dAfter;
			Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Follow, next);
		}
	}
}
