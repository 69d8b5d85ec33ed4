/*
 * Runs the pre-match screen. Init first loads a match-info panel and two formation/uniform panels
 * (home and away) from one asset bundle, then sets up the start button, the notice text and the EP
 * reward button. The shared _isClick flag blocks other start, back and reward presses while one is
 * in progress. Update refreshes the start button's cost display only while no click is pending and
 * loading has finished. Pressing start runs the card-over dialog, then the heal dialog, then the
 * match start request; if any step does not go ahead, the screen becomes interactive again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;
using static Ws.DialogManager;

public class MatchBeforeBaseObj : MonoBehaviour, IBackKeyMessage, EPRewardExplain.IEventNotifyClose
{
	/// <summary>
	/// Both prefabs come from this bundle, and LoadObj unloads it after each of the two loads.
	/// </summary>
	private readonly string MATCH_COMMON_BUNDLE = "ws/menu/match/common/menu_match_common";
	private readonly string MATCH_INFO_ASSET = "MatchInfoObj";
	private readonly string FORMATION_UNIFORM_ASSET = "FormationUniformObj";
	/// <summary>
	/// Looked up in Init, so Init must have run before any button handler, since every handler
	/// calls SetInteractable on it.
	/// </summary>
	private TransitionLeader _leader;

	private MatchInfoObj _matchInfoObj;
	private FormationUniformObj _formationUniformObjHome;
	private FormationUniformObj _formationUniformObjAway;
	public GameObject matchInfo;
	public GameObject formationUniformHome;
	public GameObject formationUniformAway;
	public MatchStartButtonObj startButton;
	public GameObject epRewardButton;
	public GameObject objNotice;
	public Text textNotice;
	/// <summary>
	/// Set only at the very end of LoadObj, so Update and OnClickStart do nothing until every panel
	/// has finished its own Init.
	/// </summary>
	private bool _isLoadEnd;

	/// <summary>
	/// Cleared only by OnCloseEPRewardExplain, which is what releases the wait in ShowPageReward.
	/// </summary>
	private bool _IsShowEPReward = false;			// マッチ前ボタンからのEP報酬表示中フラグ

	/// <summary>
	/// Set by start, back and reward presses; cleared when a start attempt fails or the reward page
	/// closes, and never cleared by the back path.
	/// </summary>
	private bool _isClick;

	#region CLASS
	///////////////////////////////////////////////
	public class DataCommon
	{
		public string						textTitle;
		public uint							GP;

		#region PUBLIC METHOD

		public void Set( string textTitle, uint GP )
		{
			this.textTitle = textTitle;
			this.GP = GP;
		}

		#endregion PUBLIC METHOD
	}
	///////////////////////////////////////////////
	public class DataFormationUniform
	{
		public uint							total;
		public uint							formationId;
		public uint							deckId;
		public CSDEF.UNIFORM.SIDE			uniformSide;
		public Dictionary<CSDEF.UNIFORM.SIDE, uint>		uniformIds;
		public Dictionary<CSDEF.UNIFORM.SIDE, uint>		uniformColorMainIds;
		public Dictionary<CSDEF.UNIFORM.SIDE, uint>		uniformColorSubIds;


		#region PUBLIC METHOD

		public void Set( uint total, uint formationId, uint deckId, CSDEF.UNIFORM.SIDE uniformSide, Dictionary<CSDEF.UNIFORM.SIDE, uint> uniformIds, Dictionary<CSDEF.UNIFORM.SIDE, uint> uniformColorMainIds, Dictionary<CSDEF.UNIFORM.SIDE, uint> uniformColorSubIds )
		{
			this.deckId = deckId;
			this.total = total;
			this.formationId = formationId;
			this.uniformSide = uniformSide;
			this.uniformIds = uniformIds;
			this.uniformColorMainIds = uniformColorMainIds;
			this.uniformColorSubIds = uniformColorSubIds;
		}

		#endregion PUBLIC METHOD
	}
	#endregion CLASS
	#region PUBLIC MEMBER
	/// <summary>
	/// These data holders must be filled by the caller before Init, because LoadObj copies them
	/// into the panels as it creates them.
	/// </summary>
	public DataCommon							dataCommon = new DataCommon();
	public MatchInfoObj.DataMatchTeam			dataMatchTeam = new MatchInfoObj.DataMatchTeam();
	public DataFormationUniform					dataFormationUniformHome = new DataFormationUniform();
	public DataFormationUniform					dataFormationUniformAway = new DataFormationUniform();


	#endregion PUBLIC MEMBER

	#region PUBLIC METHOD
	/// <summary>
	/// LoadObj must finish first so the panels exist before the button and notice are configured.
	/// </summary>
	public IEnumerator Init()
	{
		yield return StartCoroutine( LoadObj() );

		startButton.Init(
			MatchDataManager.startInfo.costType,
			MatchDataManager.startInfo.costValue,
			MatchDataManager.IsDispFullPowerIcon() );
		// Shows the user's current amount of the cost resource against the match cost; Update
		// keeps repeating this each frame.
		startButton.UpdateObj( WSCCommon.GetUserParamValue( MatchDataManager.startInfo.costType ) );

		string notice = MatchDataManager.GetNoticeMatchBefore();

		if( !string.IsNullOrEmpty(notice) )
		{
			textNotice.text = notice;

			objNotice.SetActive( true );

			// The offset is relative, so it is added to wherever the button currently sits, moving
			// it down 37 units to make room for the notice.
			RectTransform rect = startButton.transform.gameObject.GetComponent<RectTransform>();
			rect.localPosition += new Vector3( 0f, 	-37f, 0f );
		}
		else
		{
			objNotice.SetActive( false );
		}

		// The reward button is shown only for a positive reward group id; zero hides it.
		if( MatchDataManager.GetEpRewardGroupId() > 0 )
		{
			epRewardButton.SetActive( true );
		}
		else
		{
			epRewardButton.SetActive( false );
		}

		// The getter below builds the text list on first access, so this call always has a list to
		// work on.
		_textInfoList.Set();
		_leader = this.gameObject.GetComponentInParent<TransitionLeader>();
	}
	#endregion PUBLIC METHOD
	private Ws.TextInfo.List _TextInfoList = null;
	/// <summary>
	/// Lazily creates the text list once and keeps returning it; the setter is empty, so
	/// assignments are ignored.
	/// </summary>
	private Ws.TextInfo.List _textInfoList
	{
		get {
			if( _TextInfoList == null )
			{
				_TextInfoList = new Ws.TextInfo.List()
				{
					dic = new Dictionary<string, Ws.TextInfo.Replace>()
					{
						{ "TXT_NB__00071",	new Ws.TextInfo.Replace() { id = "TXT_NB__00071",	obj = null } },		// エコチケットボタン通常時
						{ "TXT_NB__00072",	new Ws.TextInfo.Replace() { id = "TXT_NB__00072",	obj = null } },		// エコチケットボタン優勝時
						{ "TXT_NB__00073",	new Ws.TextInfo.Replace() { id = "TXT_NB__00073",	obj = null } },		// 回復チケット使用ボタン通常時
						{ "TXT_NB__00074",	new Ws.TextInfo.Replace() { id = "TXT_NB__00074",	obj = null } },		// 回復チケット使用ボタン優勝時
						{ "TXT_NB__00062",	new Ws.TextInfo.Replace() { id = "TXT_NB__00062",	obj = null } },		// やめるボタン
						{ "TXT_NB__00069",	new Ws.TextInfo.Replace() { id = "TXT_NB__00069",	obj = null } },		// ダイアログメッセージ
					}
				};
			}

			return _TextInfoList;
		}
		set {}
	}
	#region PRIVATE METHOD

	/// <summary>
	/// Each asset is loaded asynchronously and instantiated under its placeholder, whose own image
	/// is then made fully transparent. A null load request or a missing prefab or component skips
	/// that part without error, but the bundle is still unloaded and _isLoadEnd is still set. One
	/// formation/uniform prefab is instantiated twice, once for home and once for away.
	/// </summary>
	public IEnumerator LoadObj()
	{
		// タイトル・試合時間 -------------------------------
		var asyncObj = AsBundleManager.LoadAssetAsync( MATCH_COMMON_BUNDLE, MATCH_INFO_ASSET, typeof( GameObject ) );
		if( asyncObj != null )
		{
			yield return asyncObj;
			var prefab = asyncObj.GetAsset<GameObject>();
			if( prefab != null )
			{
				GameObject go = Instantiate( prefab, matchInfo.transform, false );
				matchInfo.GetComponent<Image>().color = new Color( 0f, 0f, 0f, 0f );		// 元々画面にあったバック塗装下部分を、透明化して、プレハブに統一（各ページ共通の処理にして、ロード時間の最適化を図る）
				_matchInfoObj = go.GetComponent<MatchInfoObj>();
				if( _matchInfoObj != null )
				{
					// Data is copied in before the panel's Init coroutine runs, so Init sees it.
					_matchInfoObj.dataCommon.Set( dataCommon.textTitle );
					_matchInfoObj.SetDataMatchTeam( dataMatchTeam );

					yield return StartCoroutine( _matchInfoObj.Init() );
				}
			}
		}
		AsBundleManager.UnloadAssetBundle( MATCH_COMMON_BUNDLE );

		// フォーメーションとユニフォーム ------------------
		asyncObj = AsBundleManager.LoadAssetAsync( MATCH_COMMON_BUNDLE, FORMATION_UNIFORM_ASSET, typeof( GameObject ) );
		if( asyncObj != null )
		{
			yield return asyncObj;
			var prefab = asyncObj.GetAsset<GameObject>();
			if( prefab != null )
			{
				GameObject go = Instantiate( prefab, formationUniformHome.transform, false );
				formationUniformHome.GetComponent<Image>().color = new Color( 0f, 0f, 0f, 0f );
				_formationUniformObjHome = go.GetComponent<FormationUniformObj>();
				if( _formationUniformObjHome != null )
				{
					// データ設定
					_formationUniformObjHome.SetDataCommon( dataFormationUniformHome.total, true );

					// The icon's click is routed back to this screen's home handler, which leaves
					// for the formation scene.
					_formationUniformObjHome.SetDataIconFormation( dataFormationUniformHome.deckId, dataFormationUniformHome.formationId, () =>
					{
						OnClickIconFormationHome();
					}, FormationIconObj.STATE.CLICK_ENABLE );

					// ユニフォームはHOMEだけはデータを持っているので参照するようにする
					_formationUniformObjHome.SetDataIconUniform( dataFormationUniformHome.uniformSide, UniformIconObj.STATE.CLICK_ENABLE, dataFormationUniformHome.uniformIds, dataFormationUniformHome.uniformColorMainIds, dataFormationUniformHome.uniformColorSubIds );
					yield return StartCoroutine( _formationUniformObjHome.Init() );
				}

				// The same prefab is reused for the away side under its own placeholder.
				go = Instantiate( prefab, formationUniformAway.transform, false );
				formationUniformAway.GetComponent<Image>().color = new Color( 0f, 0f, 0f, 0f );
				_formationUniformObjAway = go.GetComponent<FormationUniformObj>();
				if( _formationUniformObjAway != null )
				{
					// データ設定
					_formationUniformObjAway.SetDataCommon( dataFormationUniformAway.total, false );

					_formationUniformObjAway.SetDataIconFormation( dataFormationUniformAway.deckId, dataFormationUniformAway.formationId, () =>
					{
						OnClickIconFormationAway();
					}, FormationIconObj.STATE.CLICK_ENABLE );

					// ユニフォームはHOMEだけはデータを持っているので参照するようにする
					_formationUniformObjAway.SetDataIconUniform( dataFormationUniformAway.uniformSide, UniformIconObj.STATE.CLICK_DISABLE, dataFormationUniformAway.uniformIds, dataFormationUniformAway.uniformColorMainIds, dataFormationUniformAway.uniformColorSubIds );
					yield return StartCoroutine( _formationUniformObjAway.Init() );
				}
			}
		}
		AsBundleManager.UnloadAssetBundle( MATCH_COMMON_BUNDLE );

		// ロード終了
		_isLoadEnd = true;
	}
	#endregion PRIVATE METHOD

	#region BUTTON
	public void OnClickIconFormationHome()
	{
		// Header, footer and the leader are locked before the scene request so nothing else can be
		// pressed during the transition.
		_leader.SetInteractable( false );
		MenuManager.Instance.SetHeaderActive( false );
		MenuManager.Instance.SetFooterActive( false );

		// スタートインフォ生成
		MatchFormationManager.Init();
		CSDEF.TEAM.SIDE side = (CSDEF.TEAM.SIDE)MatchDataManager.dispLeft;
		// Home passes the left display side with true; the away handler passes the right side with
		// false.
		MatchFormationManager.SetInfo( MatchDataManager.matchType, side, true );
		SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, "FormationMain" );
	}

	public void OnClickIconFormationAway()
	{
		_leader.SetInteractable( false );
		MenuManager.Instance.SetHeaderActive( false );
		MenuManager.Instance.SetFooterActive( false );

		// スタートインフォ生成
		MatchFormationManager.Init();
		CSDEF.TEAM.SIDE side = (CSDEF.TEAM.SIDE)MatchDataManager.dispRight;
		MatchFormationManager.SetInfo( MatchDataManager.matchType, side, false );
		SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, "FormationMain" );
	}

	// EP報酬詳細へのボタン
	public void OnClickPageReward()
	{
		// Ignored while another press is pending; unlike the back button, it plays no error sound.
		if( !_isClick )
		{
			_leader.SetInteractable( false );

			_isClick = true;
			_IsShowEPReward = true;

			Reset3D();	// 3D空間を初期化

			// サウンド ----------------------------------------------------------------
			USnd.AudioManager.Play( SoundManager.SE_WINDOW_OPEN );

			StartCoroutine( ShowPageReward() );
		}
	}

	// EP報酬詳細の表示
	private IEnumerator ShowPageReward()
	{
		// Sets up the reward page's data, opens it, then waits until the page reports it has
		// closed.
		EPRewardExplain.Common.Set( MatchDataManager.GetEpRewardGroupId(), MatchDataManager.GetCampaignWks() );

		// ページ遷移
		SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, null, "EPRewardExplain" );

		// The lambda compares the flag with true, so this simply waits while _IsShowEPReward is
		// set.
		yield return new WaitWhile(()=>
		{
			bool isShow = true;
			return ( _IsShowEPReward == isShow );
		});

		// The screen is unlocked only after the page closes, which lets the reward, start and back
		// buttons work again.
		_leader.SetInteractable( true );

		_isClick = false;
	}

	// EP報酬詳細の閉じる
	public void OnCloseEPRewardExplain()
	{
		// Called through EPRewardExplain.IEventNotifyClose when the reward page closes.
		_IsShowEPReward = false;
	}

	public void OnClickPageBack()
	{
		// A second press while a click is pending plays the NG sound instead of navigating.
		if( !_isClick )
		{
			_leader.SetInteractable( false );

			_isClick = true;
			Reset3D();	// 3D空間を初期化

			// サウンド ----------------------------------------------------------------
			USnd.AudioManager.Play( SoundManager.SE_CANCEL );

			SceneManager.Instance.RequestScene( SceneManager.Action.Back );
		}
		else
			USnd.AudioManager.Play(SoundManager.SE_NG);
	}

	// 3D空間の初期化
	private void Reset3D()
	{
		// Found by name; if no such object exists in the scene, the reset is skipped.
		var obj = GameObject.Find( "Match3DManager" );
		if( obj )
		{
			var match3d = obj.GetComponent<Match3DManager>();
			match3d.ResetOnSceneChange();
		}
	}

	private void Update()
	{
		if( !_isClick && _isLoadEnd )
		{
			startButton.UpdateObj( WSCCommon.GetUserParamValue( MatchDataManager.startInfo.costType ) );
		}
	}
	public void OnClickStart()
	{
		if( !_isClick && _isLoadEnd )
		{
			// The existing Japanese comment marks this as protection against repeated calls.
			_isClick = true;		// 多重呼び出し対策
			//ローディング中に戻るボタンが押せる不具合対応
			MenuManager.Instance.SetInteractable(false);
			_leader.SetInteractable(false);
			startButton.transform.gameObject.GetComponent<ButtonAction>().SetEnableRepeat( false );
			StartCoroutine( MatchCheck() );
		}
	}
	/// <summary>
	/// The match starts only if the card-over check returns NoProblem and the heal dialog reports
	/// true. Any other outcome falls through to the restore block below. On success, interactivity
	/// stays off and _isClick stays set.
	/// </summary>
	private IEnumerator MatchCheck()
	{
		//カードオーバーチェック
		bool isMatchStart = false;
		CARDOVER_RESULT cresult = CARDOVER_RESULT.None;
		DialogManager.Instance.ShowCardOverDialog( ( result ) =>
		{
			cresult = result;
		} , true);
		// The callback may fire before the dialog closes, so the result is read only after the
		// dialog is no longer active.
		yield return new WaitWhile( () => DialogManager.Instance.IsActive() );
		//回復確認ダイアログ
		if( cresult == CARDOVER_RESULT.NoProblem)
		{
			// 回復ダイアログ確認
			bool isHeal = false;
			// The cost value is passed twice, and the final flag is true only for tournament
			// matches.
			yield return NBDialogHealManager.ShowHealDialog(
				MatchDataManager.startInfo.costType,
				NBDialogHealManager.GetDefaultTypeSelectList(MatchDataManager.startInfo.costType),
				MatchDataManager.startInfo.costValue,
				MatchDataManager.startInfo.costValue,
				(res)=>{isHeal=res;}, 
				MatchDataManager.matchType == CSDEF.MATCH.TYPE.TOURNAMENT ? true : false);
			yield return new WaitWhile( () => NBDialogHealManager.IsActive() == true );
			{
				if( isHeal )
				{
					yield return MatchStart( (start)=>{ isMatchStart = start; });
				}
			}
		}
		// Undoes every lock set in OnClickStart and refreshes the cost display, because the user's
		// resources may have changed in the heal dialog.
		if(!isMatchStart)
		{
			_leader.SetInteractable(true);
			MenuManager.Instance.SetInteractable(true);
			startButton.UpdateObj( WSCCommon.GetUserParamValue( MatchDataManager.startInfo.costType ) );
			_isClick = false;
			startButton.transform.gameObject.GetComponent<ButtonAction>().SetEnableRepeat( true );
		}
	}
	/// <summary>
	/// Copies the uniform side chosen on the home panel into startInfo for the left display team
	/// before the request. It then starts the match with the default deck and uniform side and
	/// reports the request's result through the callback.
	/// </summary>
	private IEnumerator MatchStart( Action<bool> callback )
	{
		// サウンド ----------------------------------------------------------------
		USnd.AudioManager.Play(SoundManager.SE_MATCH_START);

		// 1.5.0 ユニフォーム切り替え変更対応 
		// OvertuledAPIを発行する際に使用する為にstartInfoにユニフォーム情報を取り入れる

		// ビジターからマッチ開始をした場合にstartInfoの情報をビュー上で選択の切り替えしている情報に置き換えているだけ
		MatchDataManager.startInfo.UpdateUniformSide( (CSDEF.TEAM.SIDE)MatchDataManager.dispLeft, _formationUniformObjHome.GetUniformSide() );

		bool isStartMatch = false;
		yield return MatchDataManager.StartMatch(
			MatchDataManager.startInfo.GetDefaultDeckId(),
			MatchDataManager.startInfo.GetDefaultUniformSide((CSDEF.TEAM.SIDE)MatchDataManager.dispLeft),
			( res ) => { isStartMatch = res; }
		);

		callback.Invoke( isStartMatch );
	}
	/// <summary>
	/// The device back key takes the same path as the on-screen back button, including the
	/// pending-click guard.
	/// </summary>
	void IBackKeyMessage.OnBackKeyRecieved()
	{
		OnClickPageBack();
	}
	#endregion BUTTON
}
