/*
 * Shows one item entry with its icon, name, count and use or sell button, and passes clicks on to
 * a notify target through Unity's event system. Setup stores the item data and the target
 * GameObject, picks the visible button from the category, and fills the text and icon. Reflesh
 * later changes only the count. Button clicks and pointer clicks on the plate both look for an
 * IEventNotify handler on the stored target and call it with this object, so Setup must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;

/// <summary>
/// アイテムパネルの中身
/// </summary>
public class ItemPanelItemObj : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// Contract the notify target must implement; ExecuteEvents dispatches only to components on
	/// the target that implement it.
	/// </summary>
	public interface IEventNotify : IEventSystemHandler
	{
		void OnClickButton(ItemPanelItemObj itemObj);
		void OnClickPlate(ItemPanelItemObj itemObj);
	}


	[SerializeField] private Image _iconImage = null;
	[SerializeField] private Text _nameText = null;
	[SerializeField] private Text _numText = null;

	[SerializeField] private UnityEngine.UI.Button _buttonUse = null;
	[SerializeField] private UnityEngine.UI.Button _buttonSell = null;

	/// <summary>
	/// GameObject that receives click notifications; assigned only in Setup.
	/// </summary>
	private GameObject _notifyTarget = null;

	private ulong _localId = 0;
	private uint _itemId = 0;
	private uint _itemNum = 0;
	private CSDEF.ITEM.CATE _category = CSDEF.ITEM.CATE.NONE;

	public ulong LocalId { get { return _localId; } }
	public uint ItemId { get { return _itemId; } }
	public uint ItemNum { get { return _itemNum; } }
	public CSDEF.ITEM.CATE Category { get { return _category; } }


	/// <summary>
	/// Recovery items show only the use button, skill material and card exp items show only the
	/// sell button, and every other category hides both. The icon is set from a loader callback, so
	/// it can appear after Setup returns.
	/// </summary>
	public void Setup(ItemListCommon.LocalItemData data, GameObject notifyTarget)
	{
		_notifyTarget = notifyTarget;
		_localId = data.localId;
		_itemId = data.itemId;
		_itemNum = data.itemNum;
		_category = data.category;

		//----------------------------------.
		// 使用できるか.
		switch (_category)
		{
		// 回復アイテム.
		case CSDEF.ITEM.CATE.PARAM_RECOVERY:
			_buttonUse.gameObject.SetActive(true);
			_buttonSell.gameObject.SetActive(false);
			break;
		// スキルポイントアイテム.
		case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL:
		// カード経験値アイテム.
		case CSDEF.ITEM.CATE.CARD_EXP:
			_buttonUse.gameObject.SetActive(false);
			_buttonSell.gameObject.SetActive(true);
			break;
		default:
			_buttonUse.gameObject.SetActive(false);
			_buttonSell.gameObject.SetActive(false);
			break;
		}

		//----------------------------------.
		// 文言、表示.
		_nameText.text = Ws.ItemUtil.GetRewardName(CSDEF.REWARD.CATE.ITEM, (uint)_category, _itemId, 0, 0);
		_numText.text = string.Format("x{0}", _itemNum);

		Ws.TextureLoader.ItemIconAgent.ExecSprite(
			(spr) =>
			{
				_iconImage.SetSpriteAndEnabled(spr);
			},
			_category, _itemId);
	}


	/// <summary>
	/// Updates only the count. Id, category, buttons, name and icon keep their Setup values even if
	/// data describes another item.
	/// </summary>
	public void Reflesh(ItemListCommon.LocalItemData data)
	{
		// 数の変更のみ可.
		_itemNum = data.itemNum;
		_numText.text = string.Format("x{0}", _itemNum);
	}


	public void OnPanelButtonClicked()
	{
		var target = _notifyTarget;
		// If the target has no IEventNotify component, the click is dropped without notice.
		if (ExecuteEvents.CanHandleEvent<IEventNotify>(target))
		{
			ExecuteEvents.Execute<IEventNotify>(
				target,
				null,
				(target2, eventData) => { (target2 as IEventNotify).OnClickButton(this); }
			);
		}
	}

	/// <summary>
	/// A tap on the plate reports OnClickPlate rather than OnClickButton, so the target can tell
	/// the two actions apart.
	/// </summary>
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		var target = _notifyTarget;
		if (ExecuteEvents.CanHandleEvent<IEventNotify>(target))
		{
			ExecuteEvents.Execute<IEventNotify>(
				target,
				null,
				(target2, eventData2) => { (target2 as IEventNotify).OnClickPlate(this); }
			);
		}
	}
}
