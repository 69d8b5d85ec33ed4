/*
 * Sets up the tournament top scene. Start keeps the transition leader in its loading state while
 * it restores the last selected card, sets the background and BGM, and gets a TBnxTopBaseObj: it
 * reuses one already under _root or loads one from an asset bundle. It then calls Setup on it. The
 * appear-start callback turns UI interaction off and the appear-end callback turns it back on
 * after the first explanation and the plate animation. The back key is passed to the base object
 * unless it is busy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using Ws;
using USnd;

/// <summary>
/// トーナメントトップ
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class TBnxTopController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	private const uint FIRST_EXPLAIN_ID = 3;
	private const string BASE_PATH = "ws/menu/match/tb/menu_match_tb_eleven_match";

	#region 変数

	[SerializeField]
	private GameObject _root;

	private TransitionLeader _leader;

	private TBnxTopBaseObj _base;

	#endregion	// 変数


	#region 関数

	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	private void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	private IEnumerator Start()
	{
		// Stays true through the asset bundle wait below and is cleared only after _base.Setup has
		// run.
		_leader.IsLoading = true;

		// 前回選択していたカードの取得
		var userCardId = TBElevenMatch.COMMON.LoadCurrenUserCardId();
		CardListCommon.SelectUserCardId = userCardId;
		// 背景変更
		BgManager bgManager = SingletonMonoBehaviour<BgManager>.Instance;
		bgManager.SetBg(BgManager.BUNDLE_BG_ID.Basic, true, true);

		// BGM
		SoundManager.PlayBgm(SoundManager.BGM_TYPE.ElevenMatch);

		// On a return from the game scene the base object already sits under _root, so searching
		// first keeps a second copy from being created.
		TBnxTopBaseObj testBase = _root.transform.GetComponentInChildren<TBnxTopBaseObj>();

		// ゲームシーンからの再遷移の場合、既にベースが生成済みなので除外する
		if( testBase != null )
		{
			_base = testBase;
		}
		else
		{
			// 本体生成
			AssetBundleLoadAssetOperation asyncBase =
							AsBundleManager.LoadAssetAsync( BASE_PATH , typeof( TBnxTopBaseObj ).ToString(),  typeof( GameObject ) );
			yield return asyncBase;
			
			var prefab = asyncBase.GetAsset<GameObject>();
			var goBase = GameObject.Instantiate( prefab , _root.transform , false );
			_base = goBase.GetComponentInChildren<TBnxTopBaseObj>();
			
			// The bundle is unloaded only after the prefab has been instantiated under _root.
			AsBundleManager.UnloadAssetBundle( BASE_PATH );
		}


		_base.Setup();
		
		_leader.IsLoading = false;
	}

	// シーン演出開始
	private void OnAppearSceneStart()
	{
		// MENUの時はこっちがキックされないので、見えていて欲しいUIもここで
		MenuManager menuMng = SingletonMonoBehaviour<MenuManager>.Instance;
		menuMng.SetHeaderActive( true );
		menuMng.SetFooterActive( true );
		// Interaction stays off until firstExplainProc finishes, so nothing can be pressed during
		// the appear animation.
		menuMng.SetInteractable( false );	// 初期化
	}

	// シーン演出終了
	private void OnAppearSceneEnd()
	{
		StartCoroutine(
			firstExplainProc()
		);
	}

	// 初回説明
	private IEnumerator firstExplainProc()
	{
		// Waits for the explanation to close before starting the plate animation and turning
		// interaction back on.
		yield return FirstExplainManager.ShowExplain( FIRST_EXPLAIN_ID );

		// 待機ポジションまで移動して演出
		_base.PagePlateAppearStart();

		// インタラクトの許可が遅れると Footer のボタンが効かなくなる対策
		MenuManager menuMng = SingletonMonoBehaviour<MenuManager>.Instance;
		menuMng.SetInteractable( true );
	}

	// シーン退場演出開始
	private void OnDisappearSceneStart()
	{

	}

	// シーン退場演出終了
	private void OnDisappearSceneEnd()
	{

	}

	void IBackKeyMessage.OnBackKeyRecieved()
	{
		// Any back key press while the base object is busy is rejected with the NG sound instead
		// of being queued.
		if( _base.IsBusy )
		{
			// 何かしらの処理中の場合はNGを鳴らして処理を破棄
			AudioManager.Play( SoundManager.SE_NG );
			return;
		}
		
		_base.OnBackButtonClicked();
	}

	#endregion	// 関数


}
