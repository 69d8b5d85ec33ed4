/*
 * Builds the pre-match screen for the current match type. Start first turns away tournament
 * matches that cannot be entered. It then resets MatchDataManager, has it fill startInfo for this
 * screen, and loads either the tournament prefab or the normal one from the matching bundle. The
 * instance stays transparent until its Init has finished. Only the normal screen gets team data
 * copied in by SetData and receives back-key and EP reward close events; the tournament screen is
 * disposed when the scene starts to disappear.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;
using Ws;
using static CSDEF;

/// <summary>
/// 試合前画面コントローラ
/// 遠征戦なら TMMatchBeforeBaseObj、それ以外は MatchBeforeBaseObj を読み込み、startInfo の内容を渡して初期化する
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class MatchBeforeController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage, EPRewardExplain.IEventNotifyClose
{
	private const string ASSET_BASE = "MatchBeforeBaseObj";

	[SerializeField]
	private GameObject				_root;
	private TransitionLeader		_leader;
	private MatchBeforeBaseObj		_MatchBefore;
	private TMMatchBeforeBaseObj	_TMMatchBefore;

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
		_leader.IsLoading = true;

		SoundManager.PlayBgm( SoundManager.BGM_TYPE.MainMenu );
		SingletonMonoBehaviour<BgManager>.Instance.SetBg( BgManager.BUNDLE_BG_ID.MatchBefore );

		// Decided once from the stored match type; it selects both the early exit and the bundle
		// and asset to load.
		bool isTournament = MatchDataManager.GetMatchType() == MATCH.TYPE.TOURNAMENT;
		//入室できなかったら戻る
		if( isTournament && TMDataManager.CanMatch() == false )
		{
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Reset, "TMTop", null, false );
			// Cleared here as well, since the rest of Start is skipped.
			_leader.IsLoading = false;
			yield break;
		}

		//初期化
		MatchDataManager.Init();

		//マッチ用情報の抜き出し
		MatchDataManager.startInfo.SetInfoForMatchBefore();

		// Init and SetInfoForMatchBefore have already run, so SetData below reads the data
		// prepared for this screen.
		string bundle = isTournament ? TMDataManager.BUNDLE_PATH_TM_BASE : MatchDataManager.BUNDLE_PATH_NB;
		AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync( bundle, isTournament ? TMDataManager.ASSET_TM_MATCH_BEFORE : ASSET_BASE, typeof( GameObject ) );
		if( asyncObj != null )
		{
			yield return StartCoroutine( asyncObj );

			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if( prefab != null )
			{
				// 初期化が終わるまで見せない
				if( !prefab.GetComponent<CanvasGroup>() )
				{
					prefab.AddComponent<CanvasGroup>();
				}
				// Alpha is set on the loaded prefab itself, so the instance made from it also
				// starts at 0.
				prefab.GetComponent<CanvasGroup>().alpha = 0.0f;

				GameObject go = GameObject.Instantiate( prefab, _root.transform, false );

				// the prefab loaded holds one of the two: ask only for the one of this match type
				_TMMatchBefore = isTournament ? go.GetComponent<TMMatchBeforeBaseObj>() : null;
				_MatchBefore = isTournament ? null : go.GetComponent<MatchBeforeBaseObj>();
				if( _TMMatchBefore != null )
				{
					yield return StartCoroutine( _TMMatchBefore.Init() );
				}
				else if( _MatchBefore != null )
				{
					// SetData runs before Init so that the display data is in place when Init
					// starts.
					SetData( _MatchBefore );
					yield return StartCoroutine( _MatchBefore.Init() );
				}

				// The object is shown only after Init finishes; when neither component is found,
				// it is made visible as loaded.
				go.GetComponent<CanvasGroup>().alpha = 1.0f;
			}

			// The bundle is unloaded whether or not the prefab was found.
			AsBundleManager.UnloadAssetBundle( bundle );
		}

		_leader.IsLoading = false;
	}

	/// <summary>
	/// startInfo のチーム情報を表示用データに移す（左が自チーム）
	/// </summary>
	private void SetData( MatchBeforeBaseObj baseObj )
	{
		baseObj.dataCommon.Set( MatchDataManager.startInfo.matchName, MatchDataManager.startInfo.costValue );

		// dispLeft is the user's side, which Init and SetInfoForMatchBefore in Start both set to
		// HOME, so the user's team fills the home slots.
		var left = MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ];
		baseObj.dataMatchTeam.dataTeamHome.Set( (TEAM.SIDE)MatchDataManager.dispLeft, left.teamName, left.emblemId, left.countryId, MatchDataManager.GetTextMatchInfoBottom( (TEAM.SIDE)MatchDataManager.dispLeft ) );
		baseObj.dataFormationUniformHome.Set( Total( left.paramTeam ), left.formationId, left.deckId, left.uniformSide, left.uniformIds, left.mainColorIds, left.subColorIds );

		// no reception animation: that is the friend match's wait for its guest (FBMatchBeforeBaseObj); the NPC team is there
		var right = MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispRight ];
		baseObj.dataMatchTeam.dataTeamAway.Set( (TEAM.SIDE)MatchDataManager.dispRight, right.teamName, right.emblemId, right.countryId, MatchDataManager.GetTextMatchInfoBottom( (TEAM.SIDE)MatchDataManager.dispRight ) );
		baseObj.dataFormationUniformAway.Set( Total( right.paramTeam ), right.formationId, right.deckId, right.uniformSide, right.uniformIds, right.mainColorIds, right.subColorIds );
	}

	// 総合力はパラメータの合計
	private static uint Total( uint[] paramTeam )
	{
		// Sums every entry: for example, [120, 95, 110] gives 325, and an empty array gives 0.
		uint total = 0;
		for( int i = 0; i < paramTeam.Length; i++ )
		{
			total += paramTeam[i];
		}
		return total;
	}

	private void OnAppearSceneStart()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive( true );
		SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive( true );
	}

	private void OnAppearSceneEnd()
	{
	}

	private void OnDisappearSceneStart()
	{
		if( _TMMatchBefore != null )
		{
			_TMMatchBefore.Dispose();
		}
	}

	private void OnDisappearSceneEnd()
	{
	}

	public void OnBackKeyRecieved()
	{
		// The back key reaches only the normal screen; on the tournament screen this method does
		// nothing.
		if( _MatchBefore != null )
		{
			( (IBackKeyMessage)_MatchBefore ).OnBackKeyRecieved();
		}
	}

	// EPRewardExplain tells the scenes' controllers that it closed; the screen's object waits for that to take input again
	public void OnCloseEPRewardExplain()
	{
		if( _MatchBefore != null )
		{
			_MatchBefore.OnCloseEPRewardExplain();
		}
	}
}
