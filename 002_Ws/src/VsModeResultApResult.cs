/*
 * Shows the AP breakdown at the end of a VS match, then animates the AP gauge, level-up and
 * rank-up, and the reward popup. init reads the result and pre-match data from Work and MasterData
 * and builds two lists: _lstApResult, which holds every AP line and bonus-challenge entry in
 * display order, and _lstAnimeList, which holds four LWF animations loaded in a fixed order.
 * playAnimation then walks those lists, adds each entry's AP into _addTotalAp, and Update writes
 * that total to the screen whenever it changes. init must finish before playAnimation starts,
 * because playAnimation reads both lists and the gauge list that init creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Ws;
using Ws.WorkData;
using Ws.TextureLoader;
using Ws.WorkData.Common;
using Ws.WorkData.Result.Common;
using USnd;

using AssetBundles;

public class VsModeResultApResult : MonoBehaviour {
	/// <summary>
	/// Kind of a _lstApResult entry. Normal entries only show their row and add AP,
	/// BonusChallengeTop is never activated by playAnimation, and My and Rival also wait for tweens
	/// and may start the clear effects.
	/// </summary>
	private enum ApResultType{
		Normal,
		BonusChallengeTop,
		BonusChallengeMy,
		BonusChallengeRival,
	}

	/// <summary>
	/// One step of the AP breakdown: the object to show, the AP it adds to the running total, and
	/// how playAnimation treats it.
	/// </summary>
	private class ApResult{
		public ApResult(GameObject targetObject, int addAp, ApResultType resultType) {
			this.ShowObject = targetObject;
			this.AddAp = addAp;
			this.ResultType = resultType;
		}

		public GameObject ShowObject { get; set; }
		public int AddAp { get; set; }
		public ApResultType ResultType { get; set; }
	}

	/// <summary>
	/// A loaded LWF animation, the object it plays under, its file name and its show height.
	/// playAnimation finds entries by LwfFileName, and playApUpAnime finds them by list index.
	/// </summary>
	private class ApResultAnime{
		public ApResultAnime(WSCCommon targetAnime, GameObject parentObject, string lwfFileName, int showHeight) {
			this.TargetAnime = targetAnime;
			this.ParentObject = parentObject;
			this.LwfFileName = lwfFileName;
			this.ShowHeight = showHeight;
		}
		public WSCCommon TargetAnime { get; set; }
		public GameObject ParentObject { get; set; }
		public string LwfFileName { get; set; }
		public int ShowHeight { get; set; }
	}

	public GameObject _objBonusChallengeAp;
	public GameObject _objMyBonusChallenge;
	public GameObject _objMyBonusItemIcon;
	public GameObject _objMyBonusClear;
	public GameObject _objMyBonusFailure;
	public GameObject _objMyBonusFailureImage;
	public GameObject _objRivalBonusChallenge;
	public GameObject _objRivalBonusItemIcon;
	public GameObject _objRivalBonusClear;
	public GameObject _objRivalBonusFailure;
	public GameObject _objRivalBonusFailureImage;
	public GameObject _objApResultTextTop;
	public GameObject _objApResultTextItem;
	public GameObject _objFooter;
	public GameObject _objMaxLv;
	public GameObject _objRankDown;
	public GameObject _objAnimeFullBpMatch;
	public GameObject _objAnimeApUp;
	public GameObject _objAnimeStadiumLevelUp;
	public GameObject _objAnimeStadiumRankUp;
	public GameObject _objLabelBonusChallenge;

	public Image _imgMySealingStamp;
	public Image _imgRivalSealingStamp;
	public Image _imgStadiumRank;

	public Image _imgMaterLeft1;
	public Image _imgMaterLeft2;
	public Image _imgMaterLeft3;
	public Image _imgMaterLeft4;
	public Image _imgMaterLeft5;
	public Image _imgMaterLeft6;
	public Image _imgMaterLeft7;
	public Image _imgMaterLeft8;
	public Image _imgMaterLeft9;
	public Image _imgMaterLeft10;
	public Image _imgMaterRight1;
	public Image _imgMaterRight2;
	public Image _imgMaterRight3;
	public Image _imgMaterRight4;
	public Image _imgMaterRight5;
	public Image _imgMaterRight6;
	public Image _imgMaterRight7;
	public Image _imgMaterRight8;
	public Image _imgMaterRight9;
	public Image _imgMaterRight10;
	public Text _txtMyBonusChallenge;
	public Text _txtMyBonusChallengeAp;
	public Text _txtRivalBonusChallenge;
	public Text _txtRivalBonusChallengeAp;
	public Text _txtFullBpMatchRate;
	public Text _txtTotalAp;
	public Text _txtStadiumLv;
	public Text _txtNowAp;
	public Text _txtNextAp;

	public GameObject _objMyNijiHousha;
	public GameObject _objMyNijiBubble;
	public GameObject _objMyMedalKiraGold;
	public GameObject _objMyMedalKiraGoldTween1;
	public GameObject _objMyMedalKiraGoldTween2;
	public GameObject _objMyMedalKiraGoldTween3;
	public GameObject _objMyMedalKiraSilver;
	public GameObject _objRivalNijiHousha;
	public GameObject _objRivalNijiBubble;
	public GameObject _objRivalMedalKiraGold;
	public GameObject _objRivalMedalKiraGoldTween1;
	public GameObject _objRivalMedalKiraGoldTween2;
	public GameObject _objRivalMedalKiraGoldTween3;
	public GameObject _objRivalMedalKiraSilver;

	public Button _btnSkip;


	/// <summary>
	/// Filled by init in display order: one entry per item in ApResult.Aps, then the
	/// bonus-challenge header, then the player's challenge, then the rival's challenge.
	/// </summary>
	private List<ApResult> _lstApResult = new List<ApResult>();
	/// <summary>
	/// init always adds four entries in this order: full BP match (0), AP up (1), stadium level-up
	/// (2), stadium rank-up (3). playApUpAnime depends on index 1.
	/// </summary>
	private List<ApResultAnime> _lstAnimeList = new List<ApResultAnime>();
	/// <summary>
	/// Running AP total that playAnimation adds to. _addTotalApPrev keeps the last value that
	/// Update wrote to _txtTotalAp, so the text and colour are rewritten only when the total
	/// changes.
	/// </summary>
	private int _addTotalAp;
	private int _addTotalApPrev;
	private bool _bResultSkip;
	private bool _bCanSkip;
	private bool _bResultSkip2;
	private bool _bCanSkip2;
	/// <summary>
	/// While this is true, Update still rewrites the total text but leaves its colour alone.
	/// </summary>
	private bool _bDispAll;
	/// <summary>
	/// Reward popup object that init receives. playAnimation fills its children by hierarchy path
	/// when a level-up or rank-up occurs.
	/// </summary>
	private GameObject _objStadiumRankUpRewardPopup;
	/// <summary>
	/// Ten left/right image pairs that form the AP gauge. They are built in init and passed to
	/// VsModeDataManager both to draw the gauge and to animate it.
	/// </summary>
	private List<VsModeDataManager.ApMater> _lstApMater;
	/// <summary>
	/// Set once by OnClickButtonOK. playAnimation waits on it before ending when a reward popup is
	/// shown.
	/// </summary>
	private bool _isClickButtonOK;
	private readonly string VS_MODE_FULL_BP_MATCH_LWF = "Match_ani_vsmd_strnk2_lwf";
	private readonly string VS_MODE_FULL_BP_MATCH_INFO = "Match_ani_vsmd_strnk2_info";
	private readonly string VS_MODE_AP_UP_LWF = "Match_ani_vsmd_strnk3_lwf";
	private readonly string VS_MODE_AP_UP_INFO = "Match_ani_vsmd_strnk3_info";
	private readonly string VS_MODE_STADIUM_LEVELUP_LWF = "Match_ani_vsmd_lvup_lwf";
	private readonly string VS_MODE_STADIUM_LEVELUP_INFO = "Match_ani_vsmd_lvup_info";
	private readonly string VS_MODE_STADIUM_RANKUP_LWF = "Match_ani_vsmd_strnk1_lwf";
	private readonly string VS_MODE_STADIUM_RANKUP_INFO = "Match_ani_vsmd_strnk1_info";
	private readonly string DUMMY_ICON_NAME = "dummy";

	// Use this for initialization
	void Awake(){
		// If the shader can't be found, the materials keep their current shaders. Because
		// sharedMaterial is assigned, the change applies to the material assets themselves, so
		// every renderer that uses them is affected, not only these objects.
		Shader particlesAdditive = Shader.Find("Mobile/Particles/Additive");
		if( particlesAdditive != null ){
			this._objMyMedalKiraGold.GetComponent<Renderer>().sharedMaterial.shader = particlesAdditive;
			this._objMyMedalKiraSilver.GetComponent<Renderer>().sharedMaterial.shader = particlesAdditive;
			this._objMyNijiHousha.GetComponent<Renderer>().sharedMaterial.shader = particlesAdditive;
			this._objMyNijiBubble.GetComponent<Renderer>().sharedMaterial.shader = particlesAdditive;
			this._objRivalMedalKiraGold.GetComponent<Renderer>().sharedMaterial.shader = particlesAdditive;
			this._objRivalMedalKiraSilver.GetComponent<Renderer>().sharedMaterial.shader = particlesAdditive;
			this._objRivalNijiHousha.GetComponent<Renderer>().sharedMaterial.shader = particlesAdditive;
			this._objRivalNijiBubble.GetComponent<Renderer>().sharedMaterial.shader = particlesAdditive;
		}
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// スキップ抜けてリザルト画面常駐のとき、UIが変わっているかもしれないので
		// ここで常に反映させる
		if( this._addTotalAp != this._addTotalApPrev ){
			// Storing the value first means later frames skip this block until _addTotalAp changes
			// again.
			this._addTotalApPrev = this._addTotalAp;
			this._txtTotalAp.text = this._addTotalAp.ToString();
			// A positive total gets a "+" prefix and a cyan colour (70/255, 1, 1), and a negative
			// total gets an orange-red colour (1, 60/255, 0). A total of zero shows "0" and keeps
			// its last colour. The existing alpha is kept, so any fade set elsewhere survives.
			if( this._addTotalAp > 0 ){
				this._txtTotalAp.text = "+" + this._txtTotalAp.text;
				if( this._bDispAll == false ){
					this._txtTotalAp.color = new Color( 70f/255f, 1f, 1f, this._txtTotalAp.color.a );
				}
			}else if( this._addTotalAp < 0 ){
				if( this._bDispAll == false ){
					this._txtTotalAp.color = new Color( 1f, 60f/255f, 0f, this._txtTotalAp.color.a );
				}
			}
		}

	}

	/// <summary>
	/// Coroutine that fills every label and list used by playAnimation. Data comes from Work.Result
	/// (this match) and Work.Before (stadium state), and it yields while the four LWF animations
	/// and two sprites load. The popup argument is only kept for playAnimation.
	/// </summary>
	public IEnumerator init(VsModeResultRewardInfo vsModeResultPopupObj) {
		this._objStadiumRankUpRewardPopup = vsModeResultPopupObj.gameObject;
		// The bonus-challenge label is shown only when there are three or fewer AP lines, for
		// example hidden with four entries.
		if (Work.Result.Mode.Vs.EndMatch.ApResult.Aps.Count > 3) {
			this._objLabelBonusChallenge.SetActive (false);
		}
		else {
			this._objLabelBonusChallenge.SetActive (true);
		}
		// Reused for the AP added by each bonus challenge. It is 0 when that challenge was not
		// cleared.
		int addApTemp = 0;
		foreach( StrKeyAndValueWork item in Work.Result.Mode.Vs.EndMatch.ApResult.Aps ){
			// Each AP line is a copy of the _objApResultTextItem template, parented under
			// _objApResultTextTop. The copy is stored with its AP value so playAnimation can show
			// it later and add the value to the total.
			GameObject newObj = GameObject.Instantiate( this._objApResultTextItem, this._objApResultTextTop.transform, false ) as GameObject;
			this._lstApResult.Add(new ApResult(newObj, item.Value, ApResultType.Normal) );

			VsModeResultApResultText resultText = newObj.GetComponent<VsModeResultApResultText>();
			resultText._txtResultLabel.text = TextResources.GetText( item.DispString.StrKey, false );
			resultText._txtResultAp.text = item.Value.ToString();
			// A positive value gets a "+" and the cyan colour, and a negative value gets the
			// orange-red colour, the same colours Update uses for the total. Zero keeps the
			// template's colour.
			if( item.Value > 0 ){
				resultText._txtResultAp.text = "+" + resultText._txtResultAp.text;
				resultText._txtResultAp.color = new Color( 70f/255f, 1f, 1f );
			}else if( item.Value < 0 ){
				resultText._txtResultAp.color = new Color( 1f, 60f/255f, 0f );
			}
		}

		// ボーナスチャレンジ(から始まるAP加算結果)
		this._lstApResult.Add(new ApResult(this._objBonusChallengeAp, 0, ApResultType.BonusChallengeTop) );

		// 自分のボーナスチャレンジ
		MasterVsChallenge msVsChallengeMy = MasterData.VsChallenge[Work.Result.Mode.Vs.EndMatch.BonusChallenge.SelfChallengeId];

		// All clear effects start hidden. playAnimation turns them on only if the player's
		// challenge was cleared.
		this._objMyNijiHousha.SetActive(false);
		this._objMyNijiBubble.SetActive(false);
		this._objMyMedalKiraSilver.SetActive(false);
		this._objMyMedalKiraGold.SetActive(false);
		this._objMyMedalKiraGoldTween1.SetActive(false);
		this._objMyMedalKiraGoldTween2.SetActive(false);
		this._objMyMedalKiraGoldTween3.SetActive(false);

		int SealIconIdMy = msVsChallengeMy.VsSealId;
		int SealSizeMy = 90;
		// Stamp size picked from VsSealId: 1 gives 120, 2 gives 110, 3 gives 100, and 4 or any
		// other id gives 90.
		switch( SealIconIdMy ){
		case 1:
			SealSizeMy = 120;
			break;
		case 2:
			SealSizeMy = 110;
			break;
		case 3:
			SealSizeMy = 100;
			break;
		case 4:
			SealSizeMy = 90;
			break;
		}

		// The sprite arrives through a callback. If the challenge was cleared, the stamp is drawn
		// by the SpriteRenderer and the Image is disabled. Otherwise the Image draws it at
		// SealSizeMy by SealSizeMy, with the renderer off.
		SealingStampIconAgent.ExecSprite( (Sprite tex ) => {
			if (Work.Result.Mode.Vs.EndMatch.BonusChallenge.SelfChallengeFlag) {
				this._imgMySealingStamp.enabled = false;
				this._imgMySealingStamp.GetComponent<SpriteRenderer> ().enabled = true;
				this._imgMySealingStamp.GetComponent<SpriteRenderer> ().sprite = tex;
				// Scales the sprite so its world width matches the stamp size. For example, with
				// size 110, a rect width of 220 and 100 pixels per unit, the scale is 110 / 220 *
				// 100 = 50.
				float scale = SealSizeMy / tex.rect.width * tex.pixelsPerUnit;
				this._imgMySealingStamp.GetComponent<RectTransform> ().localScale = new Vector3 (scale, scale, this._imgMySealingStamp.GetComponent<RectTransform> ().localScale.z);

			} else {
				// sizeDelta sets the Image rect directly, so no scale is needed on this branch.
				this._imgMySealingStamp.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SealSizeMy, SealSizeMy);
				this._imgMySealingStamp.GetComponent<SpriteRenderer>().enabled = false;
				this._imgMySealingStamp.SetSpriteAndEnabled (tex);
			}
		}, (uint)SealIconIdMy, LocalSaveData.LoadLanguage () );
		// Base AP for the player's challenge. It is raised by ScarfApBonusRate percent when any
		// scarves were used. For example, 200 with a rate of 50 gives 200 * 150 / 100 = 300. The
		// text turns green when the bonus applies and brown when it does not.
		uint bonusApMy = Work.Result.Mode.Vs.EndMatch.BonusChallenge.SelfChallengeAp;

		this._objMyBonusItemIcon.SetActive(false);
		if ( Work.Result.Mode.Vs.EndMatch.BonusChallenge.SelfChallengeScarfNum > 0 ) {
			this._objMyBonusItemIcon.SetActive(true);
			bonusApMy = (uint)(bonusApMy * (100 + Work.Mode.Vs.ScarfApBonusRate) / 100);
			this._txtMyBonusChallengeAp.color = new Color(44f/255f, 190f/255f, 58f/255f);
		} else {
			this._txtMyBonusChallengeAp.color = new Color(62f/255f, 34f/255f, 20f/255f);
		}
		this._txtMyBonusChallengeAp.text = "+" + bonusApMy.ToString();

		int normaValueMy = msVsChallengeMy.NormaValue;
		// The master Name is used as a format string, with NormaValue filling its placeholder.
		this._txtMyBonusChallenge.text = string.Format(msVsChallengeMy.Name, normaValueMy );
		this._objMyBonusClear.SetActive(false);
		this._objMyBonusFailureImage.SetActive(false);
		this._objMyBonusFailure.SetActive(false);
		// The displayed "+" amount always shows the possible bonus, but the list entry adds it to
		// the total only if the challenge was cleared.
		if( Work.Result.Mode.Vs.EndMatch.BonusChallenge.SelfChallengeFlag == true ){
			addApTemp = (int)bonusApMy;
		} else {
			addApTemp = 0;
		}
		this._objMyBonusChallenge.SetActive(true);
		this._lstApResult.Add(new ApResult(this._objMyBonusChallenge, addApTemp, ApResultType.BonusChallengeMy) );

		// 相手のボーナスチャレンジ
		MasterVsChallenge msVsChallengeRival = MasterData.VsChallenge[Work.Result.Mode.Vs.EndMatch.BonusChallenge.RivalChallengeId];

		// The rival's challenge repeats the player's steps above, using the rival fields and
		// objects.
		this._objRivalNijiHousha.SetActive(false);
		this._objRivalNijiBubble.SetActive(false);
		this._objRivalMedalKiraSilver.SetActive(false);
		this._objRivalMedalKiraGold.SetActive(false);
		this._objRivalMedalKiraGoldTween1.SetActive(false);
		this._objRivalMedalKiraGoldTween2.SetActive(false);
		this._objRivalMedalKiraGoldTween3.SetActive(false);

		int SealIconIdRival = msVsChallengeRival.VsSealId;
		int SealSizeRival = 90;
		switch( SealIconIdRival ){
		case 1:
			SealSizeRival = 120;
			break;
		case 2:
			SealSizeRival = 110;
			break;
		case 3:
			SealSizeRival = 100;
			break;
		case 4:
			SealSizeRival = 90;
			break;
		}

		SealingStampIconAgent.ExecSprite( (Sprite tex ) => {
			if (Work.Result.Mode.Vs.EndMatch.BonusChallenge.RivalChallengeFlag) {
				this._imgRivalSealingStamp.enabled = false;
				this._imgRivalSealingStamp.GetComponent<SpriteRenderer> ().enabled = true;
				this._imgRivalSealingStamp.GetComponent<SpriteRenderer> ().sprite = tex;
				float scale = SealSizeRival / tex.rect.width * tex.pixelsPerUnit;
				this._imgRivalSealingStamp.GetComponent<RectTransform> ().localScale = new Vector3 (scale, scale, this._imgRivalSealingStamp.GetComponent<RectTransform> ().localScale.z);
			} else {
				this._imgRivalSealingStamp.GetComponent<RectTransform> ().sizeDelta = new Vector2 (SealSizeRival, SealSizeRival);
				this._imgRivalSealingStamp.GetComponent<SpriteRenderer>().enabled = false;
				this._imgRivalSealingStamp.SetSpriteAndEnabled (tex);
			}
		}, (uint)SealIconIdRival, LocalSaveData.LoadLanguage () );
		uint bonusApRival = Work.Result.Mode.Vs.EndMatch.BonusChallenge.RivalChallengeAp;

		this._objRivalBonusItemIcon.SetActive(false);
		if ( Work.Result.Mode.Vs.EndMatch.BonusChallenge.RivalChallengeScarfNum > 0 ) {
			this._objRivalBonusItemIcon.SetActive(true);
			// Same scarf rule as the player's bonus: the AP is raised by ScarfApBonusRate percent
			// when RivalChallengeScarfNum is above zero.
			bonusApRival = (uint)(bonusApRival * (100 + Work.Mode.Vs.ScarfApBonusRate) / 100);
			this._txtRivalBonusChallengeAp.color = new Color(44f/255f, 190f/255f, 58f/255f);
		} else {
			this._txtRivalBonusChallengeAp.color = new Color(62f/255f, 34f/255f, 20f/255f);
		}
		this._txtRivalBonusChallengeAp.text = "+" + bonusApRival.ToString();

		int normaValueRival = msVsChallengeRival.NormaValue;
		this._txtRivalBonusChallenge.text = string.Format(msVsChallengeRival.Name, normaValueRival );
		this._objRivalBonusClear.SetActive(false);
		this._objRivalBonusFailureImage.SetActive(false);
		this._objRivalBonusFailure.SetActive(false);
		if( Work.Result.Mode.Vs.EndMatch.BonusChallenge.RivalChallengeFlag == true ){
			addApTemp = (int)bonusApRival;
		} else {
			addApTemp = 0;
		}
		this._objRivalBonusChallenge.SetActive(true);
		// The rival entry is added last, so it is shown after the player's challenge.
		this._lstApResult.Add(new ApResult(this._objRivalBonusChallenge, addApTemp, ApResultType.BonusChallengeRival) );

		// 満載ボーナス
		this._txtFullBpMatchRate.gameObject.SetActive(false);

		// 現在のスタジアムランク・レベル取得
		uint stadiumRank = Work.Before.Mode.Vs.User.VsStadiumRank;
		// The rank-down object is shown when the user did not level up and the stadium rank is
		// above 1. At rank 1 it stays hidden.
		if( Work.Before.Mode.Vs.User.IsLvUp == false && stadiumRank > 1 ){
			this._objRankDown.SetActive(true);
		} else {
			this._objRankDown.SetActive(false);
		}

		StadiumRankIconAgent.ExecSprite( (Sprite tex ) => {
			this._imgStadiumRank.SetSpriteAndEnabled(tex);
		}, stadiumRank );
		uint stadiumLv = Work.Before.Mode.Vs.User.VsStadiumLv;
		this._txtStadiumLv.text = string.Format( TextResources.GetText("TXT_VM__00008",false), stadiumLv );
		// First throws if no master row matches the current rank and level. This row supplies
		// NextAp, the gauge maximum.
		MasterVsStadiumRankLv msVsStadiumRankLv = MasterData.VsStadiumRankLv.First( (ms) => { return ms.VsStadiumRank == stadiumRank && ms.VsStadiumLv == stadiumLv; } );
		uint nowAp = Work.Before.Mode.Vs.User.Ap;
		this._txtNowAp.text = nowAp.ToString();
		uint nextAp = msVsStadiumRankLv.NextAp;
		// These labels show the pre-match state. playAnimation rewrites them after the gauge
		// moves.
		this._txtNextAp.text = "/" + nextAp.ToString();

		// ゲージを溜める
		// ※先にすることで後の加算処理で反映されるようにする
		this._lstApMater = new List<VsModeDataManager.ApMater>(){
			new VsModeDataManager.ApMater(this._imgMaterLeft1, this._imgMaterRight1),
			new VsModeDataManager.ApMater(this._imgMaterLeft2, this._imgMaterRight2),
			new VsModeDataManager.ApMater(this._imgMaterLeft3, this._imgMaterRight3),
			new VsModeDataManager.ApMater(this._imgMaterLeft4, this._imgMaterRight4),
			new VsModeDataManager.ApMater(this._imgMaterLeft5, this._imgMaterRight5),
			new VsModeDataManager.ApMater(this._imgMaterLeft6, this._imgMaterRight6),
			new VsModeDataManager.ApMater(this._imgMaterLeft7, this._imgMaterRight7),
			new VsModeDataManager.ApMater(this._imgMaterLeft8, this._imgMaterRight8),
			new VsModeDataManager.ApMater(this._imgMaterLeft9, this._imgMaterRight9),
			new VsModeDataManager.ApMater(this._imgMaterLeft10, this._imgMaterRight10),
		};
		// Draws the starting gauge for nowAp out of nextAp on the ten image pairs.
		VsModeDataManager.createApMater(nextAp, nowAp, this._lstApMater );
		
		// AP加算アニメーション用のリストを組み立て
		// フルBPマッチアニメ
		WSCCommon animeFullBpMatch = new WSCCommon();
		// Each load finishes before the next begins, and the order of these Add calls sets the
		// list indexes used later.
		yield return StartCoroutine(animeFullBpMatch.loadAnimeLwf (VsModeDataManager.VS_MODE_MAIN_BUNDLE, this.VS_MODE_FULL_BP_MATCH_LWF, this.VS_MODE_FULL_BP_MATCH_INFO));
		// The numbers passed here (128, 512, 256, 512) are stored as ShowHeight and handed to
		// startAnimeLwf when each animation is started.
		this._lstAnimeList.Add (new ApResultAnime (animeFullBpMatch, this._objAnimeFullBpMatch, this.VS_MODE_FULL_BP_MATCH_LWF, 128));

		//AP獲得アニメ
		WSCCommon animeApUp = new WSCCommon();
		yield return StartCoroutine(animeApUp.loadAnimeLwf (VsModeDataManager.VS_MODE_MAIN_BUNDLE, this.VS_MODE_AP_UP_LWF, this.VS_MODE_AP_UP_INFO));
		this._lstAnimeList.Add (new ApResultAnime( animeApUp, this._objAnimeApUp, this.VS_MODE_AP_UP_LWF, 512 ));

		// レベルアップアニメ
		WSCCommon animeStadiumLevelup = new WSCCommon();
		// The level-up and rank-up animations come from the bundle named with a "_sub" suffix. The
		// first two come from the main bundle.
		yield return StartCoroutine(animeStadiumLevelup.loadAnimeLwf (VsModeDataManager.VS_MODE_MAIN_BUNDLE + "_sub", this.VS_MODE_STADIUM_LEVELUP_LWF, this.VS_MODE_STADIUM_LEVELUP_INFO));
		this._lstAnimeList.Add (new ApResultAnime( animeStadiumLevelup, this._objAnimeStadiumLevelUp, this.VS_MODE_STADIUM_LEVELUP_LWF, 256 ));

		// ランクアップアニメ
		WSCCommon animeStadiumRankup = new WSCCommon();
		yield return StartCoroutine(animeStadiumRankup.loadAnimeLwf (VsModeDataManager.VS_MODE_MAIN_BUNDLE + "_sub", this.VS_MODE_STADIUM_RANKUP_LWF, this.VS_MODE_STADIUM_RANKUP_INFO));
		this._lstAnimeList.Add (new ApResultAnime( animeStadiumRankup, this._objAnimeStadiumRankUp, this.VS_MODE_STADIUM_RANKUP_LWF, 512 ));

		//クリアマーク
		AssetBundleLoadAssetOperation asyncClear = AsBundleManager.LoadAssetAsync (VsModeDataManager.VS_MODE_MAIN_BUNDLE_SUB, "VS_img_KRS_CLEAR_m", typeof(Sprite));
		if (asyncClear != null) {
			yield return StartCoroutine (asyncClear);
			Sprite sprite = asyncClear.GetAssetSprite ();
			this._objMyBonusClear.GetComponent<Image> ().sprite = sprite;
			this._objRivalBonusClear.GetComponent<Image> ().sprite = sprite;
			// The sub bundle is unloaded after each sprite, so the failure-mark load below goes
			// through the bundle manager again.
			AsBundleManager.UnloadAssetBundle (VsModeDataManager.VS_MODE_MAIN_BUNDLE_SUB);
		}

		// 失敗マーク
		AssetBundleLoadAssetOperation asyncFailed = AsBundleManager.LoadAssetAsync (VsModeDataManager.VS_MODE_MAIN_BUNDLE_SUB, "VS_img_TAB_FAILED", typeof(Sprite));
		if (asyncFailed != null) {
			yield return StartCoroutine (asyncFailed);
			Sprite sprite = asyncFailed.GetAssetSprite ();
			this._objMyBonusFailureImage.GetComponent<Image> ().sprite = sprite;
			this._objRivalBonusFailureImage.GetComponent<Image> ().sprite = sprite;
			AsBundleManager.UnloadAssetBundle (VsModeDataManager.VS_MODE_MAIN_BUNDLE_SUB);
		}
	}
	
	//------リザルトパート1------

	// パート1の表示
	public IEnumerator playAnimation() {
		//順番にAPの増減と項目表示をしていく
		foreach (ApResult obj in this._lstApResult) {
			// The BonusChallengeTop entry is only added to the total (it adds 0). Its object is
			// never shown here.
			if (obj.ShowObject != null && obj.ResultType != ApResultType.BonusChallengeTop ) {
				obj.ShowObject.SetActive(true);
			}
			// Update sees this change on the next frame and refreshes the total label, so the
			// total grows one entry at a time.
			this._addTotalAp+= obj.AddAp;
			// Only the two bonus-challenge entries wait. For each, it waits for the entry's tween
			// to stop, and if that challenge was cleared it turns on the effects and clear mark,
			// then waits for the clear-mark tween to stop.
			switch( obj.ResultType ){
				case ApResultType.BonusChallengeMy:
					yield return new WaitWhile( () => { bool b = true; return this._objMyBonusChallenge.GetComponent<TweenManager>().bMoving == b; } );
					if( Work.Result.Mode.Vs.EndMatch.BonusChallenge.SelfChallengeFlag ){
						this._objMyNijiHousha.SetActive(true);
						this._objMyNijiBubble.SetActive(true);
						this._objMyMedalKiraSilver.SetActive(true);
						this._objMyMedalKiraGold.SetActive(true);
						this._objMyMedalKiraGoldTween1.SetActive(true);
						this._objMyMedalKiraGoldTween2.SetActive(true);
						this._objMyMedalKiraGoldTween3.SetActive(true);

						this._objMyBonusClear.SetActive(true);
						this._objMyBonusFailureImage.SetActive(false);
						this._objMyBonusFailure.SetActive(false);
						yield return new WaitWhile( () => { bool b = true; return this._objMyBonusClear.GetComponent<TweenManager>().bMoving == b; } );
					}
					break;
				case ApResultType.BonusChallengeRival:
					yield return new WaitWhile( () => { bool b = true; return this._objRivalBonusChallenge.GetComponent<TweenManager>().bMoving == b; } );
					if( Work.Result.Mode.Vs.EndMatch.BonusChallenge.RivalChallengeFlag ){
						this._objRivalNijiHousha.SetActive(true);
						this._objRivalNijiBubble.SetActive(true);
						this._objRivalMedalKiraSilver.SetActive(true);
						this._objRivalMedalKiraGold.SetActive(true);
						this._objRivalMedalKiraGoldTween1.SetActive(true);
						this._objRivalMedalKiraGoldTween2.SetActive(true);
						this._objRivalMedalKiraGoldTween3.SetActive(true);
						this._objRivalBonusClear.SetActive(true);
						this._objRivalBonusFailureImage.SetActive(false);
						this._objRivalBonusFailure.SetActive(false);
						yield return new WaitWhile( () => { bool b = true; return this._objRivalBonusClear.GetComponent<TweenManager>().bMoving == b; } );
					}
					break;
			}

			// Waits one frame between entries, even for Normal entries, so each one is shown in
			// its own frame.
			yield return null;
		}
		//大連続アニメ<
		if (Work.Result.Mode.Vs.EndMatch.MaterialNum == 5) {
			// Runs only when MaterialNum is exactly 5. The full BP match animation is found by
			// file name, and its "startBp" event plays the sound and shows the rate text.
			foreach( ApResultAnime anime in this._lstAnimeList ){
				if( anime.LwfFileName == this.VS_MODE_FULL_BP_MATCH_LWF){
					anime.ParentObject.SetActive(true);
					LWFObject lwf = null;
					lwf = anime.TargetAnime.startAnimeLwf (anime.LwfFileName, anime.ParentObject, anime.ShowHeight);
					lwf.lwf.AddEventHandler( "startBp", (LWF.Movie movie, LWF.Button button) => {
						USnd.AudioManager.Play( Ws.SoundManager.SE_RM_FIRE01, -1f );
						this._txtFullBpMatchRate.gameObject.SetActive(true);
					});
				}
			}
			//1.5秒待つ
			yield return new WaitForSeconds(1.5f);
		}
		//大連続アニメ>
		//SkipしてもApが正常表示される
		this._txtTotalAp.text = this._addTotalAp.ToString();
		// Writes the final total directly, so the label and its colour are correct even if Update
		// has not run since the last addition.
		if( this._addTotalAp > 0 ){
			this._txtTotalAp.text = "+" + this._txtTotalAp.text;
			this._txtTotalAp.color = new Color( 70f/255f, 1f, 1f );
		}else if( this._addTotalAp < 0 ){
			this._txtTotalAp.color = new Color( 1f, 60f/255f, 0f );
		}

		//１項目
		uint stadiumRank = Work.Before.Mode.Vs.User.VsStadiumRank;
		uint stadiumLv = Work.Before.Mode.Vs.User.VsStadiumLv;
		// Looks up the same master row as init, from the same Work.Before rank and level, to get
		// NextAp again.
		MasterVsStadiumRankLv master = MasterData.VsStadiumRankLv.First( ms => { return ms.VsStadiumRank == stadiumRank && ms.VsStadiumLv == stadiumLv; } );
		int nextAp = (int)master.NextAp;
		int nowAp = (int)Work.Before.Mode.Vs.User.Ap;
		int difAp = this._addTotalAp;
		// The gauge start point is the user's Ap minus the total just added. For example, an Ap of
		// 1200 and a total of +300 give befAp 900, so the gauge moves from 900 to 1200.
		int befAp = nowAp - difAp;
		
		//AP獲得アニメ発動
		if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumLvFlag == false &&
			Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumRankFlag == false ){
			// The AP-up animation plays only when there was neither a level-up nor a rank-up.
			yield return StartCoroutine(this.playApUpAnime());
		}
		yield return new WaitForSeconds(0.5f);
		// ゲージが変動するコルーチンの開始
		bool bLvUp = false;
		bool brankUp = false;
		// If both flags are set, only the level-up is passed to the gauge coroutine. The rank-up
		// animation below still plays when its flag is set.
		if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumLvFlag ){
			bLvUp = true;
		} else if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumRankFlag ){
			brankUp = true;
		}

		// Waits until the gauge animation coroutine has finished.
		yield return StartCoroutine(VsModeDataManager.updateApMater(nextAp, befAp, nowAp, this._lstApMater, bLvUp, brankUp ));
		// ゲージが変動するコルーチンの終了

		//ここから順番に上がる
		this._addTotalAp = 0;
		// Both values are set to 0 together, so Update sees no change and the total label keeps
		// the last number written above.
		this._addTotalApPrev = 0;
		//レベルアップ
		if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumLvFlag == true ){
			foreach( ApResultAnime anime in this._lstAnimeList ){
				if( anime.LwfFileName == this.VS_MODE_STADIUM_LEVELUP_LWF){
					// The level-up animation is found by file name. Its "postLoad" event plays the
					// level-up sound and rewrites the level, next-AP and current-AP labels.
					anime.ParentObject.SetActive(true);
					LWFObject lwf = null;
					lwf = anime.TargetAnime.startAnimeLwf (anime.LwfFileName, anime.ParentObject, anime.ShowHeight);
					lwf.lwf.AddEventHandler( "postLoad", (LWF.Movie movie, LWF.Button button) => {
						USnd.AudioManager.Play( Ws.SoundManager.SE_LEVEL_UP, -1f );
						//色々調整
						this._txtStadiumLv.text = string.Format( TextResources.GetText("TXT_VM__00008",false), stadiumLv);
						this._txtNextAp.text = string.Format( TextResources.GetText("TXT_VM__00002",false), nextAp);
						this._txtNowAp.text = nowAp.ToString();
					});
				}
			}
			// Fixed wait for the level-up animation, after which every gauge image is turned back
			// on.
			yield return new WaitForSeconds(3.5f);
			foreach (VsModeDataManager.ApMater target in this._lstApMater) {
				target.ImageMaterLeft.enabled = true;
				target.ImageMaterRight.enabled = true;
			}
		}

		//ランクアップ
		if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumRankFlag == true ){
			foreach( ApResultAnime anime in this._lstAnimeList ){
				if( anime.LwfFileName == this.VS_MODE_STADIUM_RANKUP_LWF){
					Sprite loadTexture = null;
					// The icon for the next rank (stadiumRank + 1) is requested first. The loop
					// waits until the callback has stored it, so the "sense" event below has a
					// sprite to show.
					StadiumRankIconAgent.ExecSprite( (Sprite tex ) => {
						loadTexture = tex;
					}, stadiumRank + 1);
					yield return new WaitWhile( () => loadTexture == null );

					anime.ParentObject.SetActive(true);
					LWFObject lwf = null;
					lwf = anime.TargetAnime.startAnimeLwf (anime.LwfFileName, anime.ParentObject, anime.ShowHeight);
					bool bRankUpLwfEnd = false;
					//SE
					lwf.lwf.AddEventHandler( "sense", (LWF.Movie movie, LWF.Button button) => {
						USnd.AudioManager.Play( Ws.SoundManager.SE_LB_SENSE, -1f );
						//色々調整
						this._imgStadiumRank.SetSpriteAndEnabled(loadTexture);
						this._txtStadiumLv.text = string.Format( TextResources.GetText("TXT_VM__00008",false), stadiumLv);
						this._txtNextAp.text = string.Format( TextResources.GetText("TXT_VM__00002",false), nextAp);
						this._txtNowAp.text = nowAp.ToString();
						bRankUpLwfEnd = true;
					});
					//LWFの完了を監視
					yield return new WaitWhile( () => !bRankUpLwfEnd );
				}
			}
			// Extra fixed wait after the rank-up animation has reached its "sense" event.
			yield return new WaitForSeconds(4.0f);
		}
		//AP表記が正常表示される
		this._txtStadiumLv.text = string.Format( TextResources.GetText("TXT_VM__00008",false), stadiumLv);
		this._txtNextAp.text = string.Format( TextResources.GetText("TXT_VM__00002",false), nextAp);
		//レベルアップによって表示が変るはずなのでAPを表示し直す
		this._txtNowAp.text = nowAp.ToString();

		// The reward popup is filled and shown only after a level-up or a rank-up. Without either,
		// the coroutine ends here.
		if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumLvFlag == true ||
		    Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumRankFlag == true ){
			// This Image is looked up once, before the loop, and is captured by the item-icon
			// callback below.
			Image imageIcon = this._objStadiumRankUpRewardPopup.transform.FindChild( "BaseBoardGold/Back/IconFrame/Image" ).GetComponent<Image>();
			foreach(RewardPopupWork reward in Work.Result.Loader.RewardPopups){
				// Only the first popup entry with this id is handled, because the break below ends
				// the loop. The reward comes from the master row's LvRewardGroupId. If no reward
				// matches, the texts are left unchanged.
				if( reward.Id == CSDEF.RESULT_LOADER.REWARDPOPUPID.VSMODE_RESULTAPWIN){
					MasterVsStadiumRankLv temp = MasterData.VsStadiumRankLv.First( ( ms ) => { return ms.VsStadiumRank == stadiumRank && ms.VsStadiumLv == stadiumLv; } );
					MasterReward rewardLv = MasterData.Reward.FirstOrDefault( a => a.RewardGroupId == temp.LvRewardGroupId );
					if( rewardLv != null ){
						SharedItemIconAgent.ExecSprite( (Sprite tex ) => {
							imageIcon.SetSpriteAndEnabled(tex);
						}, rewardLv.RewardCat1Id, rewardLv.RewardCat2Id, rewardLv.RewardCat3Id, false );
						VsModeResultApResult sv = this;
						// sv is the same component as this, and the callback uses it to reach the
						// popup.
						VsPlayerCardIconAgent.ExecSprite( (Sprite loadTexture ) => { 
							ExtImage.SetSpriteAndEnabled( sv._objStadiumRankUpRewardPopup.transform.FindChild("BaseBoardGold/Back/Stadium/StadiumRank").GetComponent<Image>(), loadTexture );} , temp.RankCardImageName, "60_assist" );
						this._objStadiumRankUpRewardPopup.transform.FindChild("BaseBoardGold/Back/Stadium/StadiumRankNum").GetComponent<Text>().text = stadiumRank.ToString();
						//回数
						MasterVsStadiumRankLv tempCnt = MasterData.VsStadiumRankLv.FirstOrDefault();
						int countWin = 0;
						int countLose = 0;
						//Lv Win
						if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumLvFlag == true ){
							// Win count for a level-up: levels 1 through the number of rows in
							// this rank are visited in order. The loop stops at the first level
							// with WinRewardFlag false and skips levels with group id 0. For
							// example, flags true, true, false with nonzero groups give countWin
							// 2.
							int maxWin = MasterData.VsStadiumRankLv.Count( ms => { return ms.VsStadiumRank == stadiumRank; } );
							for( int i=1; i <= maxWin; i++ ){
								tempCnt = MasterData.VsStadiumRankLv.FirstOrDefault( (ms) => { return ms.VsStadiumRank == stadiumRank && ms.VsStadiumLv == i; } );
								if( tempCnt.WinRewardFlag == false ){ break; }
								if( tempCnt.WinRewardGroupId == 0 ){ continue; }
								// Level 1 sets the count to 1 instead of adding to it.
								if( tempCnt.VsStadiumLv == 1 ){
									countWin = 1;
								} else {
									++countWin;
								}
							}
						}
						//Rank Lose
						if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumRankFlag == true ){
							// Lose count for a rank-up: it visits each rank's level-1 row, from
							// rank 1 up to the number of level-1 rows. It uses the same
							// stop-on-false and skip-on-zero rules as the win count, and adds one
							// per counted rank.
							int maxLose = MasterData.VsStadiumRankLv.Count( ms => { return ms.VsStadiumLv == 1; } );
							for( int i=1; i <= maxLose; i++ ){
								tempCnt = MasterData.VsStadiumRankLv.FirstOrDefault( (ms) => { return ms.VsStadiumRank == i && ms.VsStadiumLv == 1; } );
								if( tempCnt.WinRewardFlag == false ){ break; }
								if( tempCnt.WinRewardGroupId == 0 ){ continue; }
								++countLose;
							}
						}

						if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumLvFlag == true ){
							this._objStadiumRankUpRewardPopup.transform.FindChild("BaseBoardGold/Back/Win/WinNum").GetComponent<Text>().text = countWin.ToString();
						}
						if( Work.Result.Mode.Vs.EndMatch.ApResult.AddVsStadiumRankFlag == true ){
							this._objStadiumRankUpRewardPopup.transform.FindChild("BaseBoardGold/Back/Lose/LoseNum").GetComponent<Text>().text = countLose.ToString();
						}
						this._objStadiumRankUpRewardPopup.transform.FindChild("BaseBoardGold/Back/IconFrame/HinName/HinNumber").GetComponent<Text>().text = TextResources.GetText(rewardLv.Name, false);
						break;
					}
				}
			}
			// The popup block is shown even if no matching reward was found. The coroutine then
			// waits until OnClickButtonOK has set _isClickButtonOK.
			this._objStadiumRankUpRewardPopup.transform.FindChild("BaseBoardGold/RewardPopupBlock(Clone)").gameObject.SetActive(true);
			//OK押されるまでステイ
			yield return new WaitWhile( () => !this._isClickButtonOK );
		}

		yield break;
	}

	// AP獲得のアニメーションを行う
	private IEnumerator playApUpAnime() {
		// Index 1 is the AP-up animation, because of the order used in init.
		this._lstAnimeList[1].ParentObject.SetActive (true);
		LWFObject lwf = null;
		lwf = this._lstAnimeList [1].TargetAnime.startAnimeLwf (this._lstAnimeList [1].LwfFileName, this._lstAnimeList [1].ParentObject, this._lstAnimeList [1].ShowHeight);
		USnd.AudioManager.Play (Ws.SoundManager.SE_GC_GHEER2, -1f);
		// Once the animation is loaded, the "audi" child movie stops on a frame picked from the
		// total: frame 1 below 1000, frame 2 below 5000, otherwise frame 3. For example, a total
		// of 4200 shows frame 2.
		lwf.lwf.rootMovie.AddEventHandler ("postLoad", (LWF.Movie movie) => {
			LWF.Movie ani = lwf.lwf.rootMovie["audi"];
			if( this._addTotalAp < 1000 ) {
				ani.GotoAndStop(1);
			} else if( this._addTotalAp < 5000 ) {
				ani.GotoAndStop(2);
			} else {
				ani.GotoAndStop(3);
			}
		});
		yield break;
	}

	//ボタン押された時
	public void OnClickButtonOK(){
		// Only the first click plays the sound and sets the flag. Later clicks do nothing.
		if (this._isClickButtonOK == false) {
			//SE
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK, -1f);
			//ボタンクリック
			this._isClickButtonOK = true;
		}
	}

	// 結果スキップ用ボタン
	public void OnResultSkip() {
		// Each skip flag is set only after its matching canSkipCheck coroutine has enabled it, so
		// taps before then are ignored.
		if( this._bCanSkip == true ){
			this._bResultSkip = true;
		}
		if( this._bCanSkip2 == true ){
			this._bResultSkip2 = true;
		}
	}

	// スキップ可能かのチェック
	public IEnumerator canSkipCheck() {
		// Enables the first skip flag two seconds after this coroutine starts.
		yield return new WaitForSeconds(2.0f);
		this._bCanSkip = true;
	}
	// スキップ可能かのチェック(手動用)
	public IEnumerator canSkipCheck2() {
		// Same two-second delay, but for the second skip flag.
		yield return new WaitForSeconds(2.0f);
		this._bCanSkip2 = true;
	}
}
