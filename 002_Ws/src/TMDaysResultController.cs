/*
 * Scene controller for the tournament days result. On Start it marks the transition as loading,
 * plays the main menu BGM and resets TMApiManager. It then loads the days result prefab from the
 * asset bundle, keeps it invisible while its Init runs, and shows it before unloading the bundle
 * and clearing the loading flag. Later transition callbacks hide the header and footer, start the
 * result animation once the scene has appeared, and call Dispose on the result when the scene
 * starts to leave.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.TextureLoader;
using Ws.WorkData;

/// <summary>
/// RequireComponent ensures that the GetComponent call in Awake finds a TransitionLeader.
/// </summary>
[RequireComponent (typeof (TransitionLeader))]
public class TMDaysResultController : MonoBehaviour , ISceneInfo.BackKey
{
    [SerializeField]
    private GameObject _root;

	private TMDaysResultBaseObj _TMDaysResult = null;
    TransitionLeader _leader;

	/// <summary>
	/// The back key is turned off for this scene.
	/// </summary>
	bool ISceneInfo.BackKey.Enable ()
	{
		return false;
	}

	void Awake ()
	{
		_leader = GetComponent<TransitionLeader> ();
	}

	IEnumerator Start ()
	{
		_leader.IsLoading = true;

		#region BGM再生

		SoundManager.PlayBgm (SoundManager.BGM_TYPE.MainMenu);

		#endregion BGM再生

		// TMApiクリア
		TMApiManager.Reset();

		#region TMDaysResultのオブジェクト表示

		AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(TMDataManager.BUNDLE_PATH_TM_BASE , TMDataManager.ASSET_TM_DAYS_RESULT, typeof( GameObject ) );
		if ( asyncObj != null )
		{
			yield return StartCoroutine( asyncObj );

			GameObject prefab = asyncObj.GetAsset<GameObject>();

			if (prefab != null)
			{
				// The CanvasGroup is added to the loaded prefab itself, so the clone starts at
				// alpha 0 and stays hidden until Init has finished.
				if(prefab.GetComponent<CanvasGroup>()==false)prefab.AddComponent<CanvasGroup>();
				prefab.GetComponent<CanvasGroup>().alpha = 0f;
				var go = Instantiate(prefab , this._root.transform , false);
				this._TMDaysResult = go.GetComponent<TMDaysResultBaseObj> ();
				if ( this._TMDaysResult != null )
				{
					yield return StartCoroutine(_TMDaysResult.Init());
				}

				go.GetComponent<CanvasGroup>().alpha = 1f;
			}

			AsBundleManager.UnloadAssetBundle( TMDataManager.BUNDLE_PATH_TM_BASE );
		}

		#endregion

		// Cleared even when no asset was loaded, so the transition can carry on.
		_leader.IsLoading = false;
	}

	void OnAppearSceneStart ()
	{
		MenuManager.Instance.SetHeaderActive (false);
		MenuManager.Instance.SetFooterActive (false);
	}

	void OnAppearSceneEnd ()
	{
		// The animation starts only after the appear transition has ended.
		StartCoroutine(_TMDaysResult.PlayAimation());
	}

	void OnDisappearSceneStart ()
	{
		_TMDaysResult.Dispose();
	}

	void OnDisappearSceneEnd ()
	{
	}
}
