/*
 * Drives the tutorial main scene. On Start it marks the TransitionLeader as loading, starts the
 * main menu BGM and waits for it to load. It then loads a background sprite, a base prefab and a
 * 3D player model, all from the same asset bundle. The prefab is instantiated under _root, and its
 * TutorialMainBaseObj gets the model, the ground camera and the background through its init
 * coroutine. Back-key presses go to that base object, and entering the scene hides the menu header
 * and footer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Ws;

[RequireComponent(typeof(TransitionLeader))]
public class TutorialMainController :
	MonoBehaviour,
	ISceneInfo.BackKey,
	IBackKeyMessage,
	IEventSystemHandler
{
	[SerializeField]
	private Camera	_3DCamera;		//地面カメラ
	[SerializeField]
	private GameObject 	_root;		//合体させる背景画像の親

	private TransitionLeader _leader;

	public static readonly string TUTORIAL_MAIN_BUNDLE				= "ws/tutorial/tutorial_main";
	private readonly string TUTORIAL_MAIN_PREFAB_ASSET				= "TutorialMainBaseObj";
	public static readonly string TUTORIAL_MAIN_BG_IMG_ASSET		= "Tutorial_bg_KRS_0001_etc";
	private readonly string TUTORIAL_MAIN_3DMODEL_ASSET				= "TutorialPlayer3DModel";
	
	TutorialMainBaseObj _TutorialMainBase;
	
	#region ISceneInfo.BackKey 実装
	/// <summary>
	/// Always true, so this scene never blocks the back key.
	/// </summary>
	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	#endregion
	
	//
	// ゲームサイクル
	//
	void Awake()
	{
		// RequireComponent on the class makes sure this GetComponent finds a TransitionLeader.
		_leader		= GetComponent<TransitionLeader>();
	}

	IEnumerator Start()
	{
		// This flag is cleared only near the end of Start, after the base object's init has
		// finished.
		_leader.IsLoading	= true;

		//BGM
		SoundManager.PlayBgm( SoundManager.BGM_TYPE.MainMenu );
		// Start continues only once SoundManager no longer reports the BGM as loading.
		yield return new WaitWhile( () =>{
			bool loading = true;
			return ( SoundManager.IsPlayBgmLoading() == loading );
		}
		);

		_3DCamera.gameObject.SetActive( false );		//地面のカメラは非表示
		
		//
		// 背景画像
		//
		{
			Sprite	spriteMainBg	= null;
			AssetBundles.AssetBundleLoadAssetOperation asyncMainBg	= AsBundleManager.LoadAssetAsync(TUTORIAL_MAIN_BUNDLE, TUTORIAL_MAIN_BG_IMG_ASSET, typeof(Sprite));
			// A null operation skips the background; spriteMainBg then stays null and is still
			// passed to init.
			if( asyncMainBg != null ) {
				// アセットのロード完了まで待つ
				yield return StartCoroutine(asyncMainBg);

				//背景画像セット
				spriteMainBg	= asyncMainBg.GetAssetSprite();
				SingletonMonoBehaviour<BgManager>.Instance.SetBg( spriteMainBg, true, false );

				AsBundleManager.UnloadAssetBundle(TUTORIAL_MAIN_BUNDLE);
			}
			
			//
			// チュートリアル部分
			//
			{
				//全体のプレハブ
				AssetBundles.AssetBundleLoadAssetOperation asyncObj	= AsBundleManager.LoadAssetAsync(TUTORIAL_MAIN_BUNDLE, TUTORIAL_MAIN_PREFAB_ASSET, typeof(GameObject));
				if (asyncObj != null) {
					// アセットのロード完了まで待つ
					yield return StartCoroutine(asyncObj);
					var prefab = asyncObj.GetAsset<GameObject>();
					if (prefab != null) {
						var go = GameObject.Instantiate(prefab, _root.transform, false);
				
						//挿入したプレハブ内のBaseObjを取得
						_TutorialMainBase		= go.GetComponent<TutorialMainBaseObj>();
				
						if( _TutorialMainBase != null ) {
							//主なPrefabの設置テスト
							AssetBundles.AssetBundleLoadAssetOperation async3dModelObj	= AsBundleManager.LoadAssetAsync(TUTORIAL_MAIN_BUNDLE, TUTORIAL_MAIN_3DMODEL_ASSET, typeof(GameObject));
							// This stays null if the model operation is null or gives no asset,
							// and init still runs with it.
							GameObject	prefab3dModelObj	= null;
							
							if( async3dModelObj != null ) {
								// アセットのロード完了まで待つ
								yield return StartCoroutine(async3dModelObj);
								prefab3dModelObj		= async3dModelObj.GetAsset<GameObject>();
									
								//3DModel用は特定のLayerに変更する
								if( prefab3dModelObj != null ) {
									// The layer is set on the prefab asset itself, so copies made
									// from it start on Sub2.
									prefab3dModelObj.layer		= LayerMask.NameToLayer( "Sub2" );
								}

								AsBundleManager.UnloadAssetBundle(TUTORIAL_MAIN_BUNDLE);
							}

							//初期化
							yield return StartCoroutine( _TutorialMainBase.init( prefab3dModelObj, _3DCamera, spriteMainBg ) );
						}
					}

					//初期化で全てを設置し終わるまで待つ→終了したらアセットバンドル破棄
					AsBundleManager.UnloadAssetBundle(TUTORIAL_MAIN_BUNDLE);
				}
				
				//全て終わった後、ロード解除
				_leader.IsLoading	= false;
			}
		}
	}
	
	#region ヘッダーからの戻る
	
	public void OnBackKeyRecieved()
	{
		// This relies on Start having set _TutorialMainBase.
		_TutorialMainBase.OnClickPrev();
	}
	#endregion

	//
	// 外部から呼ばれる場合
	//
	void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive( false );
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive( false );
	}
	void OnAppearSceneEnd()
	{
	}
	void OnDisappearSceneStart()
	{
	}
	void OnDisappearSceneEnd()
	{
	}
	
	/// <summary>
	/// BaseObjへのアクセス、主にデバッグ用
	/// </summary>
	public TutorialMainBaseObj getTutorialMainObject() {
		// Outside debug builds this always returns null.
		if( Debug.isDebugBuild ) {
			return _TutorialMainBase;
		}
		return null;
	}
	
}
