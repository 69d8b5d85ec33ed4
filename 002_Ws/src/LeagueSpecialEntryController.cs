/*
 * Builds the league special entry screen while TransitionLeader.IsLoading is true. Start first
 * loads the main background sprite, stores it in LeagueDataManager and passes it to Ws.BgManager.
 * It then loads the entry prefab and the popup prefab from the same bundle and instantiates them
 * under _root and _rootPopup. The entry object is initialised with the popup object, the popup is
 * initialised next, and only after both is the entry made visible. Awake must cache the
 * TransitionLeader before Start runs; if a load request or prefab is missing the screen stays
 * empty, but IsLoading is still cleared.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(TransitionLeader))]
public class LeagueSpecialEntryController : MonoBehaviour, Ws.ISceneInfo.BackKey
{
	/// <summary>
	/// 描画対象の親階層.
	/// </summary>
	[SerializeField] private GameObject _root;
	
	/// <summary>
    /// 描画対象のポップアップ系の親階層.
    /// </summary>
    [SerializeField]private GameObject _rootPopup;

	/// <summary>
	/// 画面遷移リーダー.
	/// </summary>
	private TransitionLeader _leader;
	
	/// <summary>
	/// スクリプト_LeagueSpecialEntryBaseObj.
	/// </summary>
	private LeagueSpecialEntryBaseObj _LeagueSpecialEntryBaseObj = null;

	/// <summary>
	/// スクリプト_LeagueMainPopup.
	/// </summary>
	private LeagueMainPopupObj _LeagueMainPopupObj =null;

    private readonly string LEAGUE_SPECIAL_ENTRY_PREFAB_ASSET = "LeagueSpecialEntryBaseObj";

    /// <summary>
    /// Implements Ws.ISceneInfo.BackKey; this screen reports false here, as MailBoxMainController
    /// does, while MailBoxController reports true.
    /// </summary>
    public bool Enable()
	{
		return false;
	}

	/// <summary>
	/// コンポーネントの初期化.
	/// スクリプトが予期せぬエラーを起こす可能性がある為、Start処理内で行わず、Awake処理内で実行.
	/// </summary>
	private void Awake()
	{
		// RequireComponent guarantees a TransitionLeader on this object, and caching it here means
		// it is set before the Start coroutine first touches it.
		_leader = GetComponent<TransitionLeader>();
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	private IEnumerator Start()
	{
		// 準備中は読み込み中フラグを立てる.
		_leader.IsLoading = true;

		// Main背景をダウンロード.
		var asyncMainBg = Ws.AsBundleManager.LoadAssetAsync(
			LeagueDataManager.LEAGUE_MAIN_BUNDLE,
			LeagueDataManager.LEAGUE_MAIN_LEAGUE_BG,
			typeof(Sprite)
		);
		// A null request skips the background. The bundle is unloaded as soon as the sprite is
		// taken, and the prefabs below are requested from the same bundle after that unload.
		if( asyncMainBg != null )
		{
			yield return StartCoroutine( asyncMainBg );
			LeagueDataManager._spriteMainBg = asyncMainBg.GetAssetSprite();
			SingletonMonoBehaviour<Ws.BgManager>.Instance.SetBg(LeagueDataManager._spriteMainBg, false, false);
			Ws.AsBundleManager.UnloadAssetBundle(LeagueDataManager.LEAGUE_MAIN_BUNDLE );
		}
		
		// PrefabのDL.
		var asyncObj = Ws.AsBundleManager.LoadAssetAsync(
			LeagueDataManager.LEAGUE_MAIN_BUNDLE,
			LEAGUE_SPECIAL_ENTRY_PREFAB_ASSET,
			typeof(GameObject)
		);
		var asyncPopupObj = Ws.AsBundleManager.LoadAssetAsync(
			LeagueDataManager.LEAGUE_MAIN_BUNDLE,
            LeagueDataManager.LEAGUE_MAIN_POPUP_PREFAB_ASSET,
			typeof(GameObject)
		);
		// Both prefab requests are created before either is awaited, and they are then awaited one
		// after the other.
		if( asyncObj != null && asyncPopupObj != null )
		{
			yield return StartCoroutine( asyncObj );
			yield return StartCoroutine( asyncPopupObj );

			var prefab = asyncObj.GetAsset<GameObject>();
			var prefabPopup = asyncPopupObj.GetAsset<GameObject>();

			if( prefab!=null && prefabPopup!=null )
			{
				// 生成.
				var go = GameObject.Instantiate( prefab, _root.transform, false );
				_LeagueSpecialEntryBaseObj = go.GetComponent<LeagueSpecialEntryBaseObj>();
				// The entry object stays transparent until both init coroutines finish, so it is
				// not shown half-built.
				_LeagueSpecialEntryBaseObj.GetComponent<CanvasGroup>().alpha = 0;

				var goPopup = GameObject.Instantiate( prefabPopup, _rootPopup.transform, false );
				_LeagueMainPopupObj = goPopup.GetComponent<LeagueMainPopupObj>();

				if(_LeagueSpecialEntryBaseObj!=null && _LeagueMainPopupObj!=null){
					yield return StartCoroutine( _LeagueSpecialEntryBaseObj.init(_LeagueMainPopupObj));   //	リーグスペシャルエントリー画面初期化
					yield return StartCoroutine( _LeagueMainPopupObj.init() );		//	報酬ポップアップ
					// The reward popup is switched on at zero alpha only while its scroll is
					// resized to 900. It is then switched off and given alpha 1 so it appears
					// normally when opened later.
					_LeagueMainPopupObj._objPopupReward.GetComponent<CanvasGroup>().alpha = 0;
					_LeagueMainPopupObj._objPopupReward.SetActive(true);
					WSCCommon wscCom = new WSCCommon();
                    yield return StartCoroutine(wscCom.changeScrollHeightAndSize(_LeagueMainPopupObj._scrReward, 900));
					_LeagueMainPopupObj._objPopupReward.SetActive(false);
					_LeagueMainPopupObj._objPopupReward.GetComponent<CanvasGroup>().alpha = 1;
				}

				_LeagueSpecialEntryBaseObj.GetComponent<CanvasGroup>().alpha = 1;
			}
			
			// メモリ解放.
			Ws.AsBundleManager.UnloadAssetBundle(LeagueDataManager.LEAGUE_MAIN_BUNDLE );
			Ws.AsBundleManager.UnloadAssetBundle(LeagueDataManager.LEAGUE_MAIN_BUNDLE );
		}
		
		// 準備完了.
		_leader.IsLoading = false;
	}
	
	private void OnAppearSceneStart() { }
	private void OnAppearSceneEnd() { }
	private void OnDisappearSceneStart() { }
	private void OnDisappearSceneEnd() { }
}
