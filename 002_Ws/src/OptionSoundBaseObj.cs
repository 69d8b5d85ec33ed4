/// <summary>
/// Lets the player set four audio channels, BGM, system SE, match effects and voice, each with a
/// slider and an on/off toggle, and saves the changes on OK. onOpenCloseWindow loads the saved
/// volumes and mute flags into the controls and seeds the shared option request. The slider and
/// toggle handlers apply volumes live through USnd and keep option's sound fields in step.
/// onClickOk compares the controls with the saved values and runs soundChange only if something
/// differs; soundChange sends option to the server and then saves locally. onClickCancel and the
/// back key reload the saved values instead. A toggle that is on means the channel is audible, so
/// every saved mute flag is the inverse of isOn.
/// </summary>
public class OptionSoundBaseObj : PopupBase, Ws.IBackKeyMessage
{
    #region アサイン

	/// <summary> アサイン: ポップアップパネル </summary>
	private UnityEngine.UI.Image _imgPopUpParent;
	/// <summary> アサイン: ポップアップタイトルテキスト </summary>
	public UnityEngine.UI.Text _txtTitle;
	/// <summary> アサイン: OKボタンテキスト </summary>
	public UnityEngine.UI.Text _txtOk;
	/// <summary> アサイン: Cancelボタンテキスト </summary>
	public UnityEngine.UI.Text _txtCancel;

	/// <summary> アサイン: システム音タイトル </summary>
	public UnityEngine.UI.Text _txtBgm;
	/// <summary> アサイン: システム音ミュートトグル </summary>
	public UnityEngine.UI.Toggle _tglBgmMute;
	/// <summary> アサイン: システム音スライダー </summary>
	public UnityEngine.UI.Slider _sldBgm;
	/// <summary> アサイン: システム音バックグラウンドイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgBgmBackgroundOff;
	/// <summary> アサイン: システム音フィルイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgBgmFillOff;
	/// <summary> アサイン: システム音ハンドルイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgBgmHandleOff;

	/// <summary> アサイン: システム音タイトル </summary>
	public UnityEngine.UI.Text _txtSe;
	/// <summary> アサイン: システム音ミュートトグル </summary>
	public UnityEngine.UI.Toggle _tglSeMute;
	/// <summary> アサイン: システム音スライダー </summary>
	public UnityEngine.UI.Slider _sldSe;
	/// <summary> アサイン: システム音バックグラウンドイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgSeBackgroundOff;
	/// <summary> アサイン: システム音フィルイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgSeFillOff;
	/// <summary> アサイン: システム音ハンドルイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgSeHandleOff;

	/// <summary> アサイン: 試合演出音タイトル </summary>
	public UnityEngine.UI.Text _txtStadium;
	/// <summary> アサイン: 試合演出音ミュートトグル </summary>
	public UnityEngine.UI.Toggle _tglStadiumMute;
	/// <summary> アサイン: 試合演出音スライダー </summary>
	public UnityEngine.UI.Slider _sldStadium;
	/// <summary> アサイン: 試合演出音バックグラウンドイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgStadiumBackgroundOff;
	/// <summary> アサイン: 試合演出音フィルイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgStadiumFillOff;
	/// <summary> アサイン: 試合演出音ハンドルイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgStadiumHandleOff;

	/// <summary> アサイン: ライブ音タイトル </summary>
	public UnityEngine.UI.Text _txtLive;
	/// <summary> アサイン: ライブ音ミュートトグル </summary>
	public UnityEngine.UI.Toggle _tglLiveMute;
	/// <summary> アサイン: ライブ音スライダー </summary>
	public UnityEngine.UI.Slider _sldLive;
	/// <summary> アサイン: ライブ音バックグラウンドイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgLiveBackgroundOff;
	/// <summary> アサイン: ライブ音フィルイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgLiveFillOff;
	/// <summary> アサイン: ライブ音ハンドルイメージ(OFF) </summary>
	public UnityEngine.UI.Image _imgLiveHandleOff;

