/*
 * Scene controller for the pre-match screen. Start checks that a tournament match can be entered
 * and prepares MatchDataManager and its start info. It then loads and instantiates the pre-match
 * prefab and waits for its Init, while the TransitionLeader shows the loading state. The appear
 * handler shows the menu header and footer, and the disappear handler disposes the screen object.
 */
using UnityEngine;
using Ws;
using AssetBundles;
using System.Collections;
using static CSDEF;
using System.Collections.Generic;



[RequireComponent ( typeof( TransitionLeader ) )]
public class TMMatchBeforeController : MonoBehaviour, ISceneInfo.BackKey
{
	[SerializeField]	private	GameObject			_root;
	private				TransitionLeader			_leader;
	private				TMMatchBeforeBaseObj		_TMMatchBefore;

	bool	ISceneInfo.BackKey.Enable()
	{
		// The back key is always enabled on this screen.
		return true;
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

		//遠征戦じゃなかったら戻る
		if( MatchDataManager.GetMatchType() != MATCH.TYPE.TOURNAMENT )
		{
			// Either failed check requests a reset to TMTop.
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Reset, "TMTop", null,false );
		}
		//入室できなかったら戻る
		if( TMDataManager.CanMatch() == false )
		{
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Reset, "TMTop", null,false );
		}

		//初期化
		MatchDataManager.Init();

		//マッチ用情報の抜き出し
		MatchDataManager.startInfo.SetInfoForMatchBefore();

		////////////////////////////////////

		AssetBundleLoadAssetOperation	asyncObj = AsBundleManager.LoadAssetAsync( TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_MATCH_BEFORE, typeof( GameObject ) );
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
				// Setting alpha to 0 on the prefab makes the new instance start invisible, so it
				// is not seen while Init fills it. Alpha is set back to 1 afterwards.
				prefab.GetComponent<CanvasGroup>().alpha	= 0.0f;
				
				//生成
				GameObject	go	= GameObject.Instantiate( prefab, this._root.transform, false );

				//-------

				this._TMMatchBefore = go.GetComponent<TMMatchBeforeBaseObj>();
				if( this._TMMatchBefore != null )
				{
					yield return StartCoroutine( this._TMMatchBefore.Init() );
				}

				go.GetComponent<CanvasGroup>().alpha	= 1.0f;
			}

			AsBundleManager.UnloadAssetBundle( TMDataManager.BUNDLE_PATH_TM_BASE );
		}

		////////////////////////////////////

		////フレーム待機を解除
		this._leader.IsLoading = false;
	}

	/// <summary>
	/// Shows the header and footer, which OnClickButtonFormation hides before leaving for the
	/// formation scene.
	/// </summary>
	private void OnAppearSceneStart()
	{
		//SE再生しない

		//メニューのヘッダ、フッター表示切替
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive(true);
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive(true);
	}

	private void OnAppearSceneEnd()
	{
	}

	private void OnDisappearSceneStart()
	{
		_TMMatchBefore.Dispose();
	}

	private void OnDisappearSceneEnd()
	{
	}
}
