/*
 * One selectable row in the recovery option list. The parent dialog calls OpenPreProcess with the
 * option type, the cost and parameter values, a selection callback and an enable flag; the row
 * stores these, fills its value and count texts, and makes its icon transparent. OpenPostProcess
 * later loads the icon through the shared icon loader and sets the alpha to 1 once the sprite
 * arrives. OnClick hands the stored type back through the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/** 回復アイテム選択ダイアログの要素クラス */
public class NBDialogHealSelectElementObj : MonoBehaviour
{
    /** アクションボタン(アタッチ) */
	public ButtonAction		buttonAction;
	public Image iconImage;
	public CanvasGroup iconCanvasGroup;

	private NBDialogHealManager.TYPE_HEAL_SELECT _typeSelect;
	/// <summary>
	/// Set by OpenPreProcess and called by OnClick with this row's type.
	/// </summary>
	private System.Action<NBDialogHealManager.TYPE_HEAL_SELECT> _callback;
	// ★出力テキスト
	public Text TXT_ITEM_VALUE;
	public Text TXT_ITEM_NUM;
	public Text TXT_ITEM_CONSUME;

	/// <summary>
	/// Cost and parameter values are only passed on to GetHealItemConsumeNum; this class does not
	/// read them itself.
	/// </summary>
	private uint _costValue;
	private uint _paramValue;

	// テキスト ==========================================================================
	/** テキスト情報一覧管理 */
	private Ws.TextInfo.List _TextInfoList;
	/// <summary>
	/// Built on first access; TXT_NB__00081 is bound to the consume text as it is at that moment,
	/// and the other ids are read through .str in SetText. The setter is empty, so assignments are
	/// discarded.
	/// </summary>
	private Ws.TextInfo.List _textInfoList {
		get {
			if (_TextInfoList == null) {
				_TextInfoList = new Ws.TextInfo.List(){
					dic = new System.Collections.Generic.Dictionary<string, Ws.TextInfo.Replace>(){
						{"TXT_NB__00054", new Ws.TextInfo.Replace{ id = "TXT_NB__00054" } },
						{"TXT_NB__00055", new Ws.TextInfo.Replace{ id = "TXT_NB__00055" } },
						{"TXT_NB__00056", new Ws.TextInfo.Replace{ id = "TXT_NB__00056" } },
						{"TXT_NB__00064", new Ws.TextInfo.Replace{ id = "TXT_NB__00064" } },
						{"TXT_NB__00081", new Ws.TextInfo.Replace{ id = "TXT_NB__00081", text = TXT_ITEM_CONSUME } },
					}
				};
			}
			return _TextInfoList;
		}
		set {}
	}

	/// <summary>
	/// Fields are stored first because SetText and later SetIcon read them; the text table's Set()
	/// runs before SetText reads its str values.
	/// </summary>
	public void OpenPreProcess(NBDialogHealManager.TYPE_HEAL_SELECT typeSelect, uint costValue, uint paramValue, System.Action<NBDialogHealManager.TYPE_HEAL_SELECT> callback, bool isEnable){

		_typeSelect = typeSelect;
		_costValue = costValue;
		_paramValue = paramValue;
		_callback = callback;

		_textInfoList.Set();
		SetText();

		// Alpha 0 hides the icon but keeps its layout until SetIcon has a sprite.
		iconCanvasGroup.alpha = 0;

		buttonAction.SetEnableRepeat( isEnable );
	}

    /** オープン後処理 */
	public IEnumerator OpenPostProcess(){
		yield return SetIcon();
	}
	/// <summary>
	/// Same type-to-icon mapping as the result dialog: EB category for PB-type options, item
	/// category with the heal item id for heal-item options.
	/// </summary>
	private IEnumerator SetIcon() {
		CSDEF.REWARD.CATE catReward = CSDEF.REWARD.CATE.NONE;
		uint catItem = 0;
		uint id = 0;

		switch( _typeSelect ) {
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1:
				catReward = CSDEF.REWARD.CATE.EB;
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
				catReward = CSDEF.REWARD.CATE.ITEM;
				catItem = 1;
				id = NBDialogHealManager.GetHealItemId(_typeSelect);
				break;
		}

		Sprite icon = null;
		// Waits for GetSprite to finish, then uses the sprite it returned; if the loader returned
		// null the image gets a null sprite but alpha is still set to 1.
		yield return StartCoroutine( GetSprite( catReward, catItem, id, ( spr ) => {
				icon = spr;
			}) );

		iconImage.sprite = icon;
		iconCanvasGroup.alpha = 1;
	}

