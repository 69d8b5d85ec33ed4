/*
 * Runs a first-launch tutorial scene in three parts. First, a chain of explanation windows is
 * advanced by NEXT taps and ends in a tutorial match. Next comes a four-page team setup: name,
 * uniforms, emblem and confirmation. Last, the user is created on the server and the scene moves
 * to bulk download. Two pieces of state drive it: the static `_progressTutorialText` picks what
 * each NEXT tap shows, and `_nowProgress`, saved locally on every change, picks the setup page and
 * lets `init` resume a later launch at the right stage. Windows are revealed through `_cvgTop`'s
 * alpha, and `waitReadText` shows each NEXT button only after that alpha turns nonzero and a delay
 * passes.
 */
using static CSDEF;
using Ws;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMainBaseObj : MonoBehaviour
{
    /// <summary>
    /// Steps of the explanation sequence. The value names the step already on screen, so
    /// `OnClickNext`'s case for that value shows the following step and stores it: with `Start`
    /// stored, a tap shows the first match image and stores `MatchImage1`.
    /// </summary>
    private enum TutorialText
    {
        None,
        Start,          // シーン開始
        MatchImage1,    // マッチ画面説明
        MatchImage2,    // マッチ画面説明（ピッチ）
        MatchImage3,    // マッチ画面説明（ボタン）
        MatchImage4,    // マッチ画面説明（選手
        GoMatch1,       // マッチ進行説明1
        GoMatch2,       // マッチ進行説明2
        GoMatch3,       // マッチ進行説明3
        GoMatch4,       // マッチ進行説明4
        TeamSetting,    // チーム設定説明
        GoMovie,        // ムービー開始
    }
    /// <summary>
    /// Static, so it belongs to the class rather than to one scene object. Each branch of `init`
    /// overwrites it, so a value left by an earlier instance never leaks into a new run.
    /// </summary>
    private static TutorialText _progressTutorialText = 0;

    // 画面
    public GameObject _objTutorialWindow1;      // 説明ウインドウ
    public GameObject _objTutorialWindow4;      // マッチ進行説明
    public GameObject _objTutorialWindow5;      // 説明ウインドウ5
    public GameObject _objTapNext;              // NEXTボタン
    public GameObject _objTapNextButton;        // NEXTボタン用バナーボタン
    public GameObject _objTeamSetting;          // 初期設定
    public GameObject _objMaskTeamNameSetting;  // チーム名設定選択中Maskイメージ
    public GameObject _objMaskUniformSetting;   // ユニフォーム設定選択中Maskイメージ
    public GameObject _objMaskEmblemSetting;    // エンブレム設定選択中Maskイメージ
    public GameObject _objMaskConfirm;          // 確認選択中Maskイメージ
    public GameObject _objTeamNameSetting;      // チーム名設定
    public GameObject _objUniformSetting;       // ユニフォーム設定
    public GameObject _objEmblemSetting;        // エンブレム設定
    public GameObject _objConfirm;              // 確認画面
    public GameObject _objPrev;                 // 戻るボタン
    public GameObject _objOkNext;               // OK,NEXTボタン
    public GameObject _objTapNextLast;          // NEXTボタン(ラスト実行)
    public GameObject _objHomeOff;              // ユニフォーム設定、カラー設定ホームボタンOFF絵
    public GameObject _objAwayOff;              // ユニフォーム設定、カラー設定アウェイボタンOFF絵
    public GameObject _objSelectFieldHome;      // ユニフォーム設定ホームフィールド
    public GameObject _objSelectFieldAway;      // ユニフォーム設定アウェイフィールド
    public GameObject _objSelectFieldItem;      // ユニフォーム設定フィールド内のid保持
    public GameObject _objHome3dModelSpace;     // モデル生成場所ホーム
    public GameObject _objAway3dModelSpace;     // モデル生成場所アウェイ
    public GameObject _objHomeSelected;         // ホームボタン絵
    public GameObject _objAwaySelected;         // アウェイボタン絵
    public GameObject _objEmblemLoopTop;        // エンブレムフレーム
    public GameObject _objEmblemLoopItem;       // エンブレムアイテム
    /// <summary>
    /// Set only by `OnClickSelectEmblem`. It holds the item whose red frame is on, so the next
    /// selection can switch that frame off.
    /// </summary>
    private GameObject _objSelectEmblem;        // 選択エンブレム
    /// <summary>
    /// Saved to local data when OK is pressed on the emblem page. If no item matched the saved id
    /// in `initEmblemSetting`, it keeps its previous value (0 on a fresh object).
    /// </summary>
    private int _selectEmblemId;                // 選択エンブレムID
    public GameObject _objTapNextImage;          // NEXTボタン
    public GameObject _objImageTutorial1;
    public GameObject _objImageTutorial2;
    public GameObject _objImageTutorial3;
    public GameObject _objImageTutorial4;
    public Text _txtTutorial1;                   // テキスト説明文1
    public Text _txtTutorial4;              // テキスト説明文4
    public Text _txtTutorial5;              // テキスト説明文5
    public GameObject _objConfirm3dModelHome;   // 3dモデル（ホーム）
    public GameObject _objConfirm3dModelAway;   // 3dモデル（アウェイ）
    public Image _imgConfirmEmblemIcon;         // 確認エンブレムアイコン
    public Text _txtConfirmTeamNameLong;           // 確認チーム名正式
    public Text _txtErrorTeamNameLong;             // エラー文表示チーム名正式
    public InputField _ipfTeamNameLong;            // チーム名入力（正式名）
    public CanvasGroup _cvgTop;                 // キャンバスグループ（通常説明ウインドウ）

    private GameObject _obj3dModel;                       // モデル生成
    /// <summary>
    /// Read by `OnClickOkNext`, `OnClickPrev` and `OnClickNext`. Written by `init`,
    /// `ChangeSettingWindowByMode`, `createUser` (CONFIRM) and `getUser` (END), and each write
    /// except `init`'s is saved locally at once.
    /// </summary>
    private CSDEF.TUTORIAL.PROGRESS _nowProgress;               // 現在の進行状況

    // model3d 読み込みコルーチン
    private Coroutine _corLoad3dHome = null;
    /// <summary>
    /// `ShowConfirm` keeps these handles so that it can stop a load still running for a space
    /// before it starts a new one there.
    /// </summary>
    private Coroutine _corLoad3dAway = null;
    private Coroutine _corLoadEmblemIcon = null;
    /// <summary>
    /// False while `initEmblemSetting` builds the list, so the automatic selection of the saved
    /// emblem plays no switch sound. True afterwards, so user taps do.
    /// </summary>
    private bool _bLoadEmblem;

    // model3D用カメラ
    private Camera _3DCamera;                      // カメラ

    // 背景画像
    private Sprite _spriteTutorialBg;              // 作成背景画像

    // 送信許可
    private bool _bRunCreateUser;                  // ユーザー作成許可
    /// <summary>
    /// These flags guard against a second send. They are only ever set to true in this class, so
    /// once a request has started, later calls return at once.
    /// </summary>
    private bool _bRunGetUser;                     // ユーザー情報許可

    // 共通部品「モデル管理AGENT」
    private Dictionary<CSDEF.UNIFORM.SIDE, PlayerModelAgent> _dicPlayerModelAgent = new Dictionary<CSDEF.UNIFORM.SIDE, PlayerModelAgent>();

    /// <summary>
    /// Flipped by `OnClickHome` and `OnClickAway`. `OnClickHomeAway` reads it to pick the opposite
    /// tab.
    /// </summary>
    private bool _bHome = true;                    // homeタブならtrue
    /// <summary>
    /// Set by `loadPrevMatch` when all of its preloads finish. `doTutorialMatch` will not contact
    /// the server or change scene before it is true.
    /// </summary>
    private bool _bPrevMatch;                      // 見た目換算試合情報ロード完了時true

    // スクリプトスタート時実行
    // 親オブジェクト有効の親スクリプトから、非アクティブの子スクリプトが呼ばれるのを防げる
    private void Awake()
    {
        // A zero alpha keeps the window invisible and holds every `waitReadText` in its first wait
        // until `init` decides what to show.
        _cvgTop.alpha = 0;
    }

    private void Start(){
		// Preloading starts at once and runs alongside `init` and the explanation pages, so it is
		// usually done by the time the match is launched.
		StartCoroutine (loadPrevMatch());
	}

    /// <summary>
    /// Must run as a coroutine: the MATCH branch yields on server flags and on building the uniform
    /// screens. The model template, 3D camera and background sprite passed in here are used later
    /// by the setup and confirm pages.
    /// </summary>
    public IEnumerator init(GameObject obj3dModel, Camera obj3DCamera, Sprite bgImage)
    {
        _cvgTop.alpha = 0;

        // Kept for `ShowConfirm`, which turns it on. `OnClickPrev` and the final OK turn it off.
        _3DCamera = obj3DCamera;

        // Restored as the background by `createUser` once the setup pages are done.
        _spriteTutorialBg = bgImage;

        // 現在の進行状況を取得
        _nowProgress = Ws.LocalSaveData.LoadTutorialProgress();
        // Stages are compared by their numeric enum order. Any saved stage at or above CONFIRM
        // means the user was already created, so only the closing message is shown.
        if (_nowProgress >= CSDEF.TUTORIAL.PROGRESS.CONFIRM)
        {
            // 確認済み（移動を禁止させるためOKしてくれるまで待つ
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
            // The same closing text that `createUser` sets, so a relaunch at this stage looks like
            // the moment after creation.
            _txtTutorial1.text = Ws.TextResources.GetText("TXT_TU__00034");
            _objTapNext.SetActive(false);
            _objTapNextButton.SetActive(false);
            _objTutorialWindow1.SetActive(true);
            _objTutorialWindow5.SetActive(false);
            _objTeamSetting.SetActive(false);
            _objTapNextLast.SetActive(false);
            _objTutorialWindow4.SetActive(false);

            // When the saved stage is exactly CONFIRM, the NEXT tap revealed here reaches
            // `getUser` through `OnClickNext`'s first branch.
            StartCoroutine(waitReadText(_objTapNext));
            // `GoMovie` is a no-op case in `OnClickNext`, so the text sequence cannot restart from
            // here.
            _progressTutorialText = TutorialText.GoMovie;
            _cvgTop.alpha = 1;
        }
        else if (_nowProgress >= CSDEF.TUTORIAL.PROGRESS.MATCH)
        {
            // A saved stage from MATCH up to just below CONFIRM means the match was already
            // played, so setup resumes instead of replaying the explanation.
            yield return StartCoroutine(TutorialDataManager.setTutorialFlags(TutorialDataManager.TUTORIAL_FLAGS.FLAG1));
            // Must be assigned before `initUniformSetting`. Both uniform fields get this template
            // in their `init`, and `create3dModel` configures and clones it.
            _obj3dModel = obj3dModel;

            // エンブレム初期設定
            initEmblemSetting();

            // ユニフォーム初期設定
            yield return StartCoroutine(initUniformSetting());
            // テキストボックスの中身を設定
            string sTeamNameLong = Ws.LocalSaveData.LoadTeamNameLong();
            // With no saved name the input field keeps whatever text it already has.
            if (sTeamNameLong != null) { _ipfTeamNameLong.text = sTeamNameLong; }

            // 途中から始めるならNEXTボタンは見せない
            _objTapNext.SetActive(false);
            // `initUniformSetting` has already started a `waitReadText` for the NEXT-last button,
            // which still appears after its delay. Only the plain NEXT and the banner are hidden
            // here.
            _objTapNextButton.SetActive(false);

            _objTutorialWindow1.SetActive(false);
            _objTutorialWindow5.SetActive(false);

            // The next NEXT tap goes to `OnClickGameConfig`, which reopens the setup at the
            // team-name page.
            _progressTutorialText = TutorialText.TeamSetting;
        }
        else
        {
            // 初期画面表示
            _objTapNext.SetActive(false);
            // Fresh start: only the first explanation window is shown. Its NEXT appears once the
            // alpha below turns nonzero and two seconds pass.
            _objTapNextButton.SetActive(false);
            _objTutorialWindow1.SetActive(true);
            _objTutorialWindow5.SetActive(false);
            _objTutorialWindow4.SetActive(false);
            _objTeamSetting.SetActive(false);
            USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
            _txtTutorial1.text = Ws.TextResources.GetText("TXT_TU__00001");

            // 共通エンブレムID登録（決まっていなかったら適当に毎回違うエンブレムを作成するようにする）
            int maxTeamSetting = Ws.MasterData.DefaultTeamSetting.Count();
            // The integer overload of `Random.Range` excludes its upper bound, so with 4 default
            // settings this picks 1, 2, 3 or 4.
            int teamSettingId = UnityEngine.Random.Range(1, maxTeamSetting + 1);
            // One default row supplies both the emblem and all eight uniform values, so a first
            // launch gets a matching set.
            Ws.MasterDefaultTeamSetting defaultTeamSetting = Ws.MasterData.DefaultTeamSetting[teamSettingId];
            // A negative saved id means nothing is chosen yet. A value already saved, for example
            // from an earlier interrupted run, is kept.
            if (Ws.LocalSaveData.LoadTeamEmblemId() < 0) {
                Ws.LocalSaveData.SaveTeamEmblemId((int)defaultTeamSetting.EmblemId);
            }
            // Only the home uniform id is tested, but it gates all eight home and away values, so
            // they are written together or not at all.
            if(Ws.LocalSaveData.LoadHomeUniformId() < 0)
            {
                // ホームユニフォーム共通ID
                Ws.LocalSaveData.SaveHomeUniformId((int)defaultTeamSetting.HomeUniformId);
                Ws.LocalSaveData.SaveHomeSocksId((int)defaultTeamSetting.HomeSocksUniformId);
                Ws.LocalSaveData.SaveHomeUniformMainColorId((int)defaultTeamSetting.HomeMainColorId);
                Ws.LocalSaveData.SaveHomeUniformSubColorId((int)defaultTeamSetting.HomeSubColorId);
                // アウェイユニフォーム共通ID
                Ws.LocalSaveData.SaveAwayUniformId((int)defaultTeamSetting.AwayUniformId);
                Ws.LocalSaveData.SaveAwaySocksId((int)defaultTeamSetting.AwaySocksUniformId);
                Ws.LocalSaveData.SaveAwayUniformMainColorId((int)defaultTeamSetting.AwayMainColorId);
                Ws.LocalSaveData.SaveAwayUniformSubColorId((int)defaultTeamSetting.AwaySubColorId);
            }

            StartCoroutine(waitReadText(_objTapNext));
            // Marks the opening window as shown, so the first NEXT tap moves to the first match
            // image.
            _progressTutorialText = TutorialText.Start;
            _cvgTop.alpha = 1;
        }
    }

    // 説明ウインドウが表示されるまで待ってからNEXTボタンを表示する
    public IEnumerator waitReadText(GameObject go)
    {
        // Polls each frame until some code sets the canvas alpha above zero. Until then nothing is
        // visible to read, so the timer has not started.
        yield return new WaitWhile(() =>
        {
            return _cvgTop.alpha == 0;
        });

        // A fixed two-second reading delay counted after the window becomes visible.
        yield return new WaitForSeconds(2.0f);

        // NEXTボタン表示
        go.SetActive(true);
        // The banner button is shared by all NEXT variants. The `go` argument picks which NEXT
        // image appears with it.
        _objTapNextButton.SetActive(true);
    }
    /// <summary>
    /// Every NEXT variant is hidden first, so the user cannot tap twice before the next
    /// `waitReadText` brings one back.
    /// </summary>
    public void OnClickNext()
    {
        // Hiding the banner button here stops a fast second tap from advancing two steps.
        _objTapNextButton.SetActive(false);
        _objTapNext.SetActive(false);
        _objTapNextImage.SetActive(false);
        _objTapNextLast.SetActive(false);
        // After user creation the final tap ignores the text step and starts `getUser`.
        if (_nowProgress == CSDEF.TUTORIAL.PROGRESS.CONFIRM)
        {
            // `getUser` has its own guard, so repeated taps here start at most one fetch.
            StartCoroutine(getUser());
        }
        // 処理中ユーザー作成中でなければ
        else if (!_bRunCreateUser)
        {
            // Reached only while `createUser` has not set its flag. Once creation starts, NEXT
            // taps are ignored here.
            USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

            switch (_progressTutorialText)
            {
                // The four match-image steps each swap the text in window 5 and switch on one more
                // image. They use the image-specific NEXT button.
                case TutorialText.Start:
                    _txtTutorial5.text = Ws.TextResources.GetText("TXT_TU__00049");
                    _objTutorialWindow1.SetActive(false);
                    _objTutorialWindow5.SetActive(true);
                    _objImageTutorial1.SetActive(true);
                    StartCoroutine(waitReadText(_objTapNextImage));
                    _progressTutorialText = TutorialText.MatchImage1;
                    break;
                case TutorialText.MatchImage1:
                    _txtTutorial5.text = Ws.TextResources.GetText("TXT_TU__00050");
                    _objTutorialWindow1.SetActive(false);
                    _objTutorialWindow5.SetActive(true);
                    _objImageTutorial2.SetActive(true);
                    StartCoroutine(waitReadText(_objTapNextImage));
                    _progressTutorialText = TutorialText.MatchImage2;
                    break;
                case TutorialText.MatchImage2:
                    _txtTutorial5.text = Ws.TextResources.GetText("TXT_TU__00051");
                    _objTutorialWindow1.SetActive(false);
                    _objTutorialWindow5.SetActive(true);
                    _objImageTutorial3.SetActive(true);
                    StartCoroutine(waitReadText(_objTapNextImage));
                    _progressTutorialText = TutorialText.MatchImage3;
                    break;
                case TutorialText.MatchImage3:
                    _txtTutorial5.text = Ws.TextResources.GetText("TXT_TU__00052");
                    _objTutorialWindow1.SetActive(false);
                    _objTutorialWindow5.SetActive(true);
                    _objImageTutorial4.SetActive(true);
                    StartCoroutine(waitReadText(_objTapNextImage));
                    _progressTutorialText = TutorialText.MatchImage4;
                    break;
                // Leaves the image pages and returns to the plain window 1 with the ordinary NEXT
                // button.
                case TutorialText.MatchImage4:
                    _txtTutorial1.text = Ws.TextResources.GetText("TXT_TU__00002");
                    _objTutorialWindow5.SetActive(false);
                    _objTutorialWindow1.SetActive(true);
                    StartCoroutine(waitReadText(_objTapNext));
                    _progressTutorialText = TutorialText.GoMatch1;
                    break;
                case TutorialText.GoMatch1:
                    _txtTutorial1.text = Ws.TextResources.GetText("TXT_TU__00053");
					// From here on the explanation is shown over the pre-match background.
					Ws.BgManager.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.MatchBefore, true, true);
                    _objTutorialWindow5.SetActive(false);
                    _objTutorialWindow1.SetActive(true);
                    StartCoroutine(waitReadText(_objTapNext));
                    _progressTutorialText = TutorialText.GoMatch2;
                    break;
                case TutorialText.GoMatch2:
                    _txtTutorial1.text = Ws.TextResources.GetText("TXT_TU__00055");
                    _objTutorialWindow5.SetActive(false);
                    _objTutorialWindow1.SetActive(true);
                    StartCoroutine(waitReadText(_objTapNext));
                    _progressTutorialText = TutorialText.GoMatch3;
                    break;
                // Launches the tutorial match through `doTutorialMatch`, which waits for the
                // preloads before changing scene.
                case TutorialText.GoMatch3:
                    // 結果画面まで飛ばすかもしれないので更新終了
                    _progressTutorialText = TutorialText.GoMatch4;
                    // The step was advanced just above, so a return to this object later lands on
                    // `GoMatch4` rather than launching again.
                    OnClickTutorialMatch();
                    break;
                // Shows the team-setting explanation in window 4 with the NEXT-last button. Its
                // tap reaches the `TeamSetting` case.
                case TutorialText.GoMatch4:
                    _txtTutorial4.text = Ws.TextResources.GetText("TXT_TU__00012");
                    _objTutorialWindow1.SetActive(false);
                    _objTutorialWindow4.SetActive(true);
                    StartCoroutine(waitReadText(_objTapNextLast));
                    _progressTutorialText = TutorialText.TeamSetting;
                    break;
                // Opens the four-page setup at the team-name page.
                case TutorialText.TeamSetting:
                    OnClickGameConfig();
                    break;
                // Set in the CONFIRM branch of `init`, where taps are handled by the `getUser`
                // branch above, so nothing is done here.
                case TutorialText.GoMovie:
                    break;

                default:
                    break;
            }
        }
    }

    // ユーザー作成実行
    public IEnumerator createUser()
    {
        // Started by the final OK on the confirm page. Every value sent is read back from local
        // save, so each earlier OK must already have saved its page; the graphic settings come
        // from `doTutorialMatch`.
        if (_bRunCreateUser) { yield break; }

        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

        // The send guard is set only after this flag update finishes.
        yield return StartCoroutine(TutorialDataManager.setTutorialFlags(TutorialDataManager.TUTORIAL_FLAGS.FLAG2));

        // 二重送信禁止
        _bRunCreateUser = true;

        // The name was saved by `checkNgWord`, the uniforms by the uniform page's OK and the
        // emblem by the emblem page's OK.
        string sTeamNameLong = Ws.LocalSaveData.LoadTeamNameLong();
        int iTeamEmblemId = Ws.LocalSaveData.LoadTeamEmblemId();
        int iHomeUniformId = Ws.LocalSaveData.LoadHomeUniformId();
        int iHomeSocksId = Ws.LocalSaveData.LoadHomeSocksId();
        int iHomeMainColorId = Ws.LocalSaveData.LoadHomeUniformMainColorId();
        int iHomeSubColorId = Ws.LocalSaveData.LoadHomeUniformSubColorId();
        int iAwayUniformId = Ws.LocalSaveData.LoadAwayUniformId();
        int iAwaySocksId = Ws.LocalSaveData.LoadAwaySocksId();
        int iAwayMainColorId = Ws.LocalSaveData.LoadAwayUniformMainColorId();
        int iAwaySubColorId = Ws.LocalSaveData.LoadAwayUniformSubColorId();
        OPTION.GRAPHIC matchGraphic = Ws.LocalSaveData.LoadMatchGraphic();
        OPTION.GRAPHIC cardGraphic = Ws.LocalSaveData.LoadCardGraphic();
        int languageVoiceId = OptionLanguageBaseObj.GetDefaultAnnouncerId();
        OPTION.LANGUAGE languageId = Ws.LocalSaveData.LoadLanguage();
        string idfa = Ws.Util.GetAdId();

        // The request's result is not checked here. The code continues once the request coroutine
        // ends.
        yield return Ws.Net.WebApiManager.Request<Ws.Net.User.CreateUser>(new Ws.Net.User.CreateUser()
        {
            TeamName = sTeamNameLong,
            EmblemId = iTeamEmblemId,
            HomeUniformId = (uint)iHomeUniformId,
            HomeSocksUniformId = (uint)iHomeSocksId,
            HomeMainColorId = (uint)iHomeMainColorId,
            HomeSubColorId = (uint)iHomeSubColorId,
            AwayUniformId = (uint)iAwayUniformId,
            AwaySocksUniformId = (uint)iAwaySocksId,
            AwayMainColorId = (uint)iAwayMainColorId,
            AwaySubColorId = (uint)iAwaySubColorId,
            GraphicMatch = (int)matchGraphic,
            GraphicCard = (int)cardGraphic,
            LanguageVoiceId = languageVoiceId,
            LanguageText = (int)languageId,
            Idfa = idfa,
        },
        isUseReqKey: true);

        // 次のシーンのために段階管理を確認状態にしておく
        _nowProgress = CSDEF.TUTORIAL.PROGRESS.CONFIRM;
        // Saving CONFIRM means a later launch takes the first branch of `init` and shows only the
        // closing message.
        Ws.LocalSaveData.SaveTutorialProgress(_nowProgress);
        // 言語設計保存
        Ws.LocalSaveData.SaveLanguage(languageId);

        // 説明ウインドウ文
        _txtTutorial1.text = Ws.TextResources.GetText("TXT_TU__00034");

		// Switches back to the tutorial background sprite that was passed into `init`.
		Ws.BgManager.Instance.SetBg(_spriteTutorialBg, true, false);
        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
        _objTeamSetting.SetActive(false);
        _objTapNext.SetActive(false);
        _objTutorialWindow1.SetActive(true);
        // With `_nowProgress` now CONFIRM, the NEXT shown here routes to `getUser`.
        StartCoroutine(waitReadText(_objTapNext));
    }

    // 作成したユーザー情報取得
    public IEnumerator getUser()
    {
        // Final step: fades out, marks the tutorial finished, reports completion, fetches the new
        // user's info, syncs server time, then asks for the bulk download scene with a reset.
        if (_bRunGetUser) { yield break; }

        // Fades to white over half a second while the requests run.
        Ws.FadeManager.StartFade(Color.white, 0.5f);
        USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
        // Hides window 4. The closing text itself sits in window 1.
        _objTutorialWindow4.SetActive(false);

        //ユーザーキー作成後に送信許可
        _bRunGetUser = true;

        //次のシーンのために段階管理を完了状態にしておく
        _nowProgress = CSDEF.TUTORIAL.PROGRESS.END;
        // END is saved before the network calls, so a relaunch after this point does not return to
        // the confirm message.
        Ws.LocalSaveData.SaveTutorialProgress(_nowProgress);

        // The stored player id is passed to the ad manager's tutorial-complete call.
        string playerId = Ws.UserSaveData.LoadPlayerId();
        // Called once per `getUser` run, because the guard above blocks repeats.
        AdManager.TutorialComplete(playerId);

        // ユーザー情報取得
        yield return Ws.Net.WebApiManager.Request<Ws.Net.User.GetMyInfo>(
                null,
                isUseReqKey: true
            );

        // 時刻補正
        yield return StartCoroutine(Ws.Net.WebApiManager.Request<Ws.Net.Systems.SyncTime>(
            new Ws.Net.Systems.SyncTime(),
            isUseReqKey: true
        ));
        // Runs after the SyncTime request has finished, so it has that result to apply.
        Ws.WTTime.SyncServerTime();

        // 一括DL画面へ
        BulkDownload.MovieOnlyMode = !BulkDownload.IsExecReserved();
        // `MovieOnlyMode` is computed from the reservation before this call clears it, so the
        // order of these two lines matters.
        BulkDownload.ClearExecReserved();
        // Reset action: the tutorial scene is not kept behind the download scene.
        Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "BulkDownload");
    }

    /// <summary>
    /// Hides the NEXT controls and window 1 before the match starts, so nothing more can be tapped.
    /// </summary>
    public void OnClickTutorialMatch()
    {
        // Window 1 is hidden with the buttons, so nothing is on screen while the preload wait and
        // the request run.
        _objTapNext.SetActive(false);
        _objTapNextButton.SetActive(false);
        _objTutorialWindow1.SetActive(false);

        // Started as a coroutine so the click handler returns at once while the wait and request
        // run.
        StartCoroutine(doTutorialMatch());
	}

	/// <summary>
	/// Waits for `loadPrevMatch`, sends the screen size and memory size to the server, stores the
	/// graphic level it answers with, and launches the tutorial match scene.
	/// </summary>
	public IEnumerator doTutorialMatch()
	{
		// Blocks until every preload in `loadPrevMatch` has called back.
		yield return new WaitWhile (() => {
			return !_bPrevMatch;
		});

        // `StorageSize` is sent as 0. Screen height, screen width and system memory come from the
        // device.
        yield return Ws.Net.WebApiManager.Request<Ws.Net.Systems.DetectDrawPerformance>(
            new Ws.Net.Systems.DetectDrawPerformance()
            {
                DisplayHeight = (uint)Screen.height,
                DisplayWidth = (uint)Screen.width,
                StorageSize = 0,
                MemorySize = (uint)SystemInfo.systemMemorySize,
            },
            isUseReqKey: true);

        // 高低カード・マッチ設定
        OPTION.GRAPHIC graphicType = OPTION.GRAPHIC.LOW;
        // Reads the result of the request above from shared work data. LOW stays unless the server
        // marks the device high quality, in which case both settings become NORMAL.
        if (Ws.WorkData.Work.Result.Systems.DrawPerformance.IsHighQuality) { graphicType = OPTION.GRAPHIC.NORMAL; }
        // These saved values are the ones `createUser` later sends to the server.
        Ws.LocalSaveData.SaveMatchGraphic(graphicType);
        Ws.LocalSaveData.SaveCardGraphic(graphicType);

        // Chooses the tutorial match type before the scene change, so `MatchScene` can read it on
        // load.
        MatchDataManager.SetMatchType(MATCH.TYPE.TUTORIAL, 0, 0, 0, false);
        // Ahead action, in contrast to the Reset that `getUser` uses.
        Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "MatchScene");
    }

    // 初期設定画面に進む
    public void OnClickGameConfig()
    {
        // Hides the NEXT controls and window 4, then shows the setup panel on its first page.
        _objTapNext.SetActive(false);
        _objTapNextButton.SetActive(false);
        _objTutorialWindow4.SetActive(false);
        // MATCH as the completed stage shows the team-name page. It also saves MATCH, which `init`
        // treats as "resume at setup".
        ChangeSettingWindowByMode(CSDEF.TUTORIAL.PROGRESS.MATCH);
        _objTeamSetting.SetActive(true);
    }

    // 設定画面モードによるウインドウの変更
    public void ChangeSettingWindowByMode(CSDEF.TUTORIAL.PROGRESS progress)
    {
        // Both rotation coroutines are stopped on every page change. Only the uniform page
        // restarts them.
        StopCoroutine(_objSelectFieldHome.GetComponentInChildren<TutorialMainUniformSettingInfo>()._ie3dModelRotate);
        StopCoroutine(_objSelectFieldAway.GetComponentInChildren<TutorialMainUniformSettingInfo>()._ie3dModelRotate);

        // All masks go on and all pages go off first, so each case below only needs to uncover one
        // page. A stage with no case leaves everything hidden.
        _objMaskTeamNameSetting.SetActive(true);
        _objMaskUniformSetting.SetActive(true);
        _objMaskEmblemSetting.SetActive(true);
        _objMaskConfirm.SetActive(true);
        _objTeamNameSetting.SetActive(false);
        _objUniformSetting.SetActive(false);
        _objEmblemSetting.SetActive(false);
        _objConfirm.SetActive(false);
        _objPrev.SetActive(false);
        _objOkNext.SetActive(false);

        // The argument is the stage just finished and the page shown is the next one: MATCH shows
        // the name page, TEAM_NAME the uniform page, UNIFORM the emblem page, EMBLEM the confirm
        // page.
        switch (progress)
        {
            // Reached from `OnClickGameConfig` and from Back on the uniform page.
            case CSDEF.TUTORIAL.PROGRESS.MATCH:
                // 背景変更 MATCHはBasic背景のはず
				Ws.BgManager.Instance.SetBg(Ws.BgManager.BUNDLE_BG_ID.Basic, true, true);
                _objMaskTeamNameSetting.SetActive(false);
                _objTeamNameSetting.SetActive(true);
                _objOkNext.SetActive(true);
                // The first three pages share one button label. The confirm page uses a different
                // one.
                _objOkNext.GetComponentInChildren<Text>().text = TextResources.GetText("TXT_TU__00025");
                break;
            case CSDEF.TUTORIAL.PROGRESS.TEAM_NAME:
                _objMaskUniformSetting.SetActive(false);
                _objUniformSetting.SetActive(true);
                _objPrev.SetActive(true);
                _objOkNext.SetActive(true);
                _objOkNext.GetComponentInChildren<Text>().text = TextResources.GetText("TXT_TU__00025");

                // The same enumerator objects stopped above are passed back in, so the rotation
                // continues from its current state instead of restarting.
                StartCoroutine(_objSelectFieldHome.GetComponentInChildren<TutorialMainUniformSettingInfo>()._ie3dModelRotate);
                StartCoroutine(_objSelectFieldAway.GetComponentInChildren<TutorialMainUniformSettingInfo>()._ie3dModelRotate);
                break;
            case CSDEF.TUTORIAL.PROGRESS.UNIFORM:
                _objMaskEmblemSetting.SetActive(false);
                _objEmblemSetting.SetActive(true);
                _objPrev.SetActive(true);
                _objOkNext.SetActive(true);
                _objOkNext.GetComponentInChildren<Text>().text = TextResources.GetText("TXT_TU__00025");
                // Emblem sprites are requested only when the emblem page opens, not when the list
                // is built.
                loadEmblemIcons();
                break;
            case CSDEF.TUTORIAL.PROGRESS.EMBLEM:
                _objConfirm.SetActive(true);
                _objMaskConfirm.SetActive(false);
                _objPrev.SetActive(true);
                _objOkNext.SetActive(true);
                _objOkNext.GetComponentInChildren<Text>().text = TextResources.GetText("TXT_TU__00033");

                // Rebuilds both 3D previews, the emblem icon and the name from local save, which
                // the earlier OK steps have just written.
                ShowConfirm();
                break;
        }

        // Saved last, after the page is set up, so a relaunch resumes at setup through `init`.
        _nowProgress = progress;
        LocalSaveData.SaveTutorialProgress(_nowProgress);
    }

    // ユニフォーム設定画面読み込み
    public IEnumerator loadUniformSetting()
    {
        // 設定フィールドをすべて読み込み完了するまで非表示
        _cvgTop.alpha = 0;

        // 消えていると時間がかかるので消えない状態にしておく
        _objTeamSetting.SetActive(true);
        // Hides the canvas and turns on every container while the uniform fields build models and
        // icons, then sets the home tab as default, hides the setup again and shows the
        // explanation window with the NEXT-last button.
        _objUniformSetting.SetActive(true);
        _objSelectFieldHome.SetActive(true);
        _objSelectFieldAway.SetActive(true);

        // カメラをユニフォーム生成前に一時的に殺し非表示状態でモデル制作（負荷負担凄いので
        int sub2Layer = LayerMask.NameToLayer("Sub2");
        // Clears the Sub2 layer bit from the main camera's culling mask while models are built.
        // For layer index 9, `1 << 9` is 512, and `&= ~512` removes only that bit.
        Camera.main.cullingMask &= ~(1 << sub2Layer);

        // モデル制作
        yield return StartCoroutine(_objSelectFieldHome.GetComponentInChildren<TutorialMainUniformSettingInfo>().create3dModel(false));
        // Home and away are built one after the other: both models first, then both icon sets,
        // each fully finished before the next starts.
        yield return StartCoroutine(_objSelectFieldAway.GetComponentInChildren<TutorialMainUniformSettingInfo>().create3dModel(false));
        yield return StartCoroutine(_objSelectFieldHome.GetComponentInChildren<TutorialMainUniformSettingInfo>().loadAllIcons());
        yield return StartCoroutine(_objSelectFieldAway.GetComponentInChildren<TutorialMainUniformSettingInfo>().loadAllIcons());

        // ユニフォーム設定フィールドはホームタブがデフォルト
        _objSelectFieldHome.SetActive(true);
        // The away field starts inactive. `OnClickHome` and `OnClickAway` later keep both fields
        // active and switch their panels instead.
        _objSelectFieldAway.SetActive(false);

        // ホーム・アウェイタブはホームがデフォルト
        _objUniformSetting.SetActive(false);
        // Hides the uniform page again. `ChangeSettingWindowByMode` shows it when the stage
        // reaches TEAM_NAME.
        _objHomeSelected.SetActive(true);
        _objAwaySelected.SetActive(false);

        // 全て読み込み終わったら表示
        Camera.main.cullingMask |= (1 << sub2Layer);

        // The same bit is set back with `|=`, so other bits of the mask are left as they were.
        _objTeamSetting.SetActive(false);

        // The setup panel is hidden again, so only the explanation window shows once the alpha is
        // restored.
        USnd.AudioManager.Play(Ws.SoundManager.SE_WINDOW_OPEN);
        // 説明ウインドウ文
        _txtTutorial4.text = Ws.TextResources.GetText("TXT_TU__00012");
        // Setting the alpha releases the `waitReadText` started just below, whose two-second delay
        // then begins.
        _cvgTop.alpha = 1;

        _objTutorialWindow1.SetActive(false);
        _objTutorialWindow4.SetActive(true);
        StartCoroutine(waitReadText(_objTapNextLast));
        // The NEXT-last tap then opens the setup through the `TeamSetting` case.
        _progressTutorialText = TutorialText.TeamSetting;
    }

    //エンブレム設定初期化
    public void initEmblemSetting()
    {
        // Keeps `OnClickSelectEmblem` quiet while the saved emblem is selected automatically
        // during the build.
        _bLoadEmblem = false;

        //ボタンリストを全て削除
        foreach (Transform child in _objEmblemLoopTop.transform)
        {
            // Removes items from any earlier build before the list is filled again.
            Destroy(child.gameObject);
        }
        //エンブレムの数だけリスト要素生成
        int sendId = LocalSaveData.LoadTeamEmblemId();
        // Only emblems flagged as available from the start get a list item.
        foreach (var emblemData in Ws.MasterData.Emblem)
        {
            if (emblemData.HasInitially)
            {
                GameObject loopItem = (GameObject)Instantiate(_objEmblemLoopItem, _objEmblemLoopTop.transform, false);
                TutorialMainEmblemInfo script = loopItem.GetComponent<TutorialMainEmblemInfo>();
                // Copied into a local inside the loop, so each button's listener captures its own
                // id and item.
                int emblemId = emblemData.Id;
                script.init(emblemId);
                // Every tap on the item goes through `OnClickSelectEmblem`, which ignores a tap on
                // the item that is already framed.
                script._btnSelectEmblem.onClick.AddListener(() => { OnClickSelectEmblem(loopItem, emblemId); });

                // 送信データと同じなら
                if (emblemId == sendId)
                {
                    // 赤枠表示
                    OnClickSelectEmblem(loopItem, sendId);
                }
            }
        }

        // From here on, selections play the switch sound.
        _bLoadEmblem = true;
    }

    //エンブレム画像割り当て
    public void loadEmblemIcons()
    {
        // Collects the info component of every item currently under the list and asks each to load
        // its own icon.
        TutorialMainEmblemInfo[] allInfo = _objEmblemLoopTop.GetComponentsInChildren<TutorialMainEmblemInfo>();
        foreach (TutorialMainEmblemInfo info in allInfo)
        {
            info.loadEmblemIcon();
        }
    }

    // 選択したエンブレムの枠表示
    public void OnClickSelectEmblem(GameObject go, int emblemId)
    {
        // Tapping the already-framed item does nothing. Otherwise the old frame goes off and this
        // item's frame and id become the selection.
        TutorialMainEmblemInfo script = go.GetComponent<TutorialMainEmblemInfo>();

        // 同じ選択でなければ
        if (!script._objSelectFlame.activeInHierarchy)
        {
            // ロード終了していれば
            if (_bLoadEmblem)
            {
                // Silent during `initEmblemSetting`, audible for user taps.
                USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
            }
            // 他の選択枠を削除
            if (_objSelectEmblem != null)
            {
                // Null only before the first selection, so there is no old frame to switch off.
                _objSelectEmblem.GetComponent<TutorialMainEmblemInfo>()._objSelectFlame.SetActive(false);
            }

            // 選択した枠を表示
            script._objSelectFlame.SetActive(true);
            // The new selection is kept here so the next selection can switch its frame off.
            _objSelectEmblem = go;
            _selectEmblemId = emblemId;
        }
    }


    // ユニフォーム初期化
    public IEnumerator initUniformSetting()
    {
        // ホーム欄全削除
        foreach (Transform child in _objSelectFieldHome.transform)
        {
            // Each side's field is emptied and gets exactly one item cloned from the shared
            // template.
            Destroy(child.gameObject);
        }

        // ホームは個別に読み込み
        GameObject loopItemHome = (GameObject)Instantiate(_objSelectFieldItem, _objSelectFieldHome.transform, false);
        // The ids are passed in the order main color, sub color, uniform, socks, together with the
        // space where that side's model is built.
        TutorialMainUniformSettingInfo objScriptHome = loopItemHome.GetComponent<TutorialMainUniformSettingInfo>();
        objScriptHome.init(_obj3dModel
            , new int[] {
                LocalSaveData.LoadHomeUniformMainColorId()
                ,LocalSaveData.LoadHomeUniformSubColorId()
                ,LocalSaveData.LoadHomeUniformId()
                ,LocalSaveData.LoadHomeSocksId()
            }
            , _objHome3dModelSpace
        );

        // アウェイ欄全削除
        foreach (Transform child in _objSelectFieldAway.transform)
        {
            Destroy(child.gameObject);
        }

        // アウェイは個別に読み込み
        GameObject loopItemAway = (GameObject)Instantiate(_objSelectFieldItem, _objSelectFieldAway.transform, false);
        // The away side repeats the same steps with the away ids and the away model space.
        TutorialMainUniformSettingInfo objScriptAway = loopItemAway.GetComponent<TutorialMainUniformSettingInfo>();
        objScriptAway.init(_obj3dModel
            , new int[] {
                LocalSaveData.LoadAwayUniformMainColorId()
                ,LocalSaveData.LoadAwayUniformSubColorId()
                ,LocalSaveData.LoadAwayUniformId()
                ,LocalSaveData.LoadAwaySocksId()
            }
            , _objAway3dModelSpace
        );
        // 全て読み込み終わったら表示
        yield return StartCoroutine(loadUniformSetting());
    }

    // ユニフォーム下のホームタブを押したとき
    public void OnClickHome()
    {
        // Both fields stay active. Only the selected side's color and uniform panels are shown,
        // and the other tab shows its OFF image.
        USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);

        // Read by `OnClickHomeAway` to pick the opposite tab on its next call.
        _bHome = true;

        _objHomeOff.SetActive(false);
        _objAwayOff.SetActive(true);

        _objSelectFieldHome.SetActive(true);
        _objSelectFieldAway.SetActive(true);

        TutorialMainUniformSettingInfo infoHome = _objSelectFieldHome.GetComponentInChildren<TutorialMainUniformSettingInfo>();
        infoHome._objColorPanel.SetActive(true);
        infoHome._objUniformPanel.SetActive(true);

        TutorialMainUniformSettingInfo infoAway = _objSelectFieldAway.GetComponentInChildren<TutorialMainUniformSettingInfo>();
        infoAway._objColorPanel.SetActive(false);
        infoAway._objUniformPanel.SetActive(false);

        _objHomeSelected.SetActive(true);
        _objAwaySelected.SetActive(false);
    }

    // ユニフォーム下のアウェイタブを押したとき
    public void OnClickAway()
    {
        // Mirror of `OnClickHome`: the away panels are shown, the home panels hidden, and the home
        // tab gets its OFF image.
        USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);

        // Read by `OnClickHomeAway` to pick the opposite tab on its next call.
        _bHome = false;

        _objHomeOff.SetActive(true);
        _objAwayOff.SetActive(false);

        _objSelectFieldHome.SetActive(true);
        _objSelectFieldAway.SetActive(true);

        TutorialMainUniformSettingInfo infoHome = _objSelectFieldHome.GetComponentInChildren<TutorialMainUniformSettingInfo>();
        infoHome._objColorPanel.SetActive(false);
        infoHome._objUniformPanel.SetActive(false);

        TutorialMainUniformSettingInfo infoAway = _objSelectFieldAway.GetComponentInChildren<TutorialMainUniformSettingInfo>();
        infoAway._objColorPanel.SetActive(true);
        infoAway._objUniformPanel.SetActive(true);

        _objHomeSelected.SetActive(false);
        _objAwaySelected.SetActive(true);
    }

    // 確認画面
    public void ShowConfirm()
    {
        // コルーチン読み込みが中途だったら一時中断
        if (_corLoad3dHome != null) { StopCoroutine(_corLoad3dHome); }
        // ホーム3dモデル読み込み
        _corLoad3dHome = StartCoroutine(create3dModel(_objConfirm3dModelHome
                                , LocalSaveData.LoadHomeUniformId()
                                , LocalSaveData.LoadHomeSocksId()
                                , LocalSaveData.LoadHomeUniformMainColorId()
                                , LocalSaveData.LoadHomeUniformSubColorId()
                                , CSDEF.UNIFORM.SIDE.HOME));

        // コルーチン読み込みが中途だったら一時中断
        if (_corLoad3dAway != null) { StopCoroutine(_corLoad3dAway); }
        // アウェイ3dモデル読み込み
        _corLoad3dAway = StartCoroutine(create3dModel(_objConfirm3dModelAway
                                , LocalSaveData.LoadAwayUniformId()
                                , LocalSaveData.LoadAwaySocksId()
                                , LocalSaveData.LoadAwayUniformMainColorId()
                                , LocalSaveData.LoadAwayUniformSubColorId()
                                , CSDEF.UNIFORM.SIDE.AWAY));
        // コルーチン読み込みが中途だったら一時中断
        if (_corLoadEmblemIcon != null) { StopCoroutine(_corLoadEmblemIcon); }
        // エンブレムアイコン読み込み
        int iEmblemIconId = LocalSaveData.LoadTeamEmblemId();
        // The home model, away model and emblem loads each run as separate coroutines and may
        // finish in any order. Each handle is kept so that a repeat visit stops a still-running
        // load first.
        _corLoadEmblemIcon = StartCoroutine(loadEmblemIcon(_imgConfirmEmblemIcon, iEmblemIconId));

        // 確認テキスト表示
        _txtConfirmTeamNameLong.text = LocalSaveData.LoadTeamNameLong();

        // カメラ表示
        _3DCamera.gameObject.SetActive(true);
    }

	// 3dモデル作成コルーチン
	public IEnumerator create3dModel(GameObject go, int uniformId, int socksId, int mainColorId, int subColorId, CSDEF.UNIFORM.SIDE side)
	{
		// One `PlayerModelAgent` per side is created on first use and then reused. Each call
		// disposes it before loading the new uniform.
		GameObject obj3d = null;
        // The config is written to the template's component, and the template is cloned after
        // that, so the clone is created from the template as it stands then.
        model3d.PlayerModelComponent work = _obj3dModel.GetComponent<model3d.PlayerModelComponent>();

        // 共通機能を利用し色々取得
        if (!_dicPlayerModelAgent.ContainsKey(side))
        {
            _dicPlayerModelAgent.Add(side, new PlayerModelAgent());
        }
        // Disposing before `SetModel` drops whatever the agent held from the last preview of this
        // side.
        _dicPlayerModelAgent[side].Dispose();
        yield return StartCoroutine(_dicPlayerModelAgent[side].SetModel(uniformId, socksId, mainColorId, subColorId, false));
        // Takes the model config the agent just built and hands it to the template's component
        // before cloning.
        work.Config = _dicPlayerModelAgent[side].GetModel();
        // モデル表示スペースの子に残る古いモデルを全部削除
        foreach (Transform child in go.transform)
        {
            // Clears earlier previews from this space, so one model per side is shown.
            Destroy(child.gameObject);
        }

        // 設定に合わせたユニフォームモデルの生成
        obj3d = (GameObject)Instantiate(_obj3dModel, go.transform, false);
        // Scaling waits inside `scale3dModel` until the clone reports it has finished loading.
        yield return StartCoroutine(scale3dModel(obj3d));
	}

	// 3dモデルの大きさを調整するコルーチン
	private IEnumerator scale3dModel(GameObject obj3dModelItem)
	{
		// Waits 0.1 seconds before reading the component.
		yield return new WaitForSeconds(0.1f);

		// 拡大率の指定
		model3d.PlayerModelComponent work = obj3dModelItem.GetComponent<model3d.PlayerModelComponent>();
		// ロード待ち
		yield return new WaitWhile(() => {
			// Polls each frame until the model component reports it has finished loading.
			return !work.IsFinished;
		});

		RectTransform rect3dModel = obj3dModelItem.GetComponent<RectTransform>();
		// Scales the model up 150 times and turns it 180 degrees around Y.
		rect3dModel.localScale = new Vector3(150, 150, 150);
		// Only the Y axis is turned.
		rect3dModel.Rotate(new Vector3(0.0f, 180, 0.0f));
	}

	// 3dモデルを自動で回す
	private IEnumerator rotate3dModel(GameObject obj3dModelItem)
	{
		yield return new WaitForSeconds(0.1f);

		RectTransform rect3dModel = obj3dModelItem.GetComponent<RectTransform>();

		// 5 degrees every 0.05 seconds is about 100 degrees per second, so a full turn takes about
		// 3.6 seconds.
		float rotateValue = 5;

		// Loops until the model object is destroyed.
		while (true)
		{
			yield return new WaitForSeconds(0.05f);

			// Unity's overloaded null check turns true once the object is destroyed, which ends
			// the loop.
			if (obj3dModelItem != null)
			{
				rect3dModel.Rotate(new Vector3(0.0f, rotateValue, 0.0f));
			}
			else
			{
				obj3dModelItem = null;
				break;
			}
		}
	}

	// エンブレムアイコン取得コルーチン
	private IEnumerator loadEmblemIcon(Image go, int teamEmblemId)
    {
        // The flag is set to false before `ExecSprite` is called, so a callback that runs at once
        // is not lost.
        Sprite loadTexture = null;
        bool isLoadEnd = false;

        // ※読み込めなければ鯖でDLと読み込み
        Ws.TextureLoader.EmblemAgent.ExecSprite(
            (Sprite tex) => {
                loadTexture = tex;
                isLoadEnd = true;
            },
            (uint)teamEmblemId, true);

        // 読み込み待ち
        yield return new WaitWhile(() => {
            // Polls each frame until the callback has fired.
            return !isLoadEnd;
        });

        // 生成
        ExtImage.SetSpriteAndEnabled(go, loadTexture);
    }

    /// <summary>
    /// Acts on the stage just finished, which is always the stage before the page on screen. Each
    /// case saves that page's choices and moves forward one page; the confirm page instead starts
    /// user creation.
    /// </summary>
    public void OnClickOkNext()
    {
        switch (_nowProgress)
        {
            // Team-name page. The name is cleaned, then checked locally, then checked on the
            // server before the page can change.
            case CSDEF.TUTORIAL.PROGRESS.MATCH:
                // The OK sound plays before validation. A failed check then adds the NG sound.
                USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

                // 使える文字以外は削除
                _ipfTeamNameLong.text = new string(_ipfTeamNameLong.text
                        .Where(n => !Char.IsSurrogate(n))
                        .ToArray());

                // Runs after surrogate characters are removed, so an emoji-only name ends up empty
                // and fails the first test.
                bool isPass = true;
                // Any old error is hidden before the checks, so only the current failure is shown.
                _txtErrorTeamNameLong.gameObject.SetActive(false);
				// 空白文字のみ禁止
				if(WSCCommon.IsNullOrWhiteSpace(_ipfTeamNameLong.text))
				{
                    // A failure here skips the length test, so at most one error is shown.
                    _txtErrorTeamNameLong.text = Ws.TextResources.GetText("TXT_TU__00024");
                    _txtErrorTeamNameLong.gameObject.SetActive(true);
                    isPass = false;
                }
				// 文字数過多
				else if (_ipfTeamNameLong.text.Length > 15)
				{
                    // `Length` counts UTF-16 units, and surrogates are already gone: a
                    // 15-character name passes, a 16-character name shows this error.
                    _txtErrorTeamNameLong.text = Ws.TextResources.GetText("TXT_TU__00023");
                    _txtErrorTeamNameLong.gameObject.SetActive(true);
                    isPass = false;
                }

                // フェーズ遷移
                if (isPass)
                {
                    // The server's forbidden-word check moves to the uniform page only if the name
                    // is accepted. While it is refused the stage stays MATCH, so the user can edit
                    // and press OK again.
                    StartCoroutine(checkNgWord());
                }
                // フェーズ途中でエラー
                else
                {
                    // The stage stays MATCH, so pressing OK again repeats the checks on the edited
                    // name.
                    USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
                }
                break;
            // Uniform page. Both sides' current choices are read from their info components and
            // saved.
            case CSDEF.TUTORIAL.PROGRESS.TEAM_NAME:
                USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
                // Home and away choices are read from their own info components.
                var homeSetting = _objSelectFieldHome.GetComponentInChildren<TutorialMainUniformSettingInfo>();
                var awaySetting = _objSelectFieldAway.GetComponentInChildren<TutorialMainUniformSettingInfo>();

                // ローカル保存
                Ws.LocalSaveData.SaveHomeUniformMainColorId(homeSetting._selectMainColorId);
                // These eight saved values are what `ShowConfirm` and `createUser` read back.
                Ws.LocalSaveData.SaveHomeUniformSubColorId(homeSetting._selectSubColorId);
                Ws.LocalSaveData.SaveAwayUniformMainColorId(awaySetting._selectMainColorId);
                Ws.LocalSaveData.SaveAwayUniformSubColorId(awaySetting._selectSubColorId);
                Ws.LocalSaveData.SaveHomeUniformId(homeSetting._selectUniformId);
                Ws.LocalSaveData.SaveHomeSocksId(homeSetting._selectSocksId);
                Ws.LocalSaveData.SaveAwayUniformId(awaySetting._selectUniformId);
                Ws.LocalSaveData.SaveAwaySocksId(awaySetting._selectSocksId);

                // ウインドウ表示切り替え
                ChangeSettingWindowByMode(CSDEF.TUTORIAL.PROGRESS.UNIFORM);

                break;
            // Emblem page. The framed emblem's id is saved, then the confirm page opens.
            case CSDEF.TUTORIAL.PROGRESS.UNIFORM:
                USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

                // ローカル保存
                Ws.LocalSaveData.SaveTeamEmblemId(_selectEmblemId);

                //フェーズ遷移
                ChangeSettingWindowByMode(CSDEF.TUTORIAL.PROGRESS.EMBLEM);
                break;
            // Confirm page. The preview camera goes off and both buttons are disabled before
            // creation, and nothing in this class enables them again.
            case CSDEF.TUTORIAL.PROGRESS.EMBLEM:
                // The camera that `ShowConfirm` turned on is switched off here.
                _3DCamera.gameObject.SetActive(false);
                // ボタン操作禁止
                _objPrev.GetComponent<Button>().interactable = false;
                // The Back button is disabled along with OK, so the page can no longer change.
                _objOkNext.GetComponent<Button>().interactable = false;
                // `createUser` hides the setup panel and shows the closing message itself.
                StartCoroutine(createUser());

                break;

            default:
                break;
        }
    }

    // チーム名正式選択時の禁止ワードをサーバとチェックする処理
    public IEnumerator checkNgWord()
    {
        // 送信
        yield return Ws.Net.WebApiManager.Request<Ws.Net.User.CheckNgWord>(
            new Ws.Net.User.CheckNgWord() {
                CheckWord = _ipfTeamNameLong.text,
                Lang = (int)Ws.LocalSaveData.LoadLanguage(),
            },
            isUseReqKey: true
        );
        // OKならば
        if (Ws.WorkData.Work.Result.User.CheckNgWord.IsOk)
        {
            // エラー文削除
            _txtErrorTeamNameLong.gameObject.SetActive(false);

            // 使用出来ない文字を削除し比較用文字取得
            OnValueChangeTextLong(_ipfTeamNameLong.text);

            // ローカル保存
            Ws.LocalSaveData.SaveTeamNameLong(_ipfTeamNameLong.text);

            //フェーズ遷移
            ChangeSettingWindowByMode(CSDEF.TUTORIAL.PROGRESS.TEAM_NAME);
        }
        // NGならばエラー出す
        else
        {
            // Refused name: the stage stays MATCH, so the user can edit the name and press OK
            // again.
            USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
            // Shown on its own, because `OnClickOkNext` hid any earlier error before starting this
            // check.
            _txtErrorTeamNameLong.text = Ws.TextResources.GetText("TXT_TU__00022");
            _txtErrorTeamNameLong.gameObject.SetActive(true);
        }
    }

    // 戻るボタンガ押されたとき
    public void OnClickPrev()
    {
        // Turns the preview camera off on every Back, since only the confirm page uses it.
        USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
        // The camera is turned back on only when `ShowConfirm` runs again.
        _3DCamera.gameObject.SetActive(false);

        // Each stage reopens the page one step back by passing the stage before it.
        switch (_nowProgress)
        {
            // On the name page there is no earlier page.
            case CSDEF.TUTORIAL.PROGRESS.MATCH:
                break;
            // Going back from the uniform page reopens the name page.
            case CSDEF.TUTORIAL.PROGRESS.TEAM_NAME:
                ChangeSettingWindowByMode(CSDEF.TUTORIAL.PROGRESS.MATCH);
                break;
            case CSDEF.TUTORIAL.PROGRESS.UNIFORM:
                ChangeSettingWindowByMode(CSDEF.TUTORIAL.PROGRESS.TEAM_NAME);
                break;
            case CSDEF.TUTORIAL.PROGRESS.EMBLEM:
                ChangeSettingWindowByMode(CSDEF.TUTORIAL.PROGRESS.UNIFORM);
                break;
            default:
                break;
        };
    }

    // チーム名入力時に正式・略称の入力文字を確認する処理
    public void OnValueChangeTextLong(string input)
    {
        // 使用不可能文字削除
        input = new string(input
                .Where(n => !Char.IsSurrogate(n))
                .ToArray());
        // Surrogate code units are dropped one by one, so both halves of a pair go and the rest of
        // the text is kept. The cleaned text is written back to the field.
        _ipfTeamNameLong.text = input;
    }

    // uniformsettingでhomeとawayを切り替えるのに使う
    public void OnClickHomeAway()
    {
        // Calls the handler for the side that is not current, which updates `_bHome`.
        if (_bHome)
        {
            OnClickAway();
        }
        else
        {
            OnClickHome();
        }
    }

    // 注意文表示
    public void OnClickWarning()
    {
        // Started as a coroutine so the click handler returns at once.
        StartCoroutine(showWarning());
    }

    // 注意文表示コルーチン
    public IEnumerator showWarning()
    {
        // The title and message texts come from text resources.
        var title = TextResources.GetText("TXT_TU__00041");
        var message = TextResources.GetText("TXT_TU__00040");

        // OK-only dialog. The coroutine ends when the dialog closes and returns no choice.
        DialogManager.Instance.ShowDialog(
            message,
            DialogManager.TemplateType.OkOnly,
            title);
        // Polls each frame until the dialog manager reports no active dialog.
        yield return new WaitWhile(() =>
        {
            return DialogManager.Instance.IsActive();
        });
    }
	/// <summary>
	/// Requests six sprites one at a time and waits for each callback before the next. The sprites
	/// are not kept here, only completion is tracked, and `_bPrevMatch` turns true only after the
	/// last one.
	/// </summary>
	public IEnumerator loadPrevMatch() {
        // マッチで使う画像を事前に読み込み
		_bPrevMatch = false;
		// One flag is reused for all six loads and set to false before each request.
		bool bLoadFlag = false;
		// Resetting the flag before each call, not after, keeps a callback that runs at once from
		// being lost, which would stall the wait.
		Ws.TextureLoader.FlagIconAgent.ExecSprite ( (Sprite tex) => {
			bLoadFlag = true;
		}, Ws.TextureLoader.FlagIconAgent.defaultId, OPTION.FLAGTYPE.SQUARE);
		yield return new WaitWhile (() => {
			return !bLoadFlag;
		});
		// The remaining loads follow the same pattern: reset the flag, request, wait for the
		// callback.
		bLoadFlag = false;
		Ws.TextureLoader.UniformIconAgent.ExecSprite ( (Sprite tex) => {
			bLoadFlag = true;
		}, Ws.TextureLoader.UniformIconAgent.CUSTOM_STRAT_ID, Ws.TextureLoader.UniformIconAgent.CUSTOM.MAIN);
		yield return new WaitWhile (() => {
			return !bLoadFlag;
		});
		bLoadFlag = false;
		Ws.TextureLoader.UniformIconAgent.ExecSprite ( (Sprite tex) => {
			bLoadFlag = true;
		}, Ws.TextureLoader.UniformIconAgent.CUSTOM_STRAT_ID, Ws.TextureLoader.UniformIconAgent.CUSTOM.SUB);
		yield return new WaitWhile (() => {
			return !bLoadFlag;
		});
		bLoadFlag = false;
		Ws.TextureLoader.UniformIconAgent.ExecSprite ( (Sprite tex) => {
			bLoadFlag = true;
		}, Ws.TextureLoader.UniformIconAgent.CUSTOM_SOX_STRAT_ID, Ws.TextureLoader.UniformIconAgent.CUSTOM.MAIN);
		yield return new WaitWhile (() => {
			return !bLoadFlag;
		});
		bLoadFlag = false;
		Ws.TextureLoader.UniformIconAgent.ExecSprite ( (Sprite tex) => {
			bLoadFlag = true;
		}, Ws.TextureLoader.UniformIconAgent.CUSTOM_SOX_STRAT_ID, Ws.TextureLoader.UniformIconAgent.CUSTOM.SUB);
		yield return new WaitWhile (() => {
			return !bLoadFlag;
		});
		bLoadFlag = false;
		Ws.TextureLoader.EmblemAgent.ExecSprite ( (Sprite tex) => {
			bLoadFlag = true;
		}, Ws.TextureLoader.EmblemAgent.INITIAL_STRAT_ID, true);
		yield return new WaitWhile (() => {
			return !bLoadFlag;
		});
		// Releases the wait in `doTutorialMatch`.
		_bPrevMatch = true;
	}
}
