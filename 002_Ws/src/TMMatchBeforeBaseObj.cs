/*
 * Drives the tournament pre-match screen. Init loads the team-info and formation/uniform prefabs
 * at the same time, fills both from MatchDataManager.startInfo for the dispLeft side, then sets
 * the cost and title texts. The kick-off button starts KickOff, which enters the match through
 * TMApiManager and runs PollingMatching alongside it until the matching dialog closes. The two
 * coroutines share _isMatchStart and _isError: polling sets them, and KickOff reads them
 * afterwards. It then either lets polling move to the match scene, or cancels the entry and
 * re-enables the button. The formation and back buttons each leave the scene once, each guarded by
 * its own flag.
 */
using System.Collections;
using UnityEngine;
using Ws;
using static Ws.TextInfo;
using Ws.WorkData;
using AssetBundles;
using static CSDEF;
using UnityEngine.UI;

public class TMMatchBeforeBaseObj : TMObj, System.IDisposable
{
	public GameObject	buttonKickOff;
	public GameObject	teamInfoObj;
	public GameObject	formationUniformObj;

	private TeamInfoObj			_teamInfo		= null;
	private FormationUniformObj	_formationUniform	= null;

	public GameObject	TXT_TM__00016;	//ハワイ島遠征戦
	public GameObject	TXT_TM__00119;	//消費コイン

	private Ws.TextInfo.List _TextInfoList = null;

	private bool _isClickButtonFormation = false;
	private bool _isClickButtonKickOff = false;
	/// <summary>
	/// Time of the last EnterMatch request. It is null until the first kick-off; after that,
	/// KickOff holds any retry until 30 seconds have passed since this time.
	/// </summary>
	private System.DateTime? _dateEnterMatch = null;
	private bool _isError = false;
	private bool _isMatchStart = false;

	private bool _isClickButtonBack = false;

	//===============================================================

	private Ws.TextInfo.List	_textInfoList
	{
		get
		{
			// Built on first read, from the serialized text objects. The 00008 entry has no object
			// and is used only to format the winning-streak title in SetTeamInfo.
			if( _TextInfoList == null )
			{
				_TextInfoList = new Ws.TextInfo.List(){
					dic	= new System.Collections.Generic.Dictionary<string,Ws.TextInfo.Replace>(){
						{	"TXT_TM__00016",	new Ws.TextInfo.Replace(){ id = "TXT_TM__00016",	obj = TXT_TM__00016 }	},
						{	"TXT_TM__00119",	new Ws.TextInfo.Replace(){ id = "TXT_TM__00119",	obj = TXT_TM__00119 }	},
						{	"TXT_TM__00008",	new Ws.TextInfo.Replace(){ id = "TXT_TM__00008",	obj = null }			},
					}
				};
			}

			return _TextInfoList;
		}
		// Assignments are ignored, so the lazily built list cannot be replaced.
		set{}
	}

	//===============================================================

