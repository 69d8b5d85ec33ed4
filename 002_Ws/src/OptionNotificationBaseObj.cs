/*
 * Edits push-notification settings through a pending SetOption request. init copies the stored
 * option (Work.User.Option) into the toggles and into the pending start and end hours. Hour
 * buttons write straight into the pending request, while toggle states are read only when OK is
 * pressed. OK sends the request only if some push field differs from the stored option, then
 * rebuilds local notifications and closes the parent image. Cancel restores the display from the
 * stored option. loopItem must be called for the hour lists to have buttons.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws.Net;
using Ws.Net.User;
using Ws.WorkData.User;

/// <summary>
/// プッシュ通知設定ダイアログ: 通知の種類ごとの ON/OFF と、通知しない時間帯(開始・終了の時刻).
/// OK で user.SetOption を送り、端末の通知(ローカルプッシュ)を組み直す.
/// </summary>
public class OptionNotificationBaseObj : PopupBase
{
	public Toggle _tglGp;			// 全般(GP回復)
	public Toggle _tglBp;			// バトルポイント回復
	public Toggle _tglMatch;		// 対戦・交流
	public Toggle _tglTm;			// 公式大会
	public Toggle _tglEvent;		// イベント
	public Toggle _tglTimeEnabled;	// 時間帯指定

	public Text _txtTimeStart;
	public Text _txtTimeEnd;

	// 時刻の一覧(開始用・終了用)と、その1行
	public GameObject _objLoopTopStart;
	public GameObject _objLoopTopEnd;
	public GameObject _objLoopItem;

	private Image _imgPopUpParent;

	// 時刻は 1～24 (0時は 24)
	private const uint HOUR_MIN = 1;
	private const uint HOUR_MAX = 24;

	/// <summary>
	/// This single pending request is reused for every opening of the dialog. The hours live here
	/// between clicks; the on/off flags live in the toggles until readToggles runs.
	/// </summary>
	private SetOption option = new SetOption();

	/// <summary>
	/// 初期化: 今の設定を表示する
	/// </summary>
	public void init(Image parent)
	{
		_imgPopUpParent = parent;
		resetFromWork();
	}

	/// <summary>
	/// 時刻の一覧を作る
	/// </summary>
	public void loopItem()
	{
		createHourItems(_objLoopTopStart, true);
		createHourItems(_objLoopTopEnd, false);
	}

	private void createHourItems(GameObject top, bool isStart)
	{
		foreach (Transform n in top.transform)
		{
			// Destroy is deferred to the end of the frame, so removing children while iterating
			// the transform does not disturb the loop. The old items are still children for the
			// rest of this frame.
			Destroy(n.gameObject);
		}
		for (uint hour = HOUR_MIN; hour <= HOUR_MAX; hour++)
		{
			// Copies the hour into a fresh local so each button's closure keeps its own value.
			// Capturing the loop variable directly would make every button report 25, its value
			// after the loop ends.
			uint targetHour = hour;
			GameObject item = Instantiate(_objLoopItem, top.transform);
			item.GetComponentInChildren<Text>().text = getHourText(targetHour);
			item.GetComponentInChildren<Button>().onClick.AddListener(delegate()
			{
				onClickHour(targetHour, isStart);
			});
		}
	}

	/// <summary>
	/// Only the pending request and the labels change here; nothing is sent until OK.
	/// </summary>
	private void onClickHour(uint hour, bool isStart)
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);
		if (isStart)
		{
			option.PushTimeStart = hour;
		}
		else
		{
			option.PushTimeEnd = hour;
		}
		dispTime();
	}

	/// <summary>
	/// OKボタン押下時: 変更があれば送って端末の通知を組み直す
	/// </summary>
	public void onClickOk()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
		// The toggles must be read before the comparison, because the pending request holds only
		// stale flags until this call.
		readToggles();
		OptionWork optionInfo = Ws.WorkData.Work.User.Option;
		// Compares all eight push fields. If nothing changed, the dialog closes without any
		// network request.
		if (optionInfo.PushGp != option.PushGp || optionInfo.PushBp != option.PushBp ||
			optionInfo.PushMatch != option.PushMatch || optionInfo.PushTm != option.PushTm ||
			optionInfo.PushEvent != option.PushEvent || optionInfo.PushTimeEnabled != option.PushTimeEnabled ||
			optionInfo.PushTimeStart != option.PushTimeStart || optionInfo.PushTimeEnd != option.PushTimeEnd)
		{
			StartCoroutine(pushChange());
		}
		else
		{
			_imgPopUpParent.gameObject.SetActive(false);
		}
	}

	private IEnumerator pushChange()
	{
		// プッシュ通知以外は今の設定のまま送る
		OptionWork optionInfo = Ws.WorkData.Work.User.Option;
		// Fields this dialog does not edit are copied from the stored option, so the request
		// carries their current values instead of whatever the pending object held.
		option.PushLeague = optionInfo.PushLeague;
		option.PushOther = optionInfo.PushOther;
		option.SoundBgmVolume = optionInfo.SoundBgmVolume;
		option.SoundBgmMute = optionInfo.SoundBgmMute;
		option.SoundSystemVolume = optionInfo.SoundSystemVolume;
		option.SoundSystemMute = optionInfo.SoundSystemMute;
		option.SoundStadiumVolume = optionInfo.SoundStadiumVolume;
		option.SoundStadiumMute = optionInfo.SoundStadiumMute;
		option.SoundVoiceVolume = optionInfo.SoundVoiceVolume;
		option.SoundVoiceMute = optionInfo.SoundVoiceMute;
		option.LanguageText = System.Convert.ToInt32(optionInfo.LanguageText);
		option.LanguageVoiceId = optionInfo.LanguageVoiceId;
		option.GraphicCard = System.Convert.ToInt32(optionInfo.GraphicCard);
		option.GraphicMatch = System.Convert.ToInt32(optionInfo.GraphicMatch);
		option.CardLock = optionInfo.CardLock;

		// The dialog stays open until the request coroutine finishes.
		yield return WebApiManager.Request(option);

		// 返ってきた設定で端末の通知を組み直す
		OptionPushDataManager.setLocalPush(Ws.WorkData.Work.User.Option);
		_imgPopUpParent.gameObject.SetActive(false);
	}

	/// <summary>
	/// キャンセルボタン押下時: 表示を今の設定に戻して閉じる
	/// </summary>
	public void onClickCancel()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
		// Cancel resets only the toggles and pending hours. The pending push flags are overwritten
		// by readToggles on the next OK anyway.
		resetFromWork();
		_imgPopUpParent.gameObject.SetActive(false);
	}

	private void resetFromWork()
	{
		OptionWork optionInfo = Ws.WorkData.Work.User.Option;
		_tglGp.isOn = optionInfo.PushGp;
		_tglBp.isOn = optionInfo.PushBp;
		_tglMatch.isOn = optionInfo.PushMatch;
		_tglTm.isOn = optionInfo.PushTm;
		_tglEvent.isOn = optionInfo.PushEvent;
		_tglTimeEnabled.isOn = optionInfo.PushTimeEnabled;
		option.PushTimeStart = optionInfo.PushTimeStart;
		option.PushTimeEnd = optionInfo.PushTimeEnd;
		dispTime();
	}

	private void readToggles()
	{
		option.PushGp = _tglGp.isOn;
		option.PushBp = _tglBp.isOn;
		option.PushMatch = _tglMatch.isOn;
		option.PushTm = _tglTm.isOn;
		option.PushEvent = _tglEvent.isOn;
		option.PushTimeEnabled = _tglTimeEnabled.isOn;
	}

	private void dispTime()
	{
		_txtTimeStart.text = getHourText(option.PushTimeStart);
		_txtTimeEnd.text = getHourText(option.PushTimeEnd);
	}

	// 例: 24 → "0:00", 6 → "6:00"
	private static string getHourText(uint hour)
	{
		// Because the hour is taken modulo 24, hour 24 and hour 0 display the same way; hours 1 to
		// 23 display unchanged.
		return string.Format("{0}:00", hour % 24);
	}
}
