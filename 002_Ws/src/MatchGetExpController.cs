/*
 * Shows the user's experience gain after a match, then hands off to the EP lottery or to the
 * mode's result scene. Start loads the gauge and level-up prefabs from one bundle and places them
 * under _root. It feeds the gauge the pre-match experience, the amount gained and the level table.
 * Once the appear transition ends, playProc animates the gauge and, if the level rose, the popup.
 * Only then does it set _isComplete, and the OK button and back key honour that flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using Ws;
using Ws.WorkData;

/// <summary>
/// 試合後の経験値獲得画面コントローラ
/// ユーザー経験値ゲージを伸ばし、レベルが上がればレベルアップ演出を出す。OKでEP抽選、なければモードの結果画面へ進む
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class MatchGetExpController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
	private const string ASSET_GAUGE_USER	= "MatchGetExpGaugeUserObj";
	private const string ASSET_LEVEL_UP		= "MatchGetExpLevelUpPopObj";

	[SerializeField]
	private GameObject					_root;
	private TransitionLeader			_leader;
	private MatchGetExpGaugeUserObj		_userExpGauge;
	private MatchGetExpLevelUpPopObj	_levelUpPopup;
	private bool						_isComplete;	// 演出が終わりOKを受け付ける
	/// <summary>
	/// Set by the first accepted OK so repeated taps cannot request the next scene twice.
	/// </summary>
	private bool						_isEndScene;

	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	IEnumerator Start()
	{
		// Keeps the transition in its loading state until the gauge has finished Init.
		_leader.IsLoading = true;

		SingletonMonoBehaviour<BgManager>.Instance.SetBg( BgManager.BUNDLE_BG_ID.Basic );

		AssetBundleLoadAssetOperation asyncGauge = AsBundleManager.LoadAssetAsync( MatchDataManager.BUNDLE_PATH_NB, ASSET_GAUGE_USER, typeof( GameObject ) );
		yield return StartCoroutine( asyncGauge );
		_userExpGauge = GameObject.Instantiate( asyncGauge.GetAsset<GameObject>(), _root.transform, false ).GetComponent<MatchGetExpGaugeUserObj>();

		AssetBundleLoadAssetOperation asyncLevelUp = AsBundleManager.LoadAssetAsync( MatchDataManager.BUNDLE_PATH_NB, ASSET_LEVEL_UP, typeof( GameObject ) );
		yield return StartCoroutine( asyncLevelUp );
		_levelUpPopup = GameObject.Instantiate( asyncLevelUp.GetAsset<GameObject>(), _root.transform, false ).GetComponent<MatchGetExpLevelUpPopObj>();
		// Both prefabs come from the same bundle, so it is unloaded only after both have been
		// instantiated.
		AsBundleManager.UnloadAssetBundle( MatchDataManager.BUNDLE_PATH_NB );

		// 試合前と後の経験値
		ulong expBefore = Work.Before.User.Exp;
		// Maps each level to the experience it requires. Dictionary.Add throws if the master data
		// lists a level twice.
		var userLvDic = new Dictionary<uint, ulong>();
		foreach( var mst in MasterData.UserLevel )
		{
			userLvDic.Add( mst.UserLevel, mst.ReqUserExp );
		}
		// The second argument is the gain: current experience with the pre-match value removed by
		// Util.USub.
		_userExpGauge.SetDataUser( expBefore, Util.USub( Work.User.Exp, expBefore ), userLvDic );
		yield return StartCoroutine( _userExpGauge.Init() );

		_leader.IsLoading = false;
	}

	void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive( false );
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive( false );
	}

	void OnAppearSceneEnd()
	{
		// Playback starts only after the scene has fully appeared, never during Start.
		StartCoroutine( playProc() );
	}

	void OnDisappearSceneStart()
	{
	}

	void OnDisappearSceneEnd()
	{
	}

	private IEnumerator playProc()
	{
		yield return StartCoroutine( _userExpGauge.Play() );

		// レベルアップ
		if( _userExpGauge.levelAfter > _userExpGauge.levelBefore )
		{
			_levelUpPopup.SetLevel( _userExpGauge.levelBefore, _userExpGauge.levelAfter );
			yield return StartCoroutine( _levelUpPopup.Init() );
			yield return StartCoroutine( _levelUpPopup.Play() );
		}
		_isComplete = true;
	}

	/// <summary>
	/// OK: EP報酬があれば抽選へ、なければモードの結果画面へ
	/// </summary>
	public void OnClickOk()
	{
		// OK is ignored until the animations end, and ignored after the first accepted press.
		if( !_isComplete || _isEndScene ) return;
		_isEndScene = true;
		USnd.AudioManager.Play( SoundManager.SE_OK );

		var wkEpReward = MatchDataManager.GetResultEPReward();
		// The lottery scene is chosen only when a reward record exists and its id is non-zero;
		// otherwise the mode decides the next scene.
		if( wkEpReward.Exists() && wkEpReward.EpRewardId != 0 )
		{
			SceneManager.Instance.RequestScene( SceneManager.Action.Follow, "EPRewardLottery" );
		}
		else
		{
			var sceneInfo = MatchDataManager.GetNextSceneFromEPReward();
			SceneManager.Instance.RequestScene( sceneInfo.Action, sceneInfo.Name );
		}
	}

	public void OnBackKeyRecieved()
	{
		// レベルアップ演出中はそちらのOK
		if( !_isComplete )
		{
			( (IBackKeyMessage)_levelUpPopup ).OnBackKeyRecieved();
			return;
		}
		OnClickOk();
	}
}