	public IEnumerator		Init()
	{
		// Clears earlier handles so that ParallelPrecess waits only on the two loaders started
		// here.
		_parallelProcessList.Clear();

		_parallelProcessList.Add( StartCoroutine( SetTeamInfo() ) );
		_parallelProcessList.Add( StartCoroutine( SetFormationUniform() ) );

		//並列処理
		yield return StartCoroutine( ParallelPrecess() );

		//消費コイン足りなかった時用対応
		if( WSCCommon.IsEnoughParam( MatchDataManager.startInfo.costType, MatchDataManager.startInfo.costValue ) == false )
		{
			// When the user cannot pay the entry cost, tap repeat is turned off here.
			// OnClickButtonKickOff also rejects taps with the same check.
			buttonKickOff.GetComponent<ButtonAction>().SetEnableRepeat( false );
		}

		//---------------------

		//置き換え文字列登録
		_textInfoList.SetArgs( "TXT_TM__00119",	new object[]{ MatchDataManager.startInfo.costValue } );

		//設定
		_textInfoList.Set();
	}
	//情報表示
	public IEnumerator		SetTeamInfo()
	{
		// If the load operation is null, nothing is instantiated and the bundle is not unloaded.
		AssetBundleLoadAssetOperation	asyncObj = AsBundleManager.LoadAssetAsync( MatchDataManager.BUNDLE_PATH_NB, MatchDataManager.ASSET_NB_TEAM_INFO, typeof( GameObject ) );
		if( asyncObj != null )
		{
			yield return StartCoroutine( asyncObj );

			GameObject	prefab = asyncObj.GetAsset<GameObject>();

			if( prefab != null )
			{
				//生成
				GameObject	go	= GameObject.Instantiate( prefab, teamInfoObj.transform, false );
				// The holder's own Image is made fully transparent, so only the instantiated panel
				// shows.
				teamInfoObj.GetComponent<Image>().color	= new Color( 0.0f, 0.0f, 0.0f, 0.0f );

				//------------

				//情報取得
				_teamInfo	= go.GetComponent<TeamInfoObj>();
				if( _teamInfo != null )
				{
					//----自分のチーム

					//表示用文字列取得
					string	textBottom	= MatchDataManager.GetTextMatchInfoBottom( (TEAM.SIDE)MatchDataManager.dispLeft );

					//データ登録
					_teamInfo.SetDataTeam( new TeamInfoObj.DataTeam(){		emblemId	= MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].emblemId,
																		countryId	= MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].countryId,
																		teamName	= 	MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].teamName,
																		textBottom	= textBottom,
																		side		= (TEAM.SIDE)MatchDataManager.dispLeft } );

					//連勝中の場合
					string	titleText	= string.Empty;
					// The title stays empty without a streak. With a streak of 3, for example, 3
					// is passed as the argument of the 00008 text and its string becomes the
					// title.
					if( TMDataManager.work.User.WinningStreak > 0 )
					{
						_textInfoList.SetArgs( "TXT_TM__00008", new object[]{ TMDataManager.work.User.WinningStreak } );
						titleText	= _textInfoList.dic["TXT_TM__00008"].str;
					}
					_teamInfo.dataTeam.SetTitleText( titleText );


					//データ取得
					yield return StartCoroutine( _teamInfo.LoadObj() );
				}
			}

			// Reached after LoadObj finishes, and also when the prefab or the TeamInfoObj
			// component is missing.
			AsBundleManager.UnloadAssetBundle( MatchDataManager.BUNDLE_PATH_NB );
		}
	}
	//フォーメーション＆ユニフォーム
	public IEnumerator		SetFormationUniform()
	{
		AssetBundleLoadAssetOperation	asyncObj = AsBundleManager.LoadAssetAsync( MatchDataManager.BUNDLE_PATH_NB, MatchDataManager.ASSET_NB_FORMATION_UNIFORM, typeof( GameObject ) );
		if( asyncObj != null )
		{
			yield return StartCoroutine( asyncObj );

			GameObject	prefab = asyncObj.GetAsset<GameObject>();

			if( prefab != null )
			{
				//生成
				GameObject	go	= GameObject.Instantiate( prefab, formationUniformObj.transform, false );
				formationUniformObj.GetComponent<Image>().color	= new Color( 0.0f, 0.0f, 0.0f, 0.0f );

				//------------

				//情報取得
				_formationUniform	= go.GetComponent<FormationUniformObj>();
				if( _formationUniform != null )
				{
					//情報登録
					uint	paramTotal	= 0;
					// Sums every team parameter into one uint total. For example, parameters 10,
					// 20 and 30 give 60 for SetDataCommon.
					for( int i = 0; i < MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].paramTeam.Length; i++ )
					{
						paramTotal	+= MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].paramTeam[i];
					}

					_formationUniform.SetDataCommon( paramTotal, true );
					// Clicking the formation icon calls OnClickButtonFormation, which leaves this
					// scene.
					_formationUniform.SetDataIconFormation( MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].deckId, MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].formationId, () => { OnClickButtonFormation(); }, FormationIconObj.STATE.CLICK_ENABLE );
					_formationUniform.SetDataIconUniform( MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].uniformSide, UniformIconObj.STATE.CLICK_ENABLE, MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].uniformIds, MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].mainColorIds, MatchDataManager.startInfo.teamInfo[ MatchDataManager.dispLeft ].subColorIds );

					//データ取得
					yield return StartCoroutine( _formationUniform.Init() );
				}
			}

			AsBundleManager.UnloadAssetBundle( MatchDataManager.BUNDLE_PATH_NB );
		}
	}

	//フォーメーションボタン
	public void		OnClickButtonFormation()
	{
		// One-shot guard: the flag is never cleared in this class, so later taps do nothing while
		// the scene request is pending.
		if( _isClickButtonFormation == false )
		{
			USnd.AudioManager.Play( SoundManager.SE_SELECT );

			_isClickButtonFormation	= true;

			//フォーメーションメニューに飛ばす
			SingletonMonoBehaviour<MenuManager>.Instance.SetHeaderActive( false );		//ヘッダー非表示
			SingletonMonoBehaviour<MenuManager>.Instance.SetFooterActive( false );		//フッター非表示

			//フォーメーションメニューに飛ばす
			MatchFormationManager.Init();
			// Prepares the formation editor for the current match type and the displayed side
			// before the scene is requested.
			MatchFormationManager.SetInfo(  MatchDataManager.matchType
										,	(TEAM.SIDE)MatchDataManager.dispLeft
										,	true );

			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Ahead, "FormationMain", null,false );
		}
	}

	//キックオフボタン
	public void		OnClickButtonKickOff()
	{
		// Taps are ignored while a kick-off is in progress. They are also ignored silently when
		// the cost cannot be paid or TMDataManager.CanMatch returns false.
		if( _isClickButtonKickOff == false )
		{
			if( WSCCommon.IsEnoughParam( MatchDataManager.startInfo.costType, MatchDataManager.startInfo.costValue ) == true )
			{
				if( TMDataManager.CanMatch() == true )
				{
					_isClickButtonKickOff	= true;

					//タップ再生されないようにする
					buttonKickOff.GetComponent<ButtonAction>().SetEnableRepeat( false );

					USnd.AudioManager.Play( SoundManager.SE_OK );

					StartCoroutine( KickOff() );
				}
			}
		}
	}

	//---------

	private IEnumerator		KickOff()
	{
		//ユニフォーム側情報更新
		MatchDataManager.startInfo.UpdateUniformSide( (TEAM.SIDE)MatchDataManager.dispLeft, _formationUniform.GetUniformSide() );

		//処理中ウィンドウ表示
		SingletonMonoBehaviour<DialogManager>.Instance.ShowDialogTMMatching( true );

		//------------

		//------------

		//連続入室できない時間問題対策
		if( _dateEnterMatch != null )
		{
			// A retry waits until 30 seconds after the previous entry. If the entry was at t and
			// the user taps again at t+10, the wait lasts about 20 seconds, or ends sooner if the
			// matching dialog is closed.
			System.DateTime	dateEnterMatchEnable	= _dateEnterMatch.Value.AddSeconds( 30.0f );

			yield return new WaitWhile( () =>{
				return WTTime.GetNowJST() < dateEnterMatchEnable && SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true;
			});

			//キャンセルされとったら止める
			if( SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == false )
			{
				// A dialog closed during the wait counts as a cancel: the button and the flag are
				// reset and no entry is sent.
				buttonKickOff.GetComponent<ButtonAction>().SetEnableRepeat( true );
				_isClickButtonKickOff = false;
				yield break;
			}
		}

		//------------

		//入室日時設定
		_dateEnterMatch	= WTTime.GetNowJST();

		//入室
		yield return TMApiManager.GetInstance().EnterMatch(	MatchDataManager.startInfo.GetDefaultDeckId(),
															MatchDataManager.startInfo.GetDefaultUniformSide( (TEAM.SIDE)MatchDataManager.dispLeft ) );

		//ポーリング開始
		Coroutine	coroutinePollingMatching	= StartCoroutine( PollingMatching() );

		//処理中ウィンドウ非表示
		yield return new WaitWhile( () =>{
			// The dialog closes either through PollingMatching on a start or an error, or by the
			// user; the user closing it is the cancel path.
			return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true;
		});

		//しとめくん処理したら
		if( _isMatchStart == true )
		{
			// Polling itself requests the match scene, so it is awaited here instead of stopped.
			yield return coroutinePollingMatching;
		}
		else
		{
			StopCoroutine( coroutinePollingMatching );

			//ポーリング終了
			if( _isError == false )
			{
				// After a matching failure no CancelMatch is sent; it is sent only when the dialog
				// was closed without a start or an error.
				yield return TMApiManager.GetInstance().CancelMatch();
			}

			//タップ再開
			buttonKickOff.GetComponent<ButtonAction>().SetEnableRepeat( true );
			_isClickButtonKickOff = false;
		}
	}

	//しとめくんポーリング開始
	private IEnumerator		PollingMatching()
	{
		bool	isLoop	= true;
		// Cleared on each run so that an earlier failure cannot end the new loop at once.
		// _isMatchStart is not cleared here.
		_isError			= false;

		while( isLoop == true )
		{
			// Waits the configured interval before every poll, including the first one.
			yield return new WaitForSeconds( Work.Mode.Tm.PollingIntervalSec );

			yield return TMApiManager.GetInstance().Polling(
					() =>{
						// The callback only sets flags. A start result is checked first, so it
						// wins over a failure in the same response.
						if( Work.Result.StartMatch.Exists() == true )
						{
							_isMatchStart	= true;
						}
						else if( Work.Result.Mode.Tm.Polling.IsMatchingFailed == true )
						{
							_isError		= true;
						}
					}
				);
			
			// Either flag ends polling; the blocks below then handle the start or the error.
			if( _isMatchStart == true || _isError == true )
			{
				isLoop	= false;
				break;
			}
		}

		//試合開始した場合
		if( _isMatchStart == true )
		{
			//しとめくん処理してるダイアログ非表示
			yield return SingletonMonoBehaviour<DialogManager>.Instance.CloseDialogDeplicate( DialogManager.TYPE_DEPLICATE.TMDialogMatching, false );

			//SE鳴らす
			USnd.AudioManager.Play( SoundManager.SE_MATCH_START );

			//時刻保存(今日入室したかどうか判定用)
			TMDataManager.SaveEnterDayMatch( TMDataManager.work.Day, true );

			//試合シーンへ
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Ahead, "MatchScene", null,false );
		}

		//エラーの場合
		if( _isError == true )
		{
			//しとめくん処理してるダイアログ非表示
			yield return SingletonMonoBehaviour<DialogManager>.Instance.CloseDialogDeplicate( DialogManager.TYPE_DEPLICATE.TMDialogMatching, false );

			//みんな試合始まっててもう多いから入れなかった時
			MessageDialog.Option	option	= new MessageDialog.Option( MessageDialog.Option.Default );
			// The message dialog gets the tournament option before it is shown.
			option.isTournament	= true;

			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(	TextResources.GetText( "TXT_TM__00138" ),
																		DialogManager.TemplateType.OkOnly,
																		string.Empty,
																		null as UnityEngine.Events.UnityAction<int>,
																		0,
																		0,
																		DialogManager.SizeType.Default,
																		null as string[],
																		null as DialogManager.IconInfo,
																		option,
																		null as GameObject[],
																		null as System.Action<int>
																);
			//ダイアログ閉じるまで待機
			yield return new WaitWhile( () =>{
				// Returns only once the error message has been dismissed.
				return SingletonMonoBehaviour<DialogManager>.Instance.IsActive();
			});
		}
	}

	//戻るボタン
	public void		OnClickButtonBack()
	{
		// One-shot guard, like the formation button: a second tap cannot queue another back
		// request.
		if( _isClickButtonBack == false )
		{
			_isClickButtonBack	= true;

			USnd.AudioManager.Play( SoundManager.SE_CANCEL );

			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Back, null, null, false );
		}
	}

	//===============================================================

	public void		Dispose()
	{
		
	}
}
