/*
 * Loads the home screen's popup, 3D model prefab and main object from one asset bundle, in that
 * order, and wires them together. Start keeps the transition leader marked as loading until the
 * main object's init coroutine has finished, so the screen is not shown half built. The fest or
 * normal category and the model prefab are kept in fields so that OnRefleshAll can rerun the same
 * init later. A scene-request handler, registered in Awake and removed in OnDestroy, refreshes the
 * money text when a sub-scene goes back to this one.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;
using Ws;

/// <summary>
/// ホーム画面コントローラ
/// MainHomeBaseObj と MainHomePopupObj を読み込み、3Dモデルとカード演出を渡して初期化する
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class MainHomeController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage, AcademyCommon.IEventNotifyHome
{
	[SerializeField]
	private Camera		_3DCamera;		//3Dモデル用カメラ
	[SerializeField]
	private GameObject	_root;

	private TransitionLeader _leader;

	/// <summary>
	/// All four loads in Start (popup, model, main object and card effect) read this bundle, and
	/// Start unloads it after each load.
	/// </summary>
	public static readonly string MAIN_HOME_MAIN_BUNDLE		= "ws/menu/home/ws_menu_home";
	public static readonly string MY_CARD_EFFECT_LWF		= "Home_eff_card01_lwf";
	private readonly string MY_CARD_EFFECT_INFO				= "Home_eff_card01_info";
	private readonly string MAIN_HOME_PREFAB_ASSET			= "MainHomeBaseObj";
	private readonly string MAIN_HOME_POPUP_ASSET			= "MainHomePopupObj";
	private readonly string MAIN_HOME_3DMODEL_ASSET			= "MainHomePlayer3DModel";

	/// <summary>
	/// タイトルから来た時 true。MainHomeBaseObj.checkPopup がお知らせ表示後に戻す
	/// </summary>
	public static bool _bComeTitle = false;

	private MainHomeBaseObj		_MainHomeBase;
	private MainHomePopupObj	_MainHomePopup;
	private GameObject			_prefab3dModelObj;
	/// <summary>
	/// Set in Start and reused by OnRefleshAll, so a redraw uses the same category as the first
	/// init.
	/// </summary>
	private CSDEF.HOME.PROC_CAT	_homeCat;

	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
		SingletonMonoBehaviour<SceneManager>.Instance.OnSceneRequested += onSceneRequested;
	}

	void OnDestroy()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.OnSceneRequested -= onSceneRequested;
	}

	/// <summary>
	/// サブシーン（アイテム一覧など）を閉じて戻るホームは読み込んだまま残り、init も OnAppearSceneStart も通らない:
	/// おカネは戻る時に init と同じく出し直す
	/// </summary>
	void onSceneRequested( SceneManager.Action action, string mainScenePath, string subScenePath )
	{
		if( action == SceneManager.Action.Back && _MainHomeBase != null )
		{
			_MainHomeBase._txtMoney.text = Ws.WorkData.Work.User.Money.ToString();
		}
	}

	IEnumerator Start()
	{
		_leader.IsLoading = true;

		SoundManager.PlayBgm( SoundManager.BGM_TYPE.MainMenu );

		// フェス期間は3Dモデルを出さない
		CSDEF.HOME.PROC_CAT homeCat = _homeCat = WSCCommon.IsDispFest() ? CSDEF.HOME.PROC_CAT.FEST : CSDEF.HOME.PROC_CAT.NORMAL;
		// The background follows the same category: the fest background during fest periods, the
		// basic one otherwise.
		SingletonMonoBehaviour<BgManager>.Instance.SetBg( homeCat == CSDEF.HOME.PROC_CAT.FEST ? BgManager.BUNDLE_BG_ID.Fest : BgManager.BUNDLE_BG_ID.Basic );

		// ポップアップ
		AssetBundleLoadAssetOperation asyncPopup = AsBundleManager.LoadAssetAsync( MAIN_HOME_MAIN_BUNDLE, MAIN_HOME_POPUP_ASSET, typeof( GameObject ) );
		// A null operation skips the popup; without a popup the main object is still created, but
		// its init is not run.
		if( asyncPopup != null )
		{
			yield return StartCoroutine( asyncPopup );
			GameObject prefab = asyncPopup.GetAsset<GameObject>();
			if( prefab != null )
			{
				_MainHomePopup = GameObject.Instantiate( prefab, _root.transform, false ).GetComponent<MainHomePopupObj>();
			}
			AsBundleManager.UnloadAssetBundle( MAIN_HOME_MAIN_BUNDLE );
		}

		// 3Dモデル
		GameObject prefab3dModelObj = null;
		AssetBundleLoadAssetOperation async3dModel = AsBundleManager.LoadAssetAsync( MAIN_HOME_MAIN_BUNDLE, MAIN_HOME_3DMODEL_ASSET, typeof( GameObject ) );
		if( async3dModel != null )
		{
			yield return StartCoroutine( async3dModel );
			// Only the prefab is kept, not an instance; it stays null when the operation is null,
			// and MainHomeBaseObj.init receives it as it is.
			prefab3dModelObj = _prefab3dModelObj = async3dModel.GetAsset<GameObject>();
			AsBundleManager.UnloadAssetBundle( MAIN_HOME_MAIN_BUNDLE );
		}

		// 本体
		AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync( MAIN_HOME_MAIN_BUNDLE, MAIN_HOME_PREFAB_ASSET, typeof( GameObject ) );
		if( asyncObj != null )
		{
			yield return StartCoroutine( asyncObj );
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if( prefab != null )
			{
				GameObject go = GameObject.Instantiate( prefab, _root.transform, false );
				// ポップアップは本体より手前
				if( _MainHomePopup != null )
				{
					// The popup was instantiated first, so without this step the main object would
					// be drawn over it.
					_MainHomePopup.transform.SetAsLastSibling();
				}
				_MainHomeBase = go.GetComponent<MainHomeBaseObj>();
				if( _MainHomeBase != null && _MainHomePopup != null )
				{
					// カード演出
					WSCCommon cardEffect = new WSCCommon();
					// The card effect is loaded and assigned to the main object before either init
					// runs.
					yield return StartCoroutine( cardEffect.loadAnimeLwf( MAIN_HOME_MAIN_BUNDLE, MY_CARD_EFFECT_LWF, MY_CARD_EFFECT_INFO ) );
					_MainHomeBase.CardEffectAnime = cardEffect;

					// The popup receives the main object before the main object's init runs, and
					// that init receives the popup in turn.
					_MainHomePopup.init( _MainHomeBase );
					yield return StartCoroutine( _MainHomeBase.init( _MainHomePopup, prefab3dModelObj, _3DCamera, homeCat, _leader ) );
				}
			}
			AsBundleManager.UnloadAssetBundle( MAIN_HOME_MAIN_BUNDLE );
		}

		// The flag is also cleared when a load fails, because every branch above falls through to
		// this line.
		_leader.IsLoading = false;
	}

	void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive( true );
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive( true );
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
	/// アカデミーから戻った時: ミッションのバッジを描き直す
	/// </summary>
	void AcademyCommon.IEventNotifyHome.OnRefleshMissionInfo()
	{
		_MainHomeBase.checkBudge();
	}

	/// <summary>
	/// アカデミーで初回説明を見て戻った時: ホームを初めから描き直す(ログインボーナス、ホームデータ)
	/// </summary>
	void AcademyCommon.IEventNotifyHome.OnRefleshAll()
	{
		// The coroutine is started but not awaited, so the loading flag is not raised for this
		// redraw.
		StartCoroutine( _MainHomeBase.init( _MainHomePopup, _prefab3dModelObj, _3DCamera, _homeCat, _leader ) );
	}

	/// <summary>
	/// メニューが開いていれば閉じる
	/// </summary>
	public void OnBackKeyRecieved()
	{
		// activeInHierarchy also checks the parents, so a menu under an inactive parent is not
		// closed.
		if( _MainHomePopup != null && _MainHomePopup._objPopupMainMenu.activeInHierarchy )
		{
			_MainHomePopup.OnClickCloseMenu();
		}
	}
}