	/// <summary>
	/// Wraps the callback-based loader in a coroutine: the loader's callback sets the flag,
	/// WaitWhile checks it each frame, and the sprite is forwarded to callback only after that.
	/// </summary>
	private IEnumerator GetSprite( CSDEF.REWARD.CATE catReward, uint catItem, uint id, System.Action<Sprite> callback ) {

		Sprite Icon = null;
		bool isLoadEnd = false;
		Ws.TextureLoader.IconAgent.ExecSprite( (spr) => {
			Icon = spr;
			isLoadEnd = true;
		}, catReward, catItem, id );

		yield return new WaitWhile(() => isLoadEnd == false );

		callback( Icon );
	}

	/// <summary>
	/// Each type fills a value line and a count line. The count line is always TXT_NB__00056
	/// formatted with GetHealItemConsumeNum. The value line is the fixed TXT_NB__00054 for GP_PB,
	/// BP_HEAL and BP_PB_FULL, TXT_NB__00055 with the master RecoveryValue for the two GP heal
	/// items, and TXT_NB__00064 with the consume count for the other BP types.
	/// </summary>
	private void SetText(){

		switch( _typeSelect ) {
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB://全快
				TXT_ITEM_VALUE.text = _textInfoList.dic[ "TXT_NB__00054" ].str;
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB ) );
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL:
				// Looks up the ItemRecovery master entry by the id returned for GP_HEAL and
				// inserts its RecoveryValue into the format string.
				TXT_ITEM_VALUE.text = string.Format( _textInfoList.dic[ "TXT_NB__00055" ].str, Ws.MasterData.ItemRecovery[ NBDialogHealManager.GetHealItemId( NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL ) ].RecoveryValue );
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL ) );
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF:
				TXT_ITEM_VALUE.text = string.Format( _textInfoList.dic[ "TXT_NB__00055" ].str, Ws.MasterData.ItemRecovery[ NBDialogHealManager.GetHealItemId( NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF ) ].RecoveryValue );
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF ) );
				break;

			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB:
				TXT_ITEM_VALUE.text = string.Format( _textInfoList.dic[ "TXT_NB__00064" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB ) );
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB ) );
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL:
				TXT_ITEM_VALUE.text = _textInfoList.dic[ "TXT_NB__00054" ].str;
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL ) );
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI:
				TXT_ITEM_VALUE.text = string.Format( _textInfoList.dic[ "TXT_NB__00064" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI ) );
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI ) );
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL:
				TXT_ITEM_VALUE.text = _textInfoList.dic[ "TXT_NB__00054" ].str;
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL ) );
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1:
				TXT_ITEM_VALUE.text = string.Format( _textInfoList.dic[ "TXT_NB__00064" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1 ) );
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1 ) );
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
				TXT_ITEM_VALUE.text = string.Format( _textInfoList.dic[ "TXT_NB__00064" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1 ) );
				TXT_ITEM_NUM.text = string.Format( _textInfoList.dic[ "TXT_NB__00056" ].str, NBDialogHealManager.GetHealItemConsumeNum( _costValue, _paramValue, NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1 ) );
				break;
			// Clears both texts so a type with no case shows nothing left over from an earlier
			// use.
			default:
				TXT_ITEM_VALUE.text = string.Empty;
				TXT_ITEM_NUM.text = string.Empty;
				break;
		}
	}

	/// <summary>
	/// Relies on OpenPreProcess having set _callback; in the parent dialog that callback plays the
	/// OK sound, records the type and closes.
	/// </summary>
	public void OnClick() {
		_callback( _typeSelect );

	}
}