	#endregion

	/// <summary> SE：OP_S_017 クリックS(タップしたアナウンス)</summary> 
	public static string opAnnounceSampleLabel = string.Empty;

    #region 内部変数

	/// <summary> idからテキストデータ検索 </summary>
	private System.Collections.Generic.Dictionary<string, string> _textIdList;
	/// <summary> アサインからテキスト検索 </summary>
	private System.Collections.Generic.Dictionary<string, UnityEngine.UI.Text> _textListAll;

	// テキスト表示
	private const string TEXT_ID_0001 = "TXT_TEMP_0001";	// システム音
	private const string TEXT_ID_0002 = "TXT_TEMP_0002";	// OK
	private const string TEXT_ID_0003 = "TXT_TEMP_0003";	// Cancel
	private const string TEXT_ID_0004 = "TXT_TEMP_0004";	// BGM
	private const string TEXT_ID_0005 = "TXT_TEMP_0005";	// SE
	private const string TEXT_ID_0006 = "TXT_TEMP_0006";	// スタジアム
	private const string TEXT_ID_0007 = "TXT_TEMP_0007";	// ボイス

	/// <summary> 選択したオプション設定をサーバに連携 </summary>
	private Ws.Net.User.SetOption option = new Ws.Net.User.SetOption();

	/// <summary>
	/// Each counter stays 0 until its slider handler is first called; that call only sets it to 1,
	/// and every later call applies and records the volume. The counters are never reset, so only
	/// the first call in this object's lifetime is skipped.
	/// </summary>
	private int forBgmInit = 0;		// 通知タイミング Bgmが最初に動かない問題対応
	private int forSeInit = 0;		// 通知タイミング Seが最初に動かない問題対応
	private int forStadiumInit = 0;	// 通知タイミング Stadiumが最初に動かない問題対応
	private int forVoiceInit = 0;	// 通知タイミング Voiceが最初に動かない問題対応

	///<summary> MUTEOFF状態判定　フラグ initで動く問題があるので1回以上切り替えをしていたらtrueになる</summary> 
	private bool isToggleBgmBusy = true;
	/// <summary>
	/// Each of the four flags starts true, and Start clears it when the saved mute for its channel
	/// is false. While a flag is still true, the next change of its toggle only clears the flag and
	/// does not set the slider's enabled state.
	/// </summary>
	private bool isToggleSeBusy = true;
	private bool isToggleStadiumBusy = true;
	private bool isToggleLiveBusy = true;

	#endregion

    /// <summary>
    /// Each key of _textIdList must also be a key of _textListAll, or the Dictionary indexer in the
    /// loop below throws KeyNotFoundException.
    /// </summary>
    private void Start()
    {
		// テキストのIDを登録
		_textIdList = new System.Collections.Generic.Dictionary<string, string>
		{
					{TEXT_ID_0001, Ws.TextResources.GetText("TXT_OP__00003")},
					{TEXT_ID_0002, Ws.TextResources.GetText("TXT_OP__00028")},
					{TEXT_ID_0003, Ws.TextResources.GetText("TXT_OP__00027")},
					{TEXT_ID_0004, Ws.TextResources.GetText("TXT_OP__00017")},
					{TEXT_ID_0005, Ws.TextResources.GetText("TXT_OP__00018")},
					{TEXT_ID_0006, Ws.TextResources.GetText("TXT_OP__00052")},
					{TEXT_ID_0007, Ws.TextResources.GetText("TXT_OP__00019")}
		};
		
		// テキスト情報登録
		_textListAll = new System.Collections.Generic.Dictionary<string, UnityEngine.UI.Text>
		{
					{ TEXT_ID_0001, _txtTitle }, 
					{ TEXT_ID_0002, _txtOk },
					{ TEXT_ID_0003, _txtCancel },
					{ TEXT_ID_0004, _txtBgm },
					{ TEXT_ID_0005, _txtSe },
					{ TEXT_ID_0006, _txtStadium },
					{ TEXT_ID_0007, _txtLive }
		};
				
		string adjustStr = null;	// とりあえずnull

		// テキストを検索して代入
		foreach (var pair in _textIdList)
		{
			// adjustStr is null here, so every caption takes the text looked up from the
			// resources.
			_textListAll[pair.Key].text = adjustStr == null ? pair.Value : adjustStr;
		}

		//各スライダーのMUTEONOFF状態を記録する
		if (!Ws.LocalSaveData.LoadBgmMute())
		{
			// A saved mute of false means the channel is audible, so its flag is cleared and the
			// first toggle change updates the slider at once.
			isToggleBgmBusy = false;
		}
		
		if (!Ws.LocalSaveData.LoadSeMute())
		{
			isToggleSeBusy = false;
		}

		if (!Ws.LocalSaveData.LoadStadiumMute()) 
		{
			isToggleStadiumBusy = false;
		}

		if (!Ws.LocalSaveData.LoadVoiceMute())
		{
			isToggleLiveBusy = false;
		}

		//スライダーが動かないよう再生中は押せないようにしている
		_sldBgm.enabled = _tglBgmMute.isOn;
		_sldSe.enabled = _tglSeMute.isOn;
		_sldStadium.enabled = _tglStadiumMute.isOn;
		_sldLive.enabled = _tglLiveMute.isOn;
    }

