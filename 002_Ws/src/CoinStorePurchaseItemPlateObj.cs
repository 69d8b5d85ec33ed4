/*
 * Fills and drives one item plate in the store list. Setup looks up the master data row for the
 * given id and sets the store icon, the plate and price background sprites, the price, the
 * campaign prefix, the name and count label, and the remaining exchange count. It then yields
 * until the icon sprite has been delivered. A tap calls OnClickPlate, which uses Unity's
 * ExecuteEvents to send OnClickItemPlate to the notify target passed to Setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// コインストア:交換アイテムプレート.
/// </summary>
public class CoinStorePurchaseItemPlateObj : MonoBehaviour
{
	/// <summary>
	/// Set by Setup, and read by the tap receiver to identify the item.
	/// </summary>
	public uint ItemId { get; private set; }

	[SerializeField]
	private Image		_itemIcon;
	[SerializeField]
	private Text		_itemName;
	[SerializeField]
	private Text		_restText;
	[SerializeField]
	private CoinStoreIcon _coinIcon;
	[SerializeField]
	private Text		_priceText;
	[SerializeField]
	private	PreferredCampaign _campaign;

	[SerializeField]
	private Image		_plateBaseImage;
	/// <summary>
	/// Formatted with the master plate code, so a code "A" looks for a sprite named
	/// Store_pnl_TAB_A.
	/// </summary>
	private const string PLATE_BASE_NAME = "Store_pnl_TAB_{0}";
	[SerializeField]
	private List<Sprite> _plateBaseSpriteList = new List<Sprite>();

	[SerializeField]
	private Image		_priceBaseImage;
	private const string PRICE_BASE_NAME = "Store_pnl_TAB_{0}_shadow";
	[SerializeField]
	private List<Sprite> _priceBaseSpriteList = new List<Sprite>();

	private uint		_priceValue;

	/// <summary>
	/// Receives the tap notification and has to implement IEventNotify.
	/// </summary>
	private GameObject _notifyTarget;

	private CSDEF.COIN_STORE.STORE_ID _storeId;

	////////////////////////////////////////////////////////////////////////////
	/// Unity API.

	void Start()
	{
	}

	////////////////////////////////////////////////////////////////////////////

	public IEnumerator Setup( uint itemId, GameObject notifyTarget )
	{
		this.ItemId = itemId;
		this._notifyTarget = notifyTarget;

		// マスタデータから情報を取得.
		Ws.MasterCoinStoreItem mstCoinStoreItem = Ws.MasterData.CoinStoreItem[ItemId];

		// ストアID.
		this._storeId = (CSDEF.COIN_STORE.STORE_ID)mstCoinStoreItem.CoinStoreId;

		// アイコン設定.
		this._coinIcon.StoreId = this._storeId;

		// プレート画像設定.
		this.updatePlateSprite( mstCoinStoreItem.PlateName );

		// 価格設定.
		this._priceValue = mstCoinStoreItem.Price;
		this.updatePriceText();

		// プレフィックステキスト.
		this._campaign.gameObject.SetActive( !string.IsNullOrEmpty( mstCoinStoreItem.PrefixText ) );
		// The text is assigned even when empty, but the campaign object is only active when the
		// text is non-empty.
		this._campaign.Text = mstCoinStoreItem.PrefixText;
		
		// 交換用アイテム名・説明, 上限数, 現在の保有数.
		string purchaseName;
		string purchaseDescription;
		uint purchaseNum;
		uint purchaseHaveNum;
		// The boolean result is ignored here, and only the name and the count feed the label.
		CoinStoreCommon.GetPurchaseItemInfo(ItemId, out purchaseName, out purchaseDescription, out purchaseNum, out purchaseHaveNum);
	
		// アイテム名.
		this._itemName.text = string.Format( Ws.TextResources.GetText( "TXT_ST__00067" ), purchaseName, purchaseNum );

		// 交換回数表示.
		this.updateRestNum();
		
		// ボタンスクリプトの調整.
		ButtonAction btnAction = this.gameObject.GetComponent<ButtonAction>();
		// 無効になっていた場合は有効に戻します.
		if( btnAction != null && btnAction.enabled == false ){
			btnAction.enabled = true;
		}

		// Cleared by the icon callback, and Setup does not finish until that callback has run.
		bool isLoadSprite = true;

		// リワードテイブル.
		CSDEF.REWARD.CATE rewardCat1 = mstCoinStoreItem.RewardCat1;
		uint rewardCat2 = mstCoinStoreItem.RewardCat2;
		uint rewardCat3 = mstCoinStoreItem.RewardCat3;
		// テクスチャ読み込みの完全を待つ必要があるため同期的に取得します.
		Ws.TextureLoader.IconAgent.ExecSprite( (spr)=> {
			ExtImage.SetSpriteAndEnabled( _itemIcon, spr );
			isLoadSprite = false;
		}, rewardCat1, rewardCat2, rewardCat3 );
		
		// Keeps the coroutine alive until the icon has been set, so the list builder waits for
		// each plate's texture.
		yield return new WaitWhile( ()=> isLoadSprite );
	}

	/// <summary>
	/// [PlateBase]. 背景の色味を更新.
	/// 指定のプレート色番号から背景画像を割り当てる.
	/// </summary>
	private void updatePlateSprite(string plateCode)
	{
		// An empty code keeps the sprites the prefab already has.
		if( string.IsNullOrEmpty(plateCode) ){
			return;
		}
		System.Action<string, List<Sprite>, Image> assign = (name, list, img)=>{
			foreach( Sprite sp in list ){
				// Names are matched case-insensitively. With several matches the last one wins,
				// and with none the image keeps its sprite.
				if( string.Compare(name, sp.name, true) == 0 ){
					img.sprite = sp;
				}
			}
		};
		// プレートの背景色の切り替え.
		assign( string.Format( PLATE_BASE_NAME, plateCode ), _plateBaseSpriteList, _plateBaseImage );
		// 値段の背景の切り替え.
		assign( string.Format( PRICE_BASE_NAME, plateCode ), _priceBaseSpriteList, _priceBaseImage );
	}

	private void updateRestNum()
	{
		int restNum = CoinStoreCommon.GetExchangeTimeNum(this.ItemId);
		// A negative value hides the remaining count, while zero and above show it through
		// TXT_ST__00068.
		if(restNum >= 0){
			this._restText.gameObject.SetActive(true);
			this._restText.text = string.Format( Ws.TextResources.GetText("TXT_ST__00068"), restNum );
		} else {
			this._restText.gameObject.SetActive(false);
			this._restText.text = string.Empty;
		}
	}
	
	private void updatePriceText()
	{
		this._priceText.text = this._priceValue.ToString();
	}

	////////////////////////////////////////////////////////////////////////////
	/// [IEvent].
	public void OnClickPlate()
	{
		GameObject go = this._notifyTarget;
		// Without a handler on the target, the tap does nothing.
		if ( ExecuteEvents.CanHandleEvent<IEventNotify>(go) ) {
			ExecuteEvents.Execute<IEventNotify>( go, null, (target, data)=> target.OnClickItemPlate(this));
		}
	}
	/// <summary>
	/// コールバック用定義.
	/// </summary>
	public interface IEventNotify : IEventSystemHandler
	{
		/// <summary>
		/// アイテムプレートがタップされた
		/// </summary>
		/// <param name="itemObj">アイテムオブジェクト.</param>
		void OnClickItemPlate(CoinStorePurchaseItemPlateObj itemObj);
	}
	////////////////////////////////////////////////////////////////////////////
}
