/*
 * Draws one SP skill slot of a card in a list. Setup reads the skill ID and level for a user card
 * and slot, then shows the name and rank icon. When the skill can still be raised, Setup lists up
 * to three required materials with owned and needed counts plus the money cost, and enables the
 * confirm button only when everything is on hand. Clicks on the button and on the material icons
 * are forwarded through Unity's ExecuteEvents to NotifyTarget via IEventNotify, passing this item
 * so the receiver can read Id, Level and SpIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class SkillListItemObj : MonoBehaviour {

	//---------------------------------------------
	/*!
	 * @interface IEventNotify
	 * @brief SkillListItemObjが通知する相手
	 */
	//---------------------------------------------
	public interface IEventNotify : IEventSystemHandler {
		//---------------------------------------------
		/*!
		 * @brief スキルのレベルアップ
		 */
		//---------------------------------------------
		void OnExecSkillUp( SkillListItemObj itemObj );
		//---------------------------------------------
		/*!
		 * @brief スキルのレベルアップに必要な素材の説明
		 */
		//---------------------------------------------
		void OnExplainSkillUpMaterial( SkillListItemObj itemObj, uint itemId );
	}
	/// <summary>
	/// _userCardId, _skillId and _skillLv are filled only by Setup. A skill ID of 0 means the slot
	/// has no skill.
	/// </summary>
	private ulong _userCardId;
	private uint _skillId;
	private CSDEF.SPSKILL.LV _skillLv;
	/// <summary>
	/// There are three slots: _matAry and the inspector-filled _itemList are both indexed 0 to 2,
	/// so _itemList must hold at least three entries.
	/// </summary>
	private const int MATERIAL_MAX = 3;
    [SerializeField] private Image _rankIcon;
	[SerializeField] private Text _nameText;
	/// <summary>
	/// Stays -1 until Setup is called.
	/// </summary>
	private int _skillIndex = -1;
	[SerializeField] private Image _lockIcon;
	[SerializeField] private CostCoinPanel _costPanel;
	/// <summary>
	/// Remembers the material shown in each slot, so Setup can skip reloading an icon whose ID did
	/// not change.
	/// </summary>
	private MaterilElm[] _matAry = new MaterilElm[ MATERIAL_MAX ] {
		new MaterilElm(),
		new MaterilElm(),
		new MaterilElm(),
	};
	/// <summary>
	/// cost is the required count and num is the count the user owns; all zero marks an unused
	/// slot.
	/// </summary>
	private class MaterilElm {
		public uint id { get; set; }
		public uint cost { get; set; }
		public uint num { get; set; }
	}
	/// <summary>
	/// The scene objects of one material slot, assigned in the inspector.
	/// </summary>
	[Serializable]
	private class ItemElm {
		public GameObject baseObj;
		public Text costText;
		public Text numText;
		public Image iconImage;
	}
	[SerializeField] private List< ItemElm > _itemList = new List<ItemElm>();
	[SerializeField] private Button _execButton;
	[SerializeField] private GameObject _materialPage;
	[SerializeField] private GameObject _emptyPage;
	[SerializeField] private GameObject _errorText;

	// @ SP_SKILL に通知を行う相手のオブジェクト
	public GameObject NotifyTarget{ get; set; }

    // 設定しているスキルのインデックス
    public int SpIndex{
		get{
			return _skillIndex;
		}
	}

	//---------------------------------------------
	/*!
	 * @brief 設定しているスキルのID
	 */
	//---------------------------------------------
	public uint Id{
		get{
			return _skillId;
		}
	}
	//---------------------------------------------
	/*!
	 * @brief 設定しているスキルの強化レベル
	 */
	//---------------------------------------------
	public CSDEF.SPSKILL.LV Level{
		get{
			return _skillLv;
		}
	}

	//---------------------------------------------
	/*!
	 * @brief  SPスキルの強化が可能であるか
	 */
	//---------------------------------------------
	public bool IsSkillUpable(){
		if( _skillId == 0 ){
			return false;
		}
		// Levels whose integer value is 3 or more cannot be raised further.
		if( (int)_skillLv >= 3 ){
			return false;
		}
		return true;
	}

	//---------------------------------------------
	/*!
	 * @brief  スキルを持っているか
	 */
	//---------------------------------------------
	public bool IsValidSkill(){
		return _skillId != 0;
	}

	//---------------------------------------------
	/*!
	 * @brief  画面の描画モード
	 * @param isUpable スキルの強化が可能であるか
	 */
	//---------------------------------------------
	private void setupPage( bool isUpable ){
		_materialPage.SetActive( isUpable );
		_emptyPage.SetActive( !isUpable );
	}

	//---------------------------------------------
	/*!
	 * @brief  セットアップ
	 * @param userCardId ユーザーカードID
	 * @param skillIndex SPスキルインデックス
	 */
	//---------------------------------------------
	public void Setup( ulong userCardId, int skillIndex ){
		_userCardId = userCardId;
		_skillIndex = skillIndex;
		// The stored index is zero-based, while GetSpSkill takes a one-based skill number, so
		// index 0 asks for skill 1.
		int skillNumber = skillIndex + 1;
		Ws.CardUtil.GetSpSkill( _userCardId, skillNumber, out _skillId, out _skillLv );

		// スキルIDが不正の時
		if( _skillId == 0 ){
			// Leaves every text, icon and page untouched, so whatever was shown before stays
			// visible.
			return;
		}
		Ws.MasterCardSpSkill msSp = Ws.MasterData.CardSpSkill[ _skillId ];

		_nameText.text = ExMasterCardSpSkill.GetSpSkillName( msSp, _skillLv );
		Ws.TextureLoader.SkillRankIconAgent.ExecSprite( ( Sprite spr ) => {
			ExtImage.SetSpriteAndEnabled( _rankIcon, spr );
		} , msSp.SpSkillRank );

		bool isUpable = IsSkillUpable();
		// Raisable skills show the material page, and others show the empty page.
		setupPage( isUpable );
		_lockIcon.enabled = isUpable && _skillLv == CSDEF.SPSKILL.LV.LOCKED;

		if( isUpable ){
			// レベルアップに必要なアイテム
			ReadOnlyCollection< uint > itemIds = null;
			ReadOnlyCollection< uint > itemNums = null;
			int moneyUse = 0;
			switch( _skillLv ){
				case CSDEF.SPSKILL.LV.LOCKED:
					itemIds = msSp.GetUnlockSpSkillMaterialIds();
					itemNums = msSp.GetUnlockSpSkillMaterialNums();
					moneyUse = (int)msSp.UnlockSpSkillMoney;
					break;
				case CSDEF.SPSKILL.LV.UNLOCKED:
					itemIds = msSp.GetLvUpSpSkillMaterialIds();
					itemNums = msSp.GetLvUpSpSkillMaterialNums();
					moneyUse = (int)msSp.LvUpSpSkillMoney;
					break;
				case CSDEF.SPSKILL.LV.UNLOCKED_ENHANCED:
					itemIds = msSp.GetLvUp2SpSkillMaterialIds();
					itemNums = msSp.GetLvUp2SpSkillMaterialNums();
					moneyUse = (int)msSp.LvUp2SpSkillMoney;
					break;
			}
			_lockIcon.enabled = ( _skillLv == CSDEF.SPSKILL.LV.LOCKED ) ? true : false;

			// 不足しているものがあるかどうか
			bool isAllHaveMaterial = true;
			for( int i = 0 ; i < MATERIAL_MAX ; ++i ){
				MaterilElm matObj = _matAry[ i ];
				ItemElm item = _itemList[ i ];
				// When a master list is shorter than three, the remaining slots get 0; for
				// example, two material IDs leave slot 2 hidden.
				uint itemId = ( i < itemIds.Count ) ? itemIds[ i ]: 0;
				uint itemNum = ( i < itemNums.Count ) ? itemNums[ i ] : 0;

				// 必要ない時
				if( itemId == 0 || itemNum == 0 ){
					matObj.id = 0;
					matObj.cost = 0;
					matObj.num = 0;
					item.baseObj.SetActive( false );
					ExtImage.SetSpriteAndEnabled( item.iconImage, null );
					item.numText.text = string.Empty;
					item.costText.text = string.Empty;
				}
				else{
					uint prevId = matObj.id;
					matObj.id = itemId;
					matObj.cost = itemNum;
					// The owned count comes from the user's SP skill material inventory, keyed by
					// item ID.
					matObj.num = Ws.WorkData.Work.User.Items[ (ulong)CSDEF.ITEM.CATE.SP_SKILL_MATERIAL ][ itemId ].ItemNum;
					item.baseObj.SetActive( true );

					if( prevId != itemId ){
						// The old icon is cleared first so it does not stay on screen while the
						// new one loads.
						ExtImage.SetSpriteAndEnabled( item.iconImage, null );
						Ws.TextureLoader.ItemIconAgent.ExecSprite( ( Sprite spr ) => {
							ExtImage.SetSpriteAndEnabled( item.iconImage, spr );
						} , CSDEF.ITEM.CATE.SP_SKILL_MATERIAL, itemId );
					}
					item.numText.text = matObj.num.ToString();
					item.costText.text = matObj.cost.ToString();
					// An owned count below the requirement is tinted and blocks the skill-up.
					item.numText.color = ( matObj.cost > matObj.num ) ? Constants.Menu.Common.DEFAULT_MINUS_VALUE_COLOR : Color.white;
					if( matObj.cost > matObj.num ){
						isAllHaveMaterial = false;
					}
				}
			}
			
			_costPanel.TotalCoinNum = (int)Ws.WorkData.Work.User.Money;
			// The cost is passed as a negative amount, and the panel's IsCoinShortage then decides
			// whether money is short.
			_costPanel.CostCoinNum = -moneyUse;

			// 所持金が足りない
			if( _costPanel.IsCoinShortage() ){
				isAllHaveMaterial = false;
			}

			// 決定ボタンの表示制御
			if( isAllHaveMaterial ){
				_execButton.interactable = true;
			}
			else{
				_execButton.interactable = false;
			}
			// The error text is shown exactly when the button is disabled.
			_errorText.SetActive( !isAllHaveMaterial );
		}
	}
	//---------------------------------------------
	/*!
	 * @brief  決定ボタンが押された
	 */
	//---------------------------------------------
	public void OnExecButtonClicked(){
		// SE
		USnd.AudioManager.Play( Ws.SoundManager.SE_OK );

		// SP_SKILL に通知する
		GameObject target = NotifyTarget;
		// Sends only when NotifyTarget has a handler for IEventNotify, and the listener receives
		// this item.
		if( ExecuteEvents.CanHandleEvent< IEventNotify >( target ) ){
			ExecuteEvents.Execute< IEventNotify >( target, null,
				( listener, data ) => {
					listener.OnExecSkillUp( this );
				}
			);
		}
	}

	//---------------------------------------------
	/*!
	 * @brief  スキルアップ素材をクリックした
	 * @param matIndex 素材インデックス
	 */
	//---------------------------------------------
	void onMaterialiIconClicked( int matIndex ){
		if( matIndex < 0 || matIndex >= MATERIAL_MAX ){
			return;
		}
		MaterilElm mat = _matAry[ matIndex ];
		// Empty slots send no explanation request.
		if( mat.id == 0 ){
			return;
		}

		// SP_SKILL に通知する
		GameObject target = NotifyTarget;
		if( ExecuteEvents.CanHandleEvent< IEventNotify >( target ) ){
			ExecuteEvents.Execute< IEventNotify >( target, null,
				( listener, data ) => {
					listener.OnExplainSkillUpMaterial( this, mat.id );
				}
			);
		}
	}
	//---------------------------------------------
	/*!
	 * @brief  スキルアップ素材アイコン１がクリックされた
	 */
	//---------------------------------------------
	public void OnMaterialIcon01Clicked(){
		// Each of these three handlers maps one icon button to its slot index, 0 to 2.
		onMaterialiIconClicked( 0 );
	}
	//---------------------------------------------
	/*!
	 * @brief  スキルアップ素材アイコン２がクリックされた
	 */
	//---------------------------------------------
	public void OnMaterialIcon02Clicked(){
		onMaterialiIconClicked( 1 );
	}
	//---------------------------------------------
	/*!
	 * @brief  スキルアップ素材アイコン３がクリックされた
	 */
	//---------------------------------------------
	public void OnMaterialIcon03Clicked(){
		onMaterialiIconClicked( 2 );
	}
}
