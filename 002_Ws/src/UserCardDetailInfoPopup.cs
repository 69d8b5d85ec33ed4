/*
 * Open stores the callback, shows the before card and, in Edit mode, the favorite toggle and
 * action buttons. With an after card, it plays the optional voice and runs direction. Direction
 * waits DIRECTION_SEC or until Skip, then shows the after card and calls directionEnd. Each close
 * path records its ButtonId, calls the callback once with this popup, and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws.WorkData.Common;

/// <summary>
/// ユーザーのカードの詳細ポップアップ(DialogManager.ShowUserCard で開く).
/// 2 枚(前, 後)を渡すとトレーニング等の演出: 前のカードを見せてから後のカードに変わる. 演出中はスキップできる.
/// 編集モードではお気に入りとトレーニング, 特訓, 限界突破のボタンが出る. 閉じると押されたボタンとお気に入りの変化を返す.
/// </summary>
public class UserCardDetailInfoPopup : MonoBehaviour, Ws.IBackKeyMessage
{
	public enum ButtonId
	{
		None,
		Close,
		Training,
		SkillTraining,
		LimitBreak,
	}

	public enum EditMode
	{
		None,		// 見るだけ
		Normal,		// 見るだけ
		Edit,		// お気に入りと各ボタン
	}

	public enum FaviconChange
	{
		None,
		FromOffToOn,
		FromOnToOff,
	}

	/// <summary>
	/// 前のカードから後のカードに変わるまでの演出の長さ(秒).
	/// </summary>
	const float DIRECTION_SEC = 2.0f;

	[SerializeField] CardView _cardView = null;
	[SerializeField] Text _txtName = null;
	[SerializeField] Text _txtLevel = null;
	[SerializeField] Text _txtTotal = null;
	[SerializeField] Toggle _toggleFavorite = null;
	[SerializeField] GameObject _objEditButtons = null;

	public ButtonId PushedButtonId { get; private set; }
	public FaviconChange FaviconChangeStatus { get; private set; }
	public bool IsOpened { get; private set; }
	public bool IsEnableSkip { get; private set; }

	CardWork _card;
	Action<UserCardDetailInfoPopup> _callback;
	bool _skip;

	/// <summary>
	/// 開く. after があれば before から after への演出をして, 終わったら directionEnd を呼ぶ.
	/// option の "TrainingVoice" はその演出のボイス.
	/// </summary>
	public void Open(CardWork before, CardWork after, EditMode mode, Action<UserCardDetailInfoPopup> callback, Action directionEnd, Dictionary<string, object> option)
	{
		IsOpened = true;
		_callback = callback;
		// The favorite state and its change are judged on the after card when there is one.
		_card = after ?? before;
		set(before);
		_objEditButtons.SetActive(mode == EditMode.Edit);
		_toggleFavorite.gameObject.SetActive(mode == EditMode.Edit);
		// Set before the listener is added, so the starting value is not reported as a change.
		_toggleFavorite.isOn = _card.Locked;
		_toggleFavorite.onValueChanged.AddListener(onFavoriteChanged);
		if (after != null)
		{
			object voice;
			// The voice plays only when the option holds a non-null value under that key, and the
			// value is cast to string.
			if (option != null && option.TryGetValue("TrainingVoice", out voice) && voice != null)
			{
				USnd.AudioManager.Play((string)voice);
			}
			StartCoroutine(direction(after, directionEnd));
		}
	}

	void set(CardWork card)
	{
		Ws.MasterCard master = Ws.MasterData.Card[card.CardId];
		_cardView.SetCard(card.CardId, card.IsKira);
		_txtName.text = master.CardFullName;
		_txtLevel.text = card.Level.ToString();
		_txtTotal.text = Ws.CardUtil.GetParamsTotal(card.CardId, card.Exp, card.LbCnt, card.IsKira, false).ToString();
	}

	IEnumerator direction(CardWork after, Action directionEnd)
	{
		IsEnableSkip = true;
		float time = 0f;
		// Skip ends the wait on the next frame. Without an after card this loop never runs, and
		// Skip has no effect.
		while (time < DIRECTION_SEC && !_skip)
		{
			time += Time.deltaTime;
			yield return null;
		}
		IsEnableSkip = false;
		set(after);
		if (directionEnd != null)
		{
			directionEnd();
		}
	}

	/// <summary>
	/// 演出を飛ばす.
	/// </summary>
	public void Skip()
	{
		_skip = true;
	}

	void onFavoriteChanged(bool isOn)
	{
		// Compared with the card's Locked value, not with the previous toggle state, so switching
		// on and off again reports None.
		FaviconChangeStatus = isOn == _card.Locked ? FaviconChange.None : isOn ? FaviconChange.FromOffToOn : FaviconChange.FromOnToOff;
	}

	public void OnClickClose() { close(ButtonId.Close); }
	public void OnClickTraining() { close(ButtonId.Training); }
	public void OnClickSkillTraining() { close(ButtonId.SkillTraining); }
	public void OnClickLimitBreak() { close(ButtonId.LimitBreak); }

	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		// The back key is ignored while the change can still be skipped.
		if (!IsEnableSkip)
		{
			close(ButtonId.Close);
		}
	}

	void close(ButtonId id)
	{
		// Keeps a second close, such as the back key and a button in the same frame, from calling
		// the callback twice before Destroy takes effect.
		if (!IsOpened)
		{
			return;
		}
		PushedButtonId = id;
		IsOpened = false;
		if (_callback != null)
		{
			_callback(this);
		}
		Destroy(gameObject);
	}
}
