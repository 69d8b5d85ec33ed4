/*
 * Controls one item row where the user picks how many of an owned item to use, from zero up to the
 * owned count. Setup stores the notify target, category and id, then Reset reads the owned count
 * and name and sets the selection back to zero, and the icon arrives through a loader callback.
 * Plus and minus handlers play a sound and step the count by one, and each real change redraws the
 * row and sends OnNumChanged to the notify target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ws;
using Ws.WorkData;


public class ItemListItemObj : MonoBehaviour {
	[SerializeField] private Image		_itemIcon		= null;
	[SerializeField] private Text		_itemNameText	= null;
	[SerializeField] private Text		_maxItemNumText	= null;
	[SerializeField] private Text		_selectItemNumText	= null;
	[SerializeField] private Button		_plusButton	= null;
	[SerializeField] private Button		_minusButton	= null;

	/// <summary>
	/// Implemented by the object given as notifyTarget to receive count changes.
	/// </summary>
	public interface IEventNotify : IEventSystemHandler {
		void OnNumChanged(ItemListItemObj itemObj);
	}

	private bool _disablePlus				= false;
	private GameObject	_notifyTarget		= null;
	private CSDEF.ITEM.CATE _itemCate		= CSDEF.ITEM.CATE.TRAIN_SUPPORT_CARD;
	private uint		_itemId				= 0;
	private uint		_selectItemNum		= 0;
	private uint		_maxItemNum			= 0;

	public bool	DisablePlus {
		get { return _disablePlus; }
		set {
			// The plus button is updated only when the flag actually changes.
			if(_disablePlus ^ value) {
				_disablePlus = value;
				_plusButton.interactable = (_selectItemNum < _maxItemNum) && !_disablePlus;
			}
		}
	}
	public uint	ItemId { get { return _itemId; } }
	public uint SelectItemNum { get { return _selectItemNum; } }
	public uint	MaxItemNum { get { return _maxItemNum; } }

	void updateItemNum() {
		_maxItemNumText.text = "x" + _maxItemNum;
		_selectItemNumText.text = _selectItemNum.ToString();
		// Minus is disabled at zero, and plus at the owned count or while DisablePlus is set.
		_minusButton.interactable = (_selectItemNum==0) ? false : true;
		_plusButton.interactable = (_selectItemNum < _maxItemNum) && !_disablePlus;
	}

	public void Reset() {
		// The owned count comes from the user's items for _itemCate, looked up by _itemId.
		var itemGrp = Work.User.Items[(ulong)(int)_itemCate];
		_maxItemNum = itemGrp[_itemId].ItemNum;
		_itemNameText.text = MasterData.ItemCardExp[_itemId].ItemCardExpName;
		_selectItemNum = 0;
		updateItemNum();
	}

	public void Setup(GameObject notifyTarget, CSDEF.ITEM.CATE cate, uint itemId) {
		_notifyTarget = notifyTarget;
		_itemCate = cate;
		_itemId = itemId;
		Reset();
		TextureLoader.ItemIconAgent.ExecSprite((spr)=> {
			ExtImage.SetSpriteAndEnabled(_itemIcon, spr);
		}, cate, itemId );
	}

	void onValueChanged() {
		var target = _notifyTarget;
		// Nothing is sent if the target can't handle IEventNotify.
		if(ExecuteEvents.CanHandleEvent<IEventNotify>(target)) {
			ExecuteEvents.Execute<IEventNotify>(target, null, (ev, data)=> {
				ev.OnNumChanged(this);
			});
		}
	}

	void addSelectNum(int addValue) {
		int lastValue	= (int)_selectItemNum;
		int nextValue	= (int)_selectItemNum + addValue;
		// Example: owned 3, selected 3, adding 1 gives 4, which is clamped to 3, so nothing
		// changes and no event is sent.
		nextValue = Mathf.Clamp(nextValue, 0, (int)_maxItemNum);

		if(lastValue!=nextValue) {
			_selectItemNum = (uint)nextValue;
			updateItemNum();

			onValueChanged();
		}
	}

	public void OnPlusButtonClicked() {
		USnd.AudioManager.Play(SoundManager.SE_SWITCH);
		addSelectNum(1);
	}

	/// <summary>
	/// Repeated input steps the count the same way as a single click.
	/// </summary>
	public void OnPlusButtonRepeated() {
		USnd.AudioManager.Play(SoundManager.SE_SWITCH);
		addSelectNum(1);
	}

	public void OnMinusButtonClicked() {
		USnd.AudioManager.Play(SoundManager.SE_SWITCH);
		addSelectNum(-1);
	}

	public void OnMinusButtonRepeated() {
		USnd.AudioManager.Play(SoundManager.SE_SWITCH);
		addSelectNum(-1);
	}

}
