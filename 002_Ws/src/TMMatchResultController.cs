/*
 * Scene controller for the match-result screen. Start loads the result prefab and keeps it
 * invisible while TMMatchResultBaseObj.Init runs. It then reveals the prefab and ends the loading
 * state. The appear handlers hide the menu header and footer and, at the end of the appear
 * transition, start the result animation, which finishes by requesting TMTop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Ws;
using AssetBundles;
using System.Collections.Generic;
using Ws.WorkData;

[RequireComponent ( typeof( TransitionLeader ) )]
public class TMMatchResultController : MonoBehaviour, ISceneInfo.BackKey
{
	private TMMatchResultBaseObj	_TMMatchResult;

	[SerializeField]	private GameObject		_root;
	private				TransitionLeader		_leader;

	bool	ISceneInfo.BackKey.Enable()
	{
		// The back key is disabled here; the screen is left only through the scene request at the
		// end of the animation.
		return false;
	}

	//------

	//---------------------------------------

	void Awake()
	{
		this._leader = this.GetComponent<TransitionLeader>();
	}

	IEnumerator	Start()
	{
		//フレーム待機しつつ読み込み中も表示
		_leader.IsLoading = true;

		SoundManager.PlayBgm( SoundManager.BGM_TYPE.MainMenu );

		//マッチ結果
		{
			AssetBundleLoadAssetOperation	asyncObj = AsBundleManager.LoadAssetAsync( TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_MATCH_RESULT, typeof( GameObject ) );
			if( asyncObj != null )
			{
				yield return StartCoroutine( asyncObj );

				GameObject		prefab	= asyncObj.GetAsset<GameObject>();

				if( prefab != null )
				{
					if( !prefab.GetComponent<CanvasGroup>() )
					{
						prefab.AddComponent<CanvasGroup>();
					}
					// Alpha 0 on the prefab carries over to the instance, which stays hidden until
					// Init is done.
					prefab.GetComponent<CanvasGroup>().alpha	= 0.0f;
			
					//生成
					GameObject	go	= GameObject.Instantiate( prefab, this._root.transform, false );

					//-------

					this._TMMatchResult = go.GetComponent<TMMatchResultBaseObj>();
					if( this._TMMatchResult != null )
					{
						yield return StartCoroutine( this._TMMatchResult.Init() );
					}

					go.GetComponent<CanvasGroup>().alpha	= 1.0f;
				}

				AsBundleManager.UnloadAssetBundle( TMDataManager.BUNDLE_PATH_TM_BASE );
			}
		}

		//フレーム待機を解除
		this._leader.IsLoading = false;
	}

	private void OnAppearSceneStart()
	{
		//SE再生しない

		//メニューのヘッダ、フッター表示切替
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(false);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(false);
	}

	/// <summary>
	/// The animation is started from this handler rather than from Start, so loading and playback
	/// stay separate.
	/// </summary>
	private void OnAppearSceneEnd()
	{
		//アニメーション開始
		StartCoroutine( _TMMatchResult.PlayAnimation() );
	}

	private void OnDisappearSceneStart()
	{
	}

	private void OnDisappearSceneEnd()
	{
	}
}