    /// <summary>
    /// 親画面から初期化処理を呼びます
    /// </summary>
    /// <param name="parent"></param>
    public void init(UnityEngine.UI.Image parent)
    {
        // Must run before OK or Cancel, because both close the popup by hiding this parent image.
        _imgPopUpParent = parent;
		onOpenCloseWindow();
		// Stops any switch sound that started while the controls were being set.
		USnd.AudioManager.StopLabel(Ws.SoundManager.SE_SWITCH);
	}

	/// <summary>
	/// onClick:OK
	/// </summary>
	/// <remarks>
	///	ボタンをClickA遷移させるときにこのスクリプトを呼ぶ
	/// </remarks>
	public void onClickOk()
	{
		// The confirmation sound plays only while the system SE toggle is on, that is, while
		// system sounds are audible.
		if (_tglSeMute.isOn)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		}

        // Any difference between the controls and the saved data leads to a save. Mute is compared
        // with the inverted toggle: a saved BGM mute of false and a toggle that is on give false
        // != false, so there is no difference.
        if (Ws.LocalSaveData.LoadBgmVolume() != _sldBgm.value ||
            Ws.LocalSaveData.LoadBgmMute() != !_tglBgmMute.isOn ||
            Ws.LocalSaveData.LoadSeVolume() != _sldSe.value ||
            Ws.LocalSaveData.LoadSeMute() != !_tglSeMute.isOn ||
            Ws.LocalSaveData.LoadStadiumVolume() != _sldStadium.value ||
            Ws.LocalSaveData.LoadStadiumMute() != !_tglStadiumMute.isOn ||
            Ws.LocalSaveData.LoadVoiceVolume() != _sldLive.value ||
            Ws.LocalSaveData.LoadVoiceMute() != !_tglLiveMute.isOn)
        {
            // soundChange closes the popup itself once the request and the local save are done.
            StartCoroutine(this.soundChange());
        }
        else
        {
            // 値の変更がなかったら更新せず閉じる
            _imgPopUpParent.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// OP/ユーザー情報変更を通信する
	/// </summary>
	/// <returns></returns>
	public System.Collections.IEnumerator soundChange()
	{
		// optionInfo supplies each non-sound field of option. The sound fields already hold what
		// onOpenCloseWindow seeded and the handlers updated.
		Ws.WorkData.User.OptionWork optionInfo = Ws.WorkData.Work.User.Option;

		// サーバー側にリクエスト(自分のサウンド以外は送らない、トグルの調子が悪いため)
		UnityEngine.Debug.Log("option.Sound---> 通信!");

		// サーバーに送るデータに変換
		option.PushBp = optionInfo.PushBp;
		option.PushGp = optionInfo.PushGp;
		option.PushMatch = optionInfo.PushMatch;
		option.PushTm = optionInfo.PushTm;
		option.PushEvent = optionInfo.PushEvent;
		option.PushLeague = optionInfo.PushLeague;
		option.PushOther = optionInfo.PushOther;
		option.PushTimeEnabled = optionInfo.PushTimeEnabled;
		option.PushTimeStart = optionInfo.PushTimeStart;
		option.PushTimeEnd = optionInfo.PushTimeEnd;
		option.LanguageText = System.Convert.ToInt32(optionInfo.LanguageText);
		option.LanguageVoiceId = optionInfo.LanguageVoiceId;
		option.GraphicCard = System.Convert.ToInt32(optionInfo.GraphicCard);
		option.GraphicMatch = System.Convert.ToInt32(optionInfo.GraphicMatch);
		option.CardLock = optionInfo.CardLock;

		// 入力用
		yield return Ws.Net.WebApiManager.Request(option);

		// 保存
		Ws.LocalSaveData.SaveBgmVolume(_sldBgm.value);	
		// These saves run only after the request yield has returned, so the popup stays open while
		// the request is pending.
		Ws.LocalSaveData.SaveSeVolume(_sldSe.value);
		Ws.LocalSaveData.SaveStadiumVolume(_sldStadium.value);
		Ws.LocalSaveData.SaveVoiceVolume(_sldLive.value);
		Ws.LocalSaveData.SaveBgmMute(!_tglBgmMute.isOn);
		Ws.LocalSaveData.SaveSeMute(!_tglSeMute.isOn);
		Ws.LocalSaveData.SaveStadiumMute(!_tglStadiumMute.isOn);
		Ws.LocalSaveData.SaveVoiceMute(!_tglLiveMute.isOn);

		// Stops the voice and stadium samples that the slider click handlers may have started.
		USnd.AudioManager.StopLabel(opAnnounceSampleLabel);
		USnd.AudioManager.StopLabel(OptionHomeController.OP_SOUND_STADIUM_SAMPLE);

		//サウンド設定をセット
		Ws.SoundManager.SetVolume();

		// ポップアップ終了
		_imgPopUpParent.gameObject.SetActive(false);
	}

	/// <summary>
	/// onClick:Cancel
	/// </summary>
	/// <remarks>
	///	ボタンをClickA遷移させるときにこのスクリプトを呼ぶ
	/// 値を戻す処理を追加
	/// </remarks>
	public void onClickCancel()
	{
		// サウンドをチェック
		if (_tglSeMute.isOn)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
		}

		// 1つ前の状態に戻す
		onOpenCloseWindow();
		// The onOpenCloseWindow call above reloads the saved values, which discards every unsaved
		// slider and toggle change before the popup closes.
		USnd.AudioManager.StopLabel(Ws.SoundManager.SE_SWITCH);

		// ポップアップ終了
		_imgPopUpParent.gameObject.SetActive(false);
	}

