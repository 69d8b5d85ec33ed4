/*
 * Shows one product plate in the virtual-currency list. Setup fills in the amount, icon, store
 * price text and, for non-permanent kinds, a limit note from a StoreItem, and remembers which
 * object to notify. A tap sends this plate to that object's IEventNotify handler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;

/// <summary>
/// [UI] 仮想通貨アイテム情報表示: インスタンス化して利用
/// </summary>
public class PBStorePBPlateItemObj : MonoBehaviour
{
	public interface IEventNotify : IEventSystemHandler
	{
		void OnClickPBPlate( PBStorePBPlateItemObj itemObj);
	}

	/// <summary>
	/// アイコン用画像リスト
	/// </summary>
	[SerializeField]
	private List<Sprite>	_iconList	= new List<Sprite>();
	[SerializeField]
	private Image			_iconImage;
	[SerializeField]
	private Text			_numText;
	[SerializeField]
	private Text			_priceText;
	[SerializeField]
	private GameObject		_appendObj;
	[SerializeField]
	private Text			_limitText;
	
	public string ProductId { get; private set; }
	
	private GameObject			_notifyTarget;

	/// <summary>
	/// アイテムセットアップ処理
	/// </summary>
	/// <param name="item">ストアアイテム情報</param>
	/// <param name="notifyTarget">通知先</param>
	public void Setup( PBStorePurchase.StoreItem item, GameObject notifyTarget)
	{
		_notifyTarget = notifyTarget;

		ProductId = item.ProductId;

		// 請求総額（予定）
		uint vmAmountAll = item.VmAmounts;
		_numText.text = string.Format("x{0}", vmAmountAll);

		// IconId 7 gives "Store_icon_PB_007". Without a matching sprite the first one in the list
		// is used, or none if the list is empty.
		string iconName = string.Format("Store_icon_PB_{0:d3}", item.IconId);
        var icon = _iconList.FirstOrDefault( spr => string.Compare( spr.name, iconName) == 0);
		if( icon == null)
		{
			icon = _iconList.FirstOrDefault();
		}
		ExtImage.SetSpriteAndEnabled(_iconImage, icon);

		// ProductInfo must be attached before Setup is called, since StoreItem.Set leaves it null.
		_priceText.text = item.ProductInfo.displayedPrice;

		// 追記
		_appendObj.SetActive( false);
		if( item.Kind != 0)	// 永続以外
		{
			_appendObj.SetActive( true);
			_limitText.text = string.Format( TextResources.GetText("TXT_ST__00065"), item.LimitNum);
		}
	}

	/// <summary>
	/// コールバック プレートボタン
	/// </summary>
	public void OnClickPlate()
	{
		GameObject notifyTarget = _notifyTarget;
		// If the target has no handler, the tap is ignored.
		if (ExecuteEvents.CanHandleEvent<IEventNotify>(notifyTarget))
		{
			ExecuteEvents.Execute<IEventNotify>(notifyTarget, null, (obj, data) => obj.OnClickPBPlate(this));
		}
	}
}
