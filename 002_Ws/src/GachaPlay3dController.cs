/*
 * Drives the 3D gacha play scene. Start marks the transition leader as loading, sets up the task
 * and mount managers, and loads the 3D prefab from an asset bundle through a waitable task. It
 * then instantiates the prefab under this object and waits for its GachaComponent to report ready
 * before clearing the loading flag. OnDestroy disposes the tasks and shuts both managers down, so
 * they live only as long as this scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(TransitionLeader))]
public class GachaPlay3dController : MonoBehaviour, Ws.ISceneInfo.BackKey
{
	[SerializeField]
	private GameObject _root = null;

	private TransitionLeader _leader;



	/// <summary>
	/// The back key is turned off for this scene.
	/// </summary>
	bool Ws.ISceneInfo.BackKey.Enable()
	{
		return false;
	}

	void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	private bool m_init = false;
	private List<waitable_task.Task> m_tasks;

	void OnDestroy()
	{

		m_tasks.ForEach(t => t.Dispose());

		mount_man.MountMan.Quit();
		waitable_task.TaskManComponent.Quit();
	}

	IEnumerator Start ()
	{
		_leader.IsLoading = true;

		GachaCommon.LocalPlayData localData = GachaCommon.GetLocalPlayData();

		waitable_task.TaskManComponent.Init();
		mount_man.MountMan.Init();

		m_init = true;

		m_tasks = new List<waitable_task.Task>();

		var effectTask = createInitEffectPrefabTask();
		m_tasks.Add(effectTask);

		foreach (var task in m_tasks)
		{
			// Each task is polled once per frame until it completes.
			while (!task.IsCompleted)
			{
				yield return null;
			}
		}

		GameObject prefab = effectTask.Result;
		if (prefab == null)
		{
			throw new System.Exception();
		}

		GameObject root = Instantiate<GameObject>(prefab);
		root.transform.SetParent(this.transform, false);

		gacha.GachaComponent change = root.GetComponent<gacha.GachaComponent>();

		// Loading stays on until the instantiated prefab reports ready.
		yield return new WaitUntil(() => change.IsReady);

		_leader.IsLoading = false;
	}

	

	waitable_task.Task<GameObject> createInitEffectPrefabTask()
	{
		return waitable_task.Task<GameObject>.Run(initEffectPrefabTask);
	}

	IEnumerator<object> initEffectPrefabTask()
	{
		// The using block disposes the asset handle once the prefab has been handed back.
		using (var asset = (mount_man.MountMan.MountAndLoadAssetAsync("ws/menu/gacha/3d/co", "Assets/BundleData/Menu/Gacha/3D/Gacha3D.prefab", mount_man.Priority.Normal)))
		{
			yield return waitable_task.Task.Wait(asset);

			GameObject prefab = asset.Result as GameObject;
			// Throws when the loaded asset is not a GameObject.
			if (prefab == null)
			{
				throw new System.Exception();
			}
			yield return waitable_task.Task<GameObject>.Return(prefab);
		}
	}

	void OnAppearSceneStart ()
	{
		// The header and footer are hidden as soon as the scene starts to appear.
		Ws.MenuManager.Instance.SetHeaderActive(false);
		Ws.MenuManager.Instance.SetFooterActive(false);
	}

	void OnAppearSceneEnd ()
	{
	}

	void OnDisappearSceneStart ()
	{
	}

	void OnDisappearSceneEnd ()
	{
	}

	void Update ()
	{
	}

	void OnGUI ()
	{
	}
} // class GachaPlay3dController