	/// <summary>
	/// ポップアップ制御
	/// 開いた時と,クローズボタンの処理
	/// </summary>
	private void onOpenCloseWindow()
	{
		// Shared by init and onClickCancel. It copies the saved volumes and the inverted mute
		// flags into the controls and calls SetVolume again.
		Ws.WorkData.User.OptionWork optionInfo = Ws.WorkData.Work.User.Option;

		// 入力用
		// optionはワークの値を表示
		_sldBgm.value = Ws.LocalSaveData.LoadBgmVolume();
		_sldSe.value = Ws.LocalSaveData.LoadSeVolume();
		_sldStadium.value = Ws.LocalSaveData.LoadStadiumVolume();
		_sldLive.value = Ws.LocalSaveData.LoadVoiceVolume();
		_tglBgmMute.isOn = !Ws.LocalSaveData.LoadBgmMute();
		_tglSeMute.isOn = !Ws.LocalSaveData.LoadSeMute();
		_tglStadiumMute.isOn = !Ws.LocalSaveData.LoadStadiumMute();
		_tglLiveMute.isOn = !Ws.LocalSaveData.LoadVoiceMute();

		// MUTEOFFのときフィルを表示　稀に連続でOPENする時onValueChangedが呼ばれないので、子側のImageをアクティブにするのではなくフィル部分を表示させるように応急実装している
		_imgBgmFillOff.gameObject.SetActive(_tglBgmMute.isOn);
		_imgSeFillOff.gameObject.SetActive(_tglSeMute.isOn);
		_imgStadiumFillOff.gameObject.SetActive(_tglStadiumMute.isOn);
		_imgLiveFillOff.gameObject.SetActive(_tglLiveMute.isOn);

		// 試合演出音の停止
		USnd.AudioManager.StopLabel(opAnnounceSampleLabel);
		USnd.AudioManager.StopLabel(OptionHomeController.OP_SOUND_STADIUM_SAMPLE);

		//サウンド設定をセット
		Ws.SoundManager.SetVolume();

        // The sound fields start from the work data, not from the local save. The handlers
        // overwrite them as the player changes controls, and soundChange sends whatever they hold.
        option.SoundBgmVolume = optionInfo.SoundBgmVolume;
        option.SoundBgmMute = optionInfo.SoundBgmMute;
        option.SoundSystemVolume = optionInfo.SoundSystemVolume;
        option.SoundSystemMute = optionInfo.SoundSystemMute;
        option.SoundStadiumVolume = optionInfo.SoundStadiumVolume;
        option.SoundStadiumMute = optionInfo.SoundStadiumMute;
        option.SoundVoiceVolume = optionInfo.SoundVoiceVolume;
        option.SoundVoiceMute = optionInfo.SoundVoiceMute;
	}

