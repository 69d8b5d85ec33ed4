/*
 * Rotates through pickup banner sprites in a small panel and reports the shown pickup on a long
 * touch. Setup resets state, copies the ids and starts a coroutine that requests one sprite per
 * id, and the callbacks fill a dictionary keyed by id. Once every request has answered and at
 * least one sprite is loaded, the first loaded sprite is shown. With more than one id, Update
 * cycles: after two idle seconds it puts the next loaded sprite in the second image and tweens a
 * slide, and when the slide completes that sprite is copied back into the first image. A long
 * touch sends the current id, or the incoming one during a slide, to the notify target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws.TextureLoader;
using Ws;

/// <summary>ピックアップ表示エリア制御</summary>
public class GachaMenuPickupAreaObj : MonoBehaviour, TouchEx.ILongTouchMessage
{
	/// <summary>ロングタッチ通知</summary>
	public interface IPickupMessage : IEventSystemHandler
	{
		/// <summary>ピックアップ詳細情報取得イベント</summary>
		void OnPickupDetailInfo(uint pickupId);
	}

	/// <summary>
	/// Offsets added to the captured anchor x values at full slide; the default span is y - x = -1,
	/// so at rate 1 both anchors shift by -1 in anchor units.
	/// </summary>
	[SerializeField]
	private Vector2 _slideRange = new Vector2(0f, -1f);
	[SerializeField]
	private Image[] _itemImg = new Image[2];
	[SerializeField]
	private GameObject _notifyTarget = null;
	[SerializeField]
	private RectTransform _slideRect = null;
	[SerializeField]
	private TouchEx _touch = null;

	private const float WAIT_SEC = 2f;
	private const float MOVE_SEC = 1.2f;

	// ピックアップID配列
	private List<uint> _pickupIds = new List<uint>();
	// 読込数
	private int _loadedCount = 0;
	// リクエスト数
	private int _requestCount = 0;
	// 画像辞書
	private Dictionary<uint, Sprite> _spriteDic = new Dictionary<uint, Sprite>();
	// アイテムイメージスライド初期値
	private Vector2 _slideInit = Vector2.zero;
	// 遷移処理中止
	private bool _abortPickup = false;
	// 経過時間
	private float _secTimer = 0f;
	// 配列インデックス
	private int _spriteIndex = 0;
	// 移動インデックス
	private int _moveIndex = 0;
	// 挙動
	private Mode _moveMode = Mode.None;

	private enum Mode
	{
		None = 0,
		Wait,
		Move,
	}

	/// <summary>ビジー状態か否か</summary>
	public bool IsBusy { get { return _requestCount > 0 && _requestCount > _spriteDic.Count; } }

	/// <summary>リサイズ画像の位置設定</summary>
	private void setItemRate(float rate)
	{
		// Example with captured anchors (0, 1) and the default span -1: rate 0.5 gives anchors
		// (-0.5, 0.5) and the first image at alpha 0.5, and rate 1 leaves it fully transparent.
		float span = _slideRange.y - _slideRange.x;
		rate = Mathf.Clamp01(rate);
		float minV = _slideInit.x + span * rate;
		float maxV = _slideInit.y + span * rate;
		_slideRect.anchorMin = new Vector2(minV, _slideRect.anchorMin.y);
		_slideRect.anchorMax = new Vector2(maxV, _slideRect.anchorMax.y);
		float alpha = 1f - rate;
		_itemImg[0].color = new Color(1f, 1f, 1f, alpha);
	}

	/// <summary>クリア</summary>
	private void clear()
	{
		ExtImage.SetSpriteAndEnabled(_itemImg[0], null);
		ExtImage.SetSpriteAndEnabled(_itemImg[1], null);
		_pickupIds.Clear();
		_spriteDic.Clear();
		_loadedCount = 0;
		_requestCount = 0;
		_abortPickup = false;
		// -1 marks no current or incoming item; getPickupId maps it to 0, which suppresses the
		// notification.
		_spriteIndex = -1;
		_moveIndex = -1;
		_moveMode = Mode.None;
	}

	/// <summary>セットアップ</summary>
	public void Setup(List<uint> ids)
	{
		clear();
		// Copies the list so that later changes to the caller's list do not affect the rotation.
		_pickupIds = new List<uint>(ids);
		if (_pickupIds.Count == 0)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		StartCoroutine(pickupProc());
	}

	/// <summary>次のインデックスと画像取得</summary>
	private int nextIndexAndSprite(int currentIdx, out Sprite nextSpr)
	{
		nextSpr = null;
		int idx = currentIdx;
		// With a valid current index, tries at most Count-1 other slots, so the current index is
		// never returned as a found sprite; from -1 it tries every slot. If nothing loads, idx ends
		// one step before where it started.
		for (int i = 0; i < (currentIdx < 0 ? _pickupIds.Count : _pickupIds.Count - 1); i++)
		{
			idx++;
			if (idx >= _pickupIds.Count)
			{
				idx = 0;
			}
			uint pid = _pickupIds[idx];
			Sprite spr;
			if (_spriteDic.TryGetValue(pid, out spr) && spr != null)
			{
				nextSpr = spr;
				break;
			}
		}
		return idx;
	}

	/// <summary>IDの取得</summary>
	private uint getPickupId(int idx)
	{
		if (idx >= 0 && idx < _pickupIds.Count)
		{
			return _pickupIds[idx];
		}
		return 0;
	}

	/// <summary>スライド更新通知</summary>
	private void onUpdateSlide(float value)
	{
		setItemRate(Mathf.Clamp01(value));
	}

	/// <summary>スライド完了通知</summary>
	private void onCompleteSlide()
	{
		_secTimer = 0f;
		_moveMode = Mode.Wait;
		// The incoming item becomes current and its sprite moves into the first image before the
		// rate resets, so returning to alpha 1 and the home anchors shows the new sprite rather
		// than the old one.
		_spriteIndex = _moveIndex;
		_moveIndex = -1;
		_itemImg[0].sprite = _itemImg[1].sprite;
		setItemRate(0f);
	}

	/// <summary>ピックアップ画像取得</summary>
	private void entryPickupSprite(uint pickupId, Sprite spr)
	{
		// Add accepts each id only once, so a repeated id in the list makes it throw. Null sprites
		// are stored too, so that a failed request still counts as answered.
		_spriteDic.Add(pickupId, spr);
		if (spr != null)
		{
			_loadedCount++;
		}
	}

	/// <summary>ピックアップ処理</summary>
	private IEnumerator pickupProc()
	{
		int pickupCount = _pickupIds.Count;
		if (pickupCount == 0)
		{
			yield break;
		}
		_requestCount = pickupCount;
		for (int i = 0; i < _requestCount; i++)
		{
			uint pid = _pickupIds[i];
			// pid is declared inside the loop, so each callback captures its own id.
			PickupAgent.ExecSprite((Sprite spr) => { entryPickupSprite(pid, spr); }, pid, CSDEF.OPTION.LANGUAGE.NONE);
		}
		// Resumes only when every request has answered and at least one sprite is non-null.
		yield return new WaitWhile(() =>{ return _loadedCount == 0 || _spriteDic.Count < _requestCount; });

		if (_loadedCount == 0)
		{
			// 読込失敗
			_abortPickup = true;
		}
		else
		{
			// 開始
			Sprite sprite;
			// Starting from -1, the search tries every index from 0 to Count-1 and stops at the
			// first one with a sprite.
			_spriteIndex = nextIndexAndSprite(-1, out sprite);
			ExtImage.SetSpriteAndEnabled(_itemImg[0], sprite);
			// With a single id the mode stays None, so Update never starts a slide.
			if (pickupCount > 1)
			{
				_moveMode = Mode.Wait;
				_secTimer = 0f;
			}
		}
	}

	// Start
	private void Start()
	{
		// Baseline anchors that setItemRate offsets from; they are read here, before any slide
		// moves them.
		_slideInit = new Vector2(_slideRect.anchorMin.x, _slideRect.anchorMax.x);
		_touch.Longtouch.Enable = true;
		_touch.Repeat.Enable = false;
	}

	// Update
	private void Update()
	{
		switch (_moveMode)
		{
		case Mode.None:
			if (_abortPickup)
			{
				_abortPickup = false;
				gameObject.SetActive(false);
			}
			break;
		case Mode.Wait:
			// Holding the panel or having a dialog open keeps the timer at zero, so rotation waits
			// for two full idle seconds after that ends.
			if (_touch.Pressed || SingletonMonoBehaviour<DialogManager>.Instance.IsActive())
			{
				// 待機タイマーをリセット
				_secTimer = 0f;
			}
			else
			{
				_secTimer += Time.deltaTime;
				// The dictionary count includes failed loads; nextIndexAndSprite skips those, and
				// the else branch below handles the case where no other sprite is found.
				if (_secTimer >= WAIT_SEC && _spriteDic.Count > 1)
				{
					Sprite nextSpr;
					int nextIdx = nextIndexAndSprite(_spriteIndex, out nextSpr);
					if (nextIdx != _spriteIndex && nextSpr != null)
					{
						_secTimer = 0f;
						// 次へ遷移
						_moveMode = Mode.Move;
						_moveIndex = nextIdx;
						ExtImage.SetSpriteAndEnabled(_itemImg[1], nextSpr);
						// Tweens from 0 to 1 over MOVE_SEC with an ease-out curve, calling
						// onUpdateSlide on each step and onCompleteSlide at the end, both by
						// method name on this object.
						iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", MOVE_SEC, "easeType", iTween.EaseType.easeOutQuart, "onupdate", "onUpdateSlide", "onupdatetarget", gameObject, "oncomplete", "onCompleteSlide", "oncompletetarget", gameObject));
					}
					else
					{
						// 先がない or 画像が無い（読込失敗）
						_secTimer = 0f;
					}
				}
			}
			break;
		}
	}

	/// <summary>ロングタッチ通知</summary>
	private void onLongTouchPickupPlate()
	{
		// During a slide the id of the incoming item is reported instead of the current one.
		uint pickupId = (_moveMode == Mode.Move ? getPickupId(_moveIndex) : getPickupId(_spriteIndex));
		if (pickupId != 0)
		{
			notifyPickup(pickupId);
		}
	}

	/// <summary>通知</summary>
	private void notifyPickup(uint pickupId)
	{
		if (_notifyTarget != null && ExecuteEvents.CanHandleEvent<IPickupMessage>(_notifyTarget))
		{
			// Calls OnPickupDetailInfo on every component of the target that implements
			// IPickupMessage.
			ExecuteEvents.Execute<IPickupMessage>(_notifyTarget, null, (target, eventData) => { target.OnPickupDetailInfo(pickupId); });
		}
	}

	#region TouchEx.ILongTouchMessageのメッセージ
	/// <summary>ロングタッチのメッセージ</summary>
	void TouchEx.ILongTouchMessage.OnLongTouched(GameObject sender)
	{
		onLongTouchPickupPlate();
	}
	#endregion
}
