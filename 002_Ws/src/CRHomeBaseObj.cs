/*
 * Runs the home screen of a staged league mode in Unity. It fills a header with the current
 * stage's name, rank, win points, record, bonus count, campaign banner and next-unlock button. It
 * builds a scrolling list with one row per section and routes button taps to scenes, popups, a
 * stage-reset flow and a help web view. init caches the popup images and fills the header, so it
 * must run before the click handlers. loopItem then rebuilds the list and starts moveScroll, which
 * positions the list and fades the screen in. Wherever the stage is read, CurrentStageEvent
 * replaces CurrentStage when CRDataManager.EventFlag is set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ws;
using Ws.Net;
using Ws.Net.Mode.Rtg;


public class CRHomeBaseObj: MonoBehaviour {
	// public
	public GameObject _objLoopTop;
    public GameObject _objLoopItem;
	public GameObject _objLoopItemTemplateTop;
    public GameObject _objLoopItemPrev;
    public GameObject _objLoopItemNext;
    public GameObject _objLoopItemTemp;
    public GameObject _objBackButton;
    public ScrollRect _scrMatchInfo;
	public GameObject _objLimitTime;	// リーグ情報のオブジェクト

	private Image _imgPopUpRanking;
	private Image _imgPopUpRewardWp;
	private Image _imgPopUpEpGacha;
	private Image _imgPopUpNormal;	// 通常ポップアップ

	public Image _imgStageEmblem;
	public Image _imgMyTeamEmblem;
	public Text _objTextStage;
    public Text _objTextLimitTime;
    public Text _objTextMatchNum;
    public Text _objTextRank;
    public Text _objTextWinPoint;
    public Text _objTextWin;
    public Text _objTextDraw;
    public Text _objTextLose;
    public Text _objTextEpBonusNum;
    public GameObject _objCampaign;
    public CanvasGroup _cvgTop;	// キャンバスグループ

	public Button _btnNextOpen; //次の解放

	// private
	CRHomePopupObj _objCRHomePopupObj;
	bool is_do_reset_confirm = false;

	bool _bNextOpenDialog = false;


	/// <summary>
	/// The canvas group starts fully transparent and stays so until moveScroll sets alpha to 1. The
	/// back button stays hidden until the end of loopItem, and onClickBackScene ignores taps while
	/// it is inactive.
	/// </summary>
	private void Awake()
	{
		// 初期化
		_cvgTop.alpha = 0.0f;
		_objLoopItemTemplateTop.SetActive(false);
		_objBackButton.SetActive(false);
	}

	private void Start ()
	{

	}

	/// <summary>
	/// popupObj must not be null, because its four popup images are cached here for the click
	/// handlers. spriteTeamEmb must hold key 0, which supplies the player's own emblem below.
	/// </summary>
	public void	init(CRHomePopupObj popupObj, Sprite stageEmblem,
		System.Collections.Generic.Dictionary<uint, Sprite> spriteTeamEmb,
		GameObject prefabCampaign)
	{
		_cvgTop.alpha = 0.0f;
		_objCRHomePopupObj = popupObj;

		_imgPopUpRanking = popupObj._imgPopUpRanking;
		_imgPopUpRewardWp = popupObj._imgPopUpRewardWp;
		_imgPopUpEpGacha = popupObj._imgPopUpEpGacha;
		_imgPopUpNormal = popupObj._imgPopUpNormal;

		// ヘッダー部分
		{
			var stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;
			if( CRDataManager.EventFlag == true)	// コラボフラグ
			{
				stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
			}
			// Only EndDt from this per-stage record is used, as the countdown target in event
			// mode.
			var roadId = Ws.WorkData.Work.Mode.RoadToGlory.Stages[stage.StageId];
			var master = Ws.MasterData.RgStage[stage.StageId];

			// ステージエンブレム
			if( stageEmblem != null ) { _imgStageEmblem.SetSpriteAndEnabled( stageEmblem ); }

			// ステージ名
			var	wscCommon = new WSCCommon();
			_objTextStage.text = master.StageName;
			// リミット
			if( CRDataManager.EventFlag == true)	// コラボフラグ
			{
				// In event mode a WSCCommon coroutine keeps the countdown text updated. Otherwise
				// the panel is hidden and the text set to a fixed value.
				_objLimitTime.SetActive( true );
				System.DateTime targetTime = roadId.EndDt;
				string limittext = 	Ws.TextResources.GetText("TXT_CR__00039");	// 期限
				StartCoroutine(wscCommon.showLimitTime(_objTextLimitTime, targetTime, limittext));
			} else {
				_objLimitTime.SetActive( false );
				_objTextLimitTime.text = "00:00";
			}

			// 第n節
			var secNo = stage.SecNo;

			// 節数
			var secMax = stage.Secs.Count;
			// The header shows the total number of sections, not the current one.
			_objTextMatchNum.text = string.Format( Ws.TextResources.GetText("TXT_CR__00090"), secMax.ToString() );	// 節数
			// 順位
			Ws.WorkData.Mode.RoadToGlory.TeamWork myteam = null;
			// The first team flagged IsPlayer is taken. The lines below read myteam with no null
			// check, so the stage is expected to contain the player's team.
			foreach( var team in stage.Teams ) {
				if( team.IsPlayer ) {
					myteam = team;
					break;
				}
			}
            _objTextRank.text = string.Format( Ws.TextResources.GetText("TXT_CR__00079"), myteam.Rank.ToString() );	// n位

			// In the first section the formatted rank is overwritten with a dash.
			if( stage.SecNo == 1 ) {
                _objTextRank.text = "-";
            }

            // 勝点
            _objTextWinPoint.text = Ws.TextResources.GetText("TXT_CR__00048") + myteam.WinPt.ToString();	// ○点
			// 勝 引 分
			// 勝
			_objTextWin.text = myteam.WinCnt.ToString() + Ws.TextResources.GetText("TXT_CR__00047");	// 勝
			
			// 分
			_objTextDraw.text = myteam.DrawCnt.ToString() + Ws.TextResources.GetText("TXT_CR__00056");	// 分

			// 敗
			_objTextLose.text = myteam.LoseCnt.ToString() + Ws.TextResources.GetText("TXT_CR__00055");	// 敗
			
			// 得点ボーナス数
			_objTextEpBonusNum.text = stage.EpBonusCnt.ToString();
			// WP王エンブレム
			_imgMyTeamEmblem.SetSpriteAndEnabled( spriteTeamEmb[0] );

			// デフォルト
			var campaignStr = CRDataManager.getCampaignText();
			// The campaign panel is hidden by default. A campaign prefab is instantiated under it
			// only when getCampaignText returns a non-empty string.
			_objCampaign.SetActive( false );
			if( campaignStr != string.Empty )
			{
				//キャンペーン
				var campaignData = Ws.WorkData.Work.Mode.RoadToGlory.Campaigns;
				if( CRDataManager.EventFlag == true)	// コラボフラグ
				{
					campaignData = Ws.WorkData.Work.Mode.RoadToGlory.EventCampaigns;
				}
				var campaignItem = Instantiate(prefabCampaign, _objCampaign.transform, false);
				campaignItem.GetComponent<CommonCampaignInfo>().setCampaignInfo(campaignData.ToArray(), TextAnchor.MiddleCenter, true);
				_objCampaign.SetActive( true );
			}

			// 次の解放ボタン
			var nextCount = Ws.MasterData.RgStage.Where(r => r.UnlockRgStageId == stage.StageId).Count();
			if( nextCount > 0 )
			{
				_btnNextOpen.interactable = true;
			} else {
				_btnNextOpen.interactable = false;
			}
		}
	}

	/// <summary>
	/// LoopItemの処理
	/// </summary>
	public void	loopItem(System.Collections.Generic.Dictionary<uint, Sprite> spriteTeamEmb,
		WSCCommon wscCom)
	{
		// Clears previously built rows so that repeated calls do not stack lists.
		foreach(Transform n in _objLoopTop.transform as Transform)
		{
			// Scrollの中身を削除
			GameObject.Destroy(n.gameObject);
		}

		// 挑戦項目の数だけ表示
		var stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;
		if( CRDataManager.EventFlag == true)	// コラボフラグ
		{
			stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
		}

		// キャンペーンデータ
		var campaignData = Ws.WorkData.Work.Mode.RoadToGlory.Campaigns;
		if( CRDataManager.EventFlag == true){	// コラボフラグ
			campaignData = Ws.WorkData.Work.Mode.RoadToGlory.EventCampaigns;
		}
		// Keeps campaigns whose window includes now (StartDt inclusive, EndDt exclusive) and maps
		// them to master Campaign entries. The query is deferred, so it is evaluated at the
		// FirstOrDefault call below.
		var timeNow = Ws.WTTime.GetNowJST();	// 現在時刻
		// 有効なキャンペーンを抽出
		var validCampaigns = campaignData.Where( campaign => campaign.StartDt <= timeNow && timeNow < campaign.EndDt)
			.Select( campaign => Ws.MasterData.Campaign[campaign.CampaignId] );

		// 自分のチーム情報
		Ws.WorkData.Mode.RoadToGlory.TeamWork myteam = null;
		foreach( var team in stage.Teams ) {
			if( team.IsPlayer ) {
				myteam = team;
				break;
			}
		}

		GameObject eItem = null;
		GameObject eHome = null;
		GameObject eAway = null;
		Image	 eImgEmb = null;
		Text	 eText = null;
		Text	 eTextMatch = null;
		// 相手情報のデータ作成
		var rgNpc = Ws.MasterData.RgNpc.Where( n => n.RgStageId == stage.StageId).ToArray();

		var rgNpcCount = rgNpc.Count();

		// 全チーム格順
		// 大量生成して数を調整する
		var createCount = rgNpcCount * 2;

		// 節順にする
		var secOder = ( from a in stage.Secs orderby a.SecNo descending select a );

		// 自分の位置を取得して移動する
		GameObject objMove = null;
		GameObject objMoveHome = null;
		CRHomeMatchInfoPrev objPrev = null;
		CRHomeMatchInfo objMatch = null;
		CRHomeMatchInfoNext objNext = null;
		Ws.WorkData.Mode.RoadToGlory.TeamWork oppTeam = null;	// 対戦相手のチーム情報

		float paddingTop = 0;	// 空白部分の大きさ
		float selfHeight = 0;	// 自分のサイズ

		// 一番上の部分
		if( stage.SecNo == stage.Secs.Count )	// 最終節
		{
			// TOP時点だけ表示
			objMove = GameObject.Instantiate(_objLoopItemTemp, _objLoopTop.transform, false);
			paddingTop = objMove.GetComponent<RectTransform>().rect.height;
		}
		foreach( var s in secOder)
		{
			// 該当チームを抜き出し
			foreach( var m in stage.Teams )
			{
				// The opponent is the team whose NpcId matches the section's NpcId. If none
				// matches, oppTeam keeps the value from the previous section.
				if( m.NpcId == s.NpcId)
				{
					// マスターが見つかるはず
					oppTeam = m;
					break;
				}
			}

			// The current section gets the tappable row. Its height and object are kept for
			// moveScroll. Its lock masks and open background start active, and moveScroll later
			// removes them.
			if( stage.SecNo == s.SecNo )
			{
				// 今回の対戦をタップ可能な情報を表示
				objMove = GameObject.Instantiate(_objLoopItem, _objLoopTop.transform, false);
				selfHeight = objMove.GetComponent<RectTransform>().rect.height;
				objMoveHome = objMove;
				objMatch = objMove.GetComponent<CRHomeMatchInfo>();
				eHome = objMatch._objLabelHome;
				eAway = objMatch._objLabelAway;
				eImgEmb = objMatch._imgRivalTeamEmblem;
				eText = objMatch._txtRivalTeamName;
				eTextMatch = objMatch._txtMatchTitle;

				// ロック中のマスク表示
				objMatch._objLockMask.SetActive(true);
				objMatch._objLockMaskSec.SetActive(true);
				objMatch._objLwfBgOpen.SetActive(true);

				// 相手順位
				objMatch._txtRivalRank.text = string.Format( Ws.TextResources.GetText("TXT_CR__00079"), oppTeam.Rank.ToString() );	// n位

				// 第1節は順位なし
				if( stage.SecNo == 1 )
				{
					objMatch._txtRivalRank.text = "-";
				}

				var stageData = Ws.MasterData.RgStage[stage.StageId];
				var scoutPoint = stageData.ConsumeGp;

				// キャンペーンにスカウトがあるかチェック
				// 1 : EXP
				// 2 : WP
				// 3 : スカウトポイントUP
				var objCam = validCampaigns.FirstOrDefault( msCampaign => msCampaign.CampaignCat == 3);

				// Only the first active campaign of category 3 changes the cost.
				if( objCam != null) {
					// あった
					scoutPoint = (uint)System.Math.Ceiling((float)(scoutPoint*objCam.Value1) / 100.0f);
					objMatch._txtNeedGp.text = scoutPoint.ToString();
				} else {
					objMatch._txtNeedGp.text = scoutPoint.ToString();
				}
			}
			else if( stage.SecNo > s.SecNo)
			{
				// Past section row. paddingTop is overwritten with this row's height, and all
				// three result labels are hidden before exactly one is shown.
				objMove = GameObject.Instantiate(_objLoopItemPrev, _objLoopTop.transform, false);
				paddingTop = objMove.GetComponent<RectTransform>().rect.height;
				objPrev = objMove.GetComponent<CRHomeMatchInfoPrev>();
				eHome = objPrev._objLabelHome;
				eAway= objPrev._objLabelAway;
				eImgEmb= objPrev._imgRivalTeamEmblem;
				eText= objPrev._txtRivalTeamName;
				eTextMatch= objPrev._txtMatchTitle;
				objPrev._objLabelWin.SetActive(false);
				objPrev._objLabelDraw.SetActive(false);
				objPrev._objLabelLose.SetActive(false);

				// 過去情報
				if(s != null)
				{
					// For a home match the player's score is HomeScore. For an away match the
					// scores swap, so the same comparison reads inversely. Example: away with
					// HomeScore 1 and AwayScore 2 shows 2 to 1 and the win label.
					if(s.IsHome)
					{
						// スコア
						objPrev._txtMyGoalCnt.text = s.HomeScore.ToString();
						objPrev._txtRivalGoalCnt.text = s.AwayScore.ToString();
						if(s.HomeScore > s.AwayScore)
						{
							objPrev._objLabelWin.SetActive(true);
						} else if(s.HomeScore < s.AwayScore) {
							objPrev._objLabelLose.SetActive(true);
						} else {
							objPrev._objLabelDraw.SetActive(true);
						}
					}
					else
					{
						// スコア
						objPrev._txtMyGoalCnt.text = s.AwayScore.ToString();
						objPrev._txtRivalGoalCnt.text = s.HomeScore.ToString();
						if(s.HomeScore > s.AwayScore)
						{
							objPrev._objLabelLose.SetActive(true);
						} else if(s.HomeScore < s.AwayScore) {
							objPrev._objLabelWin.SetActive(true);
						} else {
							objPrev._objLabelDraw.SetActive(true);
						}
					}
				}
				else
				{
					objPrev._objLabelDraw.SetActive(true);
					objPrev._txtMyGoalCnt.text = "0";
					objPrev._txtRivalGoalCnt.text = "0";
				}
				// スコア横の-
				objPrev._txtLabelScoreBar.text = "-";
			}
			else
			{
				// Future section row: it shows only the opponent, the venue and the title.
				objMove = GameObject.Instantiate(_objLoopItemNext, _objLoopTop.transform, false);
				paddingTop = objMove.GetComponent<RectTransform>().rect.height;
				objNext = objMove.GetComponent<CRHomeMatchInfoNext>();
				eHome = objNext._objLabelHome;
				eAway= objNext._objLabelAway;
				eImgEmb= objNext._imgRivalTeamEmblem;
				eText= objNext._txtRivalTeamName;
				eTextMatch= objNext._txtMatchTitle;
			}

			// 共通部分
			{
				// ホーム
				if(s.IsHome)
				{
					eHome.SetActive(true);
					eAway.SetActive(false);
				} else {
					eHome.SetActive(false);
					eAway.SetActive(true);
				}
				// チーム名
				eText.text = Ws.MasterData.Npc[Ws.MasterData.RgNpc[oppTeam.NpcId].NpcDeckId].NpcTeamName;
				// nn戦目
				eTextMatch.text = string.Format(Ws.TextResources.GetText("TXT_CR__00051"), s.SecNo);	// n節
				// 最終節か
				if(s.SecNo == stage.Secs.Count)
				{
					// The final section's title replaces the numbered section text.
					eTextMatch.text = Ws.TextResources.GetText("TXT_CR__00091");	// 最終節
				}

				// エンブレム
				eImgEmb.SetSpriteAndEnabled( spriteTeamEmb[oppTeam.NpcId] );
			}
		}

		// 全体LoopItem生成
		if(stage.SecNo == 1 || stage.SecNo == 2){
			// LoopItemの戦績を全体LoopItemの節に合わせる
			objMove = GameObject.Instantiate(_objLoopItemTemp, _objLoopTop.transform, false);
			paddingTop = objMove.GetComponent<RectTransform>().rect.height;
		}

		// 位置調整
		if( stage.SecNo == (uint)stage.Secs.Count )
		{
			StartCoroutine(moveScroll(objMoveHome, (uint)stage.Secs.Count- (stage.SecNo-2), wscCom, paddingTop, selfHeight));
		} else {
			StartCoroutine(moveScroll(objMoveHome, (uint)stage.Secs.Count- (stage.SecNo-1), wscCom, paddingTop, selfHeight));
		}

		_objBackButton.SetActive(true);
    }

	/// <summary>
	/// スクロールの位置を移動
	/// </summary>
	IEnumerator moveScroll(GameObject loopItem, uint secNo, WSCCommon wscCom, float nextObjectHeight, float nowObjectHeight)
	{
		// The short wait lets the layout group rebuild after the rows are instantiated, before
		// their sizes are read.
		yield return new WaitForSeconds (0.1f);

		VerticalLayoutGroup vLayout = _objLoopTop.GetComponent<VerticalLayoutGroup>();

		float viewArea = _scrMatchInfo.transform.GetComponent<RectTransform>().sizeDelta.y;// 現在見える領域
		float contentsHeight = _objLoopTop.transform.GetComponent<RectTransform>().sizeDelta.y;

		// 移動したい節の位置までスクロールを動かす
		float targetHeight = vLayout.padding.top + (nextObjectHeight + vLayout.spacing) * (secNo - 1f) + nowObjectHeight/2 - viewArea/2 ;
		// 通過する名前画像
		float targetHeightPrev = vLayout.padding.top + (nextObjectHeight + vLayout.spacing) * (secNo) + nowObjectHeight/2 - viewArea/2 ;

		// A negative offset would scroll above the content top, so both values are clamped to 0.
		if( targetHeight < 0) {targetHeight = 0;}
		if( targetHeightPrev < 0) {targetHeightPrev = 0;}

		// If the next row would fall past the scrollable end, the overshoot is dropped and the
		// scroll starts directly at the target.
		if( contentsHeight - viewArea/2  <
			vLayout.padding.top + (nextObjectHeight + vLayout.spacing) * (secNo))
		{
			// 見えないほうだったら通過してよし
			targetHeightPrev = targetHeight;
		}

		var lwfScr = loopItem.GetComponent<CRHomeMatchInfo>();

		// ScrollSec is a one-shot flag. The view opens one row further down and slides back in
		// steps of diff/20 every 0.01 seconds. The clamp sets the value exactly to targetHeight,
		// so the equality test ends the loop.
		if(CRDataManager.ScrollSec == true) {
			// 一度通過して移動
			// 過去情報を移動するのではなく、
			// スクロールを移動し、過去情報に移動したように見せる
			// targetHeightよりも移動を大きくすればよい

			_scrMatchInfo.content.anchoredPosition = new Vector2(_scrMatchInfo.content.anchoredPosition.x, targetHeightPrev);
			_cvgTop.alpha = 1.0f;

			var diff = targetHeightPrev - targetHeight;
			while(targetHeight != targetHeightPrev)
			{
				yield return new WaitForSeconds (0.01f);
				targetHeightPrev -= diff/20;
				if( targetHeight > targetHeightPrev)
				{
					targetHeightPrev = targetHeight;
				}
				_scrMatchInfo.content.anchoredPosition = new Vector2(_scrMatchInfo.content.anchoredPosition.x, targetHeightPrev);
			}

			// アニメーション
			LWFObject lwfInfoOpen = null;
			// The animation file name is the constant followed by the section position, and it
			// plays inside the row's open background.
			lwfInfoOpen = wscCom.startAnimeLwf( CRDataManager.CR_MAIN_OPEN_LWF_FILE + secNo, lwfScr._objLwfBgOpen, 512 );

			// SE鳴らす
			USnd.AudioManager.Play(SoundManager.SE_GC_FLASH1);
			// リール移動
			lwfInfoOpen.AddEventHandler("playCenter", (arg1, arg2) => {
				// ロック解除
				lwfScr._objLockMaskSec.SetActive(false);
				lwfScr._objLockMask.SetActive(false);

				// SE
				USnd.AudioManager.Play(SoundManager.SE_GC_EXP1);
			});
			lwfInfoOpen.AddEventHandler("playEnd", (arg1, arg2) => {
				// 表示を戻す
				lwfScr._objLwfBgOpen.SetActive(false);
			});

			// Clearing the flag makes later rebuilds take the immediate path below.
			CRDataManager.ScrollSec = false;	// 使ったので戻す
		} else {
			// ロック解除
			lwfScr._objLockMaskSec.SetActive(false);
			lwfScr._objLockMask.SetActive(false);
			lwfScr._objLwfBgOpen.SetActive(false);

			// 見せる
			_scrMatchInfo.content.anchoredPosition = new Vector2(_scrMatchInfo.content.anchoredPosition.x, targetHeight);
			_cvgTop.alpha = 1.0f;
		}
	}

	/// <summary>
	/// キックオフを行う
	/// </summary>
	public void	onClickKickOff()
	{
		// SE鳴らす
		USnd.AudioManager.Play(SoundManager.SE_SELECT);

		// マッチ情報
		MatchDataManager.SetMatchType( CSDEF.MATCH.TYPE.CHAMP_ROAD, 0, 0, 0, false);
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Ahead, "MatchBefore" );
	}

	/// <summary>
	/// ランキング
	/// </summary>
	public void	onClickRanking()
	{
		// SE鳴らす
		USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

		// The popup is activated before its ranking component starts its height coroutine.
		_imgPopUpRanking.gameObject.SetActive(true);
		StartCoroutine(_imgPopUpRanking.GetComponentInChildren<CRRankingBaseObj>().changeHeight());
	}

	/// <summary>
	/// 獲得ＷＰ
	/// </summary>
	public void	onClickRewardWp()
	{
		// SE鳴らす
		USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

		_imgPopUpRewardWp.gameObject.SetActive(true);

		var stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;
		if( CRDataManager.EventFlag == true)	// コラボフラグ
		{
			stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
		}

		// The popup object fills the reward list for the chosen stage in a coroutine.
		StartCoroutine(_objCRHomePopupObj.loopItemRewardWp(stage.StageId));
	}

	/// <summary>
	/// 得点別スカウトポイント
	/// </summary>
	public void onClickEpGacha()
	{
		// SE鳴らす
		USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);

		_imgPopUpEpGacha.gameObject.SetActive(true);

		var stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;

		if( CRDataManager.EventFlag == true)	// コラボフラグ
		{
			stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
		}

		// Same pattern as onClickRewardWp, using the scoring-bonus list.
		StartCoroutine(_objCRHomePopupObj.loopItemEpGacha(stage.StageId));
	}

	/// <summary>
	/// ステージ最初からやり直し
	/// </summary>
	public void	onClickReset()
	{
		StartCoroutine( doResetConfirm() );
	}

	/// <summary>
	/// ステージ最初からやり直し（確認-選択肢-API）
	/// </summary>
	private IEnumerator doResetConfirm() {
		// The flag blocks repeated taps while a reset is in progress, and OnClickHelp checks it
		// too.
		if( is_do_reset_confirm ) { yield break; }	// 二回目はスルー

		if( WebViewManager.IsWebViewOpen() ) { yield break; }	// WebView表示中なら何もしない

		_imgPopUpNormal.gameObject.SetActive( true );	// 通常ポップアップ表示

		is_do_reset_confirm = true;

		// リセットしてよいか確認
		{
			// result starts at -1, so anything except the OK id 1 counts as cancel.
			int result = -1;
			string title;
			string massage;

			title = Ws.TextResources.GetText("TXT_CR__00087");	// 最初から挑戦
			massage = Ws.TextResources.GetText("TXT_CR__00036")	+ "\n"	// 応援P
					+ Ws.TextResources.GetText("TXT_CR__00088")	+ "\n"	// をリセット
					+ "\n"
					+ Ws.TextResources.GetText("TXT_CR__00025") + "\n"	// 所属しているリーグ
					+ Ws.TextResources.GetText("TXT_CR__00095");	// 勝敗記録
			// 選択ダイアログ
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog( massage, DialogManager.TemplateType.CancelOk, title,
				(int id) => { result = id; } );

			// The coroutine waits until the dialog closes before reading result.
			yield return new WaitWhile( () => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });

			// 0:キャンセル 1:OK
			if ( result != 1 )
			{
				_imgPopUpNormal.gameObject.SetActive( false );	// 通常ポップアップ非表示
				is_do_reset_confirm = false;
				yield break;
			}
		}

		var stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;
		if( CRDataManager.EventFlag == true)	// コラボフラグ
		{
			stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
		}

		// リセット
		yield return WebApiManager.Request( new ResetStage { StageId = stage.StageId }, true );

		// リセットしたことを知らせる
		{
			string title;
			string massage;

			title = Ws.TextResources.GetText("TXT_CR__00086");	// リセット完了
			massage = Ws.TextResources.GetText("TXT_CR__00082")	+ "\n"
					+ Ws.TextResources.GetText("TXT_CR__00026");
			// 選択ダイアログ
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog( massage, DialogManager.TemplateType.OkOnly, title );

			yield return new WaitWhile( () => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
		}

		// After the completion dialog closes, the screen moves to league selection. The flag is
		// cleared only once the scene manager is no longer busy.
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Follow, "CRSelectLeague" );
		yield return new WaitWhile( () => { return SingletonMonoBehaviour<SceneManager>.Instance.IsBusy; });

		is_do_reset_confirm = false;

		_imgPopUpNormal.gameObject.SetActive( false );	// 通常ポップアップ非表示
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public void onClickBackScene()
	{
		// Ignores taps until loopItem has finished and shown the button.
		if(_objBackButton.activeInHierarchy == false){
			return;
		}
		// SE鳴らす
		USnd.AudioManager.Play(SoundManager.SE_CANCEL);
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Reset, "MTHome" );
	}


	/// <summary>
	/// 「？」ボタン
	/// </summary>
	public void OnClickHelp()
	{
		// Help is not opened while a dialog, the reset flow or the next-unlock dialog is active.
		if (SingletonMonoBehaviour<DialogManager>.Instance.IsActive() || is_do_reset_confirm || _bNextOpenDialog == true ) { return; }

		WebViewManager.OpenWebViewWcSite( Constants.Menu.Common.GetDetailHelpUrl( (uint) Constants.Menu.Common.HelpType.ROAD_TO_GLORY ), false );
	}

	/// <summary>
	/// 次の解放ボタン
	/// </summary>
	public void OnClickNextOpen()
	{
		// The flag is set here and cleared at the end of this same call.
		if ( WebViewManager.IsWebViewOpen() ) { return; }

		_bNextOpenDialog = true;
		var stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStage;

		if( CRDataManager.EventFlag == true)	// コラボフラグ
		{
			stage = Ws.WorkData.Work.Mode.RoadToGlory.CurrentStageEvent;
		}

		var master = Ws.MasterData.RgStage[stage.StageId];
		var count = Ws.MasterData.RgStage.Where(r => r.UnlockRgStageId == stage.StageId).Count();

		if(count > 0)
		{
			// The message uses the first stage unlocked by this one. An UnlockRankPrevStage of 1
			// selects the winning text, and any other value is formatted into the rank text.
			var masterNext = Ws.MasterData.RgStage.Where(r => r.UnlockRgStageId == stage.StageId).First();
			string title = Ws.TextResources.GetText("TXT_CR__00099");	// 次の解放条件
			string massage = string.Empty;
			if(masterNext.UnlockRankPrevStage == 1)
			{
				massage = Ws.TextResources.GetText("TXT_CR__00094");	// 優勝で解放
			} else {
				massage = string.Format(Ws.TextResources.GetText("TXT_CR__00093"), masterNext.UnlockRankPrevStage);	// n位以上で解放
			}
			// 選択ダイアログ
			SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog( massage, DialogManager.TemplateType.OkOnly, title );
		}
		_bNextOpenDialog = false;
	}
}
