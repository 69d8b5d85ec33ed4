/*
 * Scene controller for the scratch results. Start sets the loading flag and returns to the
 * previous scene when no results exist. Otherwise it loads the background, sets the BGM, hides the
 * header and footer, and instantiates the base prefab hidden. It waits for the base's Init, then
 * shows it. When the appear transition ends, the base's Play starts. When the scene starts to
 * disappear, the DataManager results are cleared. The back key is disabled.
 */
using UnityEngine;
using Ws;
using AssetBundles;
using System.Collections;

namespace Scratch
{
	[RequireComponent(typeof(TransitionLeader))]
	public class ScratchController : MonoBehaviour, ISceneInfo.BackKey
    {
        [SerializeField]
		private GameObject _root;

		private TransitionLeader _leader;
		private ScratchBaseObj _Base;

		bool ISceneInfo.BackKey.Enable()
		{
			return false;
		}

		void Awake()
		{
			_leader = GetComponent<TransitionLeader>();
		}

		IEnumerator Start()
		{
			// IsLoading stays true during setup and is cleared on both exit paths.
			_leader.IsLoading = true;

			//スクラッチ結果情報存在しない場合終了
			if(DataManager.GetInstance().IsExsitResults() == false)
            {
				_leader.IsLoading = false;
				SceneManager.Instance.RequestScene(SceneManager.Action.Back);
				yield break;
            }

			var asyncBg = AsBundleManager.LoadAssetAsync(Define.BUNDLE_PATH_BASE, Define.ASSET_BG, typeof(Sprite));
			yield return asyncBg;
			var bg = asyncBg.GetAsset<Sprite>();
			if( bg != null )
				BgManager.Instance.SetBg( bg );
			// The bundle is unloaded after the background and then loaded again for the base
			// prefab.
			AsBundleManager.UnloadAssetBundle(Define.BUNDLE_PATH_BASE);

			SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);
			MenuManager.Instance.SetHeaderActive(false);
			MenuManager.Instance.SetFooterActive(false);

            //Base読み込み
            var async = AsBundleManager.LoadAssetAsync(Define.BUNDLE_PATH_BASE, Define.ASSET_BASE, typeof(GameObject));
			if( async != null )
			{
				yield return async;

				var prefab = async.GetAsset<GameObject>();
				if( prefab != null )
				{
					//トップアニメ対策としてcanvasGroupを使って強制的に非表示にしておく
					if(prefab.GetComponent<CanvasGroup>() == null)
                    {
						prefab.AddComponent<CanvasGroup>();
                    }
					// Alpha is set on the prefab before cloning, so the clone stays invisible
					// through its Init.
					prefab.GetComponent<CanvasGroup>().alpha = 0f;

					var go = GameObject.Instantiate(prefab, _root.transform, false);

					_Base = go.GetComponent<ScratchBaseObj>();
					if (_Base != null)
					{
						yield return StartCoroutine(_Base.Init());
					}

					go.GetComponent<CanvasGroup>().alpha = 1f;

				}
				AsBundleManager.UnloadAssetBundle(Define.BUNDLE_PATH_BASE);
			}
			_leader.IsLoading = false;
		}

		private void OnAppearSceneStart()
		{
			
		}

		private void OnAppearSceneEnd()
		{
			if (_Base != null)
			{
				// Play starts only once the base exists and the appear transition has finished.
				StartCoroutine(_Base.Play());
			}
		}

		void OnDisappearSceneStart()
		{
			// Clearing here keeps the results from leaking into a later visit.
			DataManager.GetInstance().Clear();
		}

		void OnDisappearSceneEnd()
		{
			
		}
	}
}