	/// <summary>
	/// onValueChanged_Sl:システム音スライダー
	/// </summary>
	/// <remarks>
	/// Volume > Auido > 設定してない項目は0になる
	/// スライダーが変更するたびボリュームをセット
	/// </remarks>
	public void onValueChangedBgmSlider()
	{
		// Skips only the very first call, as the counters above describe.
		if (forBgmInit == 0) {
			//通知タイミング　Bgmが最初に動かない問題対応
			forBgmInit = 1;
		} else {
			// The value is applied live. option gets it through Convert.ToUInt32, which rounds to
			// the nearest integer with halves going to even: 2.5 gives 2 and 3.7 gives 4. It
			// throws OverflowException for values that round below zero.
			USnd.AudioManager.SetMasterVolume("BGM", _sldBgm.value, -1);

			// 値の同期
			option.SoundBgmVolume = System.Convert.ToUInt32(_sldBgm.value);
			UnityEngine.Debug.Log("option.SoundBgmVolume>>" + option.SoundBgmVolume);
		}
	}

	/// <summary>
	/// システム音ミュートトグル(Mute)
	/// </summary>
	/// <remarks>
	/// 音はいらないので何も鳴らなくする
	/// </remarks>
	public void onValueChangedBgm()
	{
		// サウンドをチェック
		if (_tglSeMute.isOn)
		{
			// The switch sound depends on the system SE toggle, not on the BGM toggle.
			USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		}

		// スライダー動かないように
		if (!isToggleBgmBusy)
		{
			// While the busy flag is still set, the first change only clears it and leaves the
			// slider's enabled state as it was.
			_sldBgm.enabled = _tglBgmMute.isOn;
		}
		else
		{
			isToggleBgmBusy = false;
		}

		// パネル表の制御
		_imgBgmBackgroundOff.gameObject.SetActive(!_tglBgmMute.isOn);
		_imgBgmFillOff.gameObject.SetActive(_tglBgmMute.isOn);
		_imgBgmHandleOff.gameObject.SetActive(!_tglBgmMute.isOn);

		UnityEngine.Debug.Log("_tglBgmMute.isOn>>" + _tglBgmMute.isOn);
		// Turning BGM off sets its master volume to 0 rather than stopping playback, and turning
		// it on restores the slider value. The child ImageBgmMuteOn is found by name and must
		// exist under the toggle.
		if (_tglBgmMute.isOn == false) {
			USnd.AudioManager.SetMasterVolume("BGM", 0f, -1);
			_tglBgmMute.transform.FindChild("ImageBgmMuteOn").gameObject.SetActive(false);
		} else {
			USnd.AudioManager.SetMasterVolume("BGM", _sldBgm.value, -1);
			_tglBgmMute.transform.FindChild("ImageBgmMuteOn").gameObject.SetActive(true);
		}

		// Muteを格納
		option.SoundBgmMute = !_tglBgmMute.isOn;
	}

	/// <summary>
	/// onValueChanged_Sl:効果音スライダー
	/// 効果音スライダー、マスター側で現在のレベルを送る
	/// </summary>
	public void onValueChangedSeSlider()
	{
		if (forSeInit == 0) {
			//通知タイミング　Seが最初に動かない問題対応
			forSeInit = 1;
		} else {
			// Same pattern as BGM, applied to the SE_SYSTEM master volume and option's system
			// volume.
			USnd.AudioManager.SetMasterVolume("SE_SYSTEM", _sldSe.value, -1);
		
			// 値の同期
			option.SoundSystemVolume = System.Convert.ToUInt32(_sldSe.value);
		}
	}

	/// <summary>
	/// onClick_Sl:効果音スライダー（SEのみはなえん音を出す）
	/// </summary>
	public void onClickSeSlider()
	{
		// サウンドをチェック
		if (_tglSeMute.isOn)
		{
			// Plays a sample sound so the player can hear the SE level, but only while system SE
			// is audible.
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		}
	}

	/// <summary>
	/// onValueChanged_Tgl:効果音ミュートトグル(Mute)
	/// </summary>
	public void onValueChangedSe()
	{
		// Unlike the other toggle handlers, this one plays the switch sound without checking any
		// toggle.
		USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);

		// スライダー動かないように
		if (!isToggleSeBusy)
		{
			_sldSe.enabled = _tglSeMute.isOn;
		}
		else
		{
			isToggleSeBusy = false;
		}

		// パネル表の制御
		_imgSeBackgroundOff.gameObject.SetActive(!_tglSeMute.isOn);
		_imgSeFillOff.gameObject.SetActive(_tglSeMute.isOn);
		_imgSeHandleOff.gameObject.SetActive(!_tglSeMute.isOn);

		if (_tglSeMute.isOn == false) {
			// Turning system SE off stops the SE_SYSTEM category instead of changing its master
			// volume. Turning it on leaves the volume as the slider set it.
			USnd.AudioManager.StopCategory("SE_SYSTEM");
			_tglSeMute.transform.FindChild("ImageSeMuteOn").gameObject.SetActive(false);
		} else {
			_tglSeMute.transform.FindChild("ImageSeMuteOn").gameObject.SetActive(true);
		}

		// Muteを格納
		option.SoundSystemMute = !_tglSeMute.isOn;
	}

	/// <summary>
	/// onValueChanged_Sl:試合演出音スライダー
	/// </summary>
	public void onValueChangedStadiumSlider()
	{
		if (forStadiumInit == 0) {
			//通知タイミング　Stadiumが最初に動かない問題対応
			forStadiumInit = 1;
		} else {
			// The stadium slider drives the SE_MATCH master volume and option's stadium volume.
			USnd.AudioManager.SetMasterVolume("SE_MATCH", _sldStadium.value, -1);

			// 値の同期
			option.SoundStadiumVolume = System.Convert.ToUInt32(_sldStadium.value);
		}
	}

	/// <summary>
	/// onClick_Sl:試合演出音スライダー
	/// </summary>
	public void onClickStadiumSlider()
	{
		// サウンドをチェック
		if (_tglStadiumMute.isOn)
		{
			// The sample plays only while the stadium channel is audible. soundChange and
			// onOpenCloseWindow stop it again.
			USnd.AudioManager.Play(OptionHomeController.OP_SOUND_STADIUM_SAMPLE);
		}
	}

	/// <summary>
	/// onValueChanged_Tgl:試合演出音ミュートトグル(Mute)
	/// </summary>
	public void onValueChangedStadium()
	{
		// サウンドをチェック
		if (_tglSeMute.isOn)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		}

		// スライダー動かないように
		if (!isToggleStadiumBusy)
		{
			_sldStadium.enabled = _tglStadiumMute.isOn;
		}
		else
		{
			isToggleStadiumBusy = false;
		}

		// パネル表の制御
		_imgStadiumBackgroundOff.gameObject.SetActive(!_tglStadiumMute.isOn);
		_imgStadiumFillOff.gameObject.SetActive(_tglStadiumMute.isOn);
		_imgStadiumHandleOff.gameObject.SetActive(!_tglStadiumMute.isOn);

		if (_tglStadiumMute.isOn == false) {
			// Turning it off stops the SE_MATCH category, as with system SE.
			USnd.AudioManager.StopCategory("SE_MATCH");
			_tglStadiumMute.transform.FindChild("ImageStadiumMuteOn").gameObject.SetActive(false);
		} else {
			_tglStadiumMute.transform.FindChild("ImageStadiumMuteOn").gameObject.SetActive(true);
		}
		// Muteを格納
		option.SoundStadiumMute = !_tglStadiumMute.isOn;
	}

	/// <summary>
	/// onValueChanged_Sl:ライブ音スライダー
	/// </summary>
	public void onValueChangedLiveSlider()
	{
		if (forVoiceInit == 0) {
			//通知タイミング　Voiceが最初に動かない問題対応
			forVoiceInit = 1;
		} else {
			// The voice slider drives the VOICE master volume and option's voice volume.
			USnd.AudioManager.SetMasterVolume("VOICE", _sldLive.value, -1);

			// 値の同期
			option.SoundVoiceVolume = System.Convert.ToUInt32(_sldLive.value);
		}

	}

	/// <summary>
	/// onClick_Sl:ライブ音スライダー
	/// </summary>
	public void onClickLiveSlider()
	{
		// 1番目(ユニーク)のアナウンスを鳴らす
		if (_tglLiveMute.isOn)
		{
            // opAnnounceSampleLabel is a public static field that other code may set. It is
            // stopped again on OK, on reopening and on Cancel.
            USnd.AudioManager.Play(opAnnounceSampleLabel);
		}
	}

	/// <summary>
	/// onValueChanged_Tgl:ライブ音ミュートトグル(Mute)
	/// </summary>
	public void onValueChangedLive()
	{
		// サウンドをチェック
		if (_tglSeMute.isOn)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		}

		// スライダー動かないように
		if (!isToggleLiveBusy)
		{
			_sldLive.enabled = _tglLiveMute.isOn;
		}
		else
		{
			isToggleLiveBusy = false;
		}


		// パネル表の制御
		_imgLiveBackgroundOff.gameObject.SetActive(!_tglLiveMute.isOn);
		_imgLiveFillOff.gameObject.SetActive(_tglLiveMute.isOn);
		_imgLiveHandleOff.gameObject.SetActive(!_tglLiveMute.isOn);

		if (_tglLiveMute.isOn == false) {
			// Turning it off stops the VOICE category.
			USnd.AudioManager.StopCategory("VOICE");
			_tglLiveMute.transform.FindChild("ImageLiveMuteOn").gameObject.SetActive(false);
		} else {
			_tglLiveMute.transform.FindChild("ImageLiveMuteOn").gameObject.SetActive(true);
		}

		// Muteを格納
		option.SoundVoiceMute = !_tglLiveMute.isOn;
	}

	/// <summary>
	/// GUIシーンバックキー処理.
	/// GUIシーンで戻るボタンが押されたときに呼び出されます.
	/// </summary>
    void Ws.IBackKeyMessage.OnBackKeyRecieved()
    {
        // The back key acts exactly like Cancel: it restores the saved values and closes the
        // popup.
        onClickCancel();
    }
}
