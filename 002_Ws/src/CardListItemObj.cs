/*
 * A list cell that shows one of the user's cards, chooses a base plate from the card's position
 * category, and shows at most one parameter display chosen by the current sort type. Awake runs
 * first: it points the card view's notifications at this object, hides every overlay and parameter
 * object, and enables long touch. Setup stores the card id and sort type and then refreshes the
 * card view, plate and parameter. Changing sortType or calling Reflesh re-runs only the parameter
 * refresh. Clicks and long touches from TouchEx are forwarded to NotifyTarget as IEventNotify
 * calls.
 */
using System.Collections.Generic;
using static Constants;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;

public class CardListItemObj :
	MonoBehaviour,
	TouchEx.IClickMessage, TouchEx.ILongTouchMessage
{
	public ulong UserCardId{ get{ return _userCardId;} }

	/// <summary>
	/// The setter compares before storing, so assigning the current sort again does no refresh;
	/// Setup writes _sortType directly and refreshes on its own.
	/// </summary>
	public Constants.Card.SORT sortType
	{
		get{ return _sortType;}
		set
		{
			if( _sortType != value )
			{
				_sortType = value;
				this.updateParam();
			}
		}
	}

	public GameObject NotifyTarget{ get; set;}

	public bool ActiveFrame
	{
		get{ return _activeFrame.enabled; }
		set{ _activeFrame.enabled = value; }
	}
	public bool ActiveMask
	{
		get{ return _maskImage.enabled; }
		set{ _maskImage.enabled = value; }
	}
	public bool ActiveLock
	{
		get{ return _lockImage.enabled; }
		set{ _lockImage.enabled = value; }
	}
	/// <summary>
	/// Unlike the other flags this toggles the whole GameObject, so children of the exclamation
	/// image are hidden too.
	/// </summary>
	public bool ActiveExclamaiton
	{
		get{ return _exclamationImage.gameObject.activeSelf; }
		set{ _exclamationImage.gameObject.SetActive( value ); }
	}
	public bool ActiveCheck
	{
		get{ return _checkImage.enabled; }
		set{ _checkImage.enabled = value; }
	}

	// ------------------------------------------------------------------------------------------------
	// メッセージ

	void Awake()
	{
		// Notifications from the card view go to this item's own object.
		_cardView.NotifyTarget = this.gameObject;

		this.ActiveFrame = false;
		this.ActiveMask = false;
		this.ActiveLock = false;
		this.ActiveCheck = false;
		this.ActiveExclamaiton = false;
		// ----
		foreach( GameObject paramObj in _paramList )
		{
			// Null entries in the serialized list are skipped here.
			if( paramObj != null )
				paramObj.SetActive( false );
		}
		// Long touch must be on for OnLongTouched to arrive.
		_touchEx.Longtouch.Enable = true;
	}

	// ------------------------------------------------------------------------------------------------
	// 公開

	public void Setup( ulong userCardId, Constants.Card.SORT initParam = Constants.Card.SORT.NONE )
	{
		// The id and sort are stored first because updateBasePlate and updateParam read them.
		// Frame and mask are reset afterwards, while lock, check and exclamation keep their
		// current state. With the default NONE, no parameter object is shown.
		_sortType = initParam;
		_userCardId = userCardId;
		_cardView.SetCard( _userCardId );
		this.updateBasePlate();
		this.updateParam();
		this.ActiveFrame = false;
		this.ActiveMask = false;
	}
	/// <summary>
	/// Re-reads the current card data for the current sort type without changing it.
	/// </summary>
	public void Reflesh()
	{
		this.updateParam();
	}

	// ------------------------------------------------------------------------------------------------
	// 内部処理

	void updateBasePlate()
	{
		// With a zero id or a missing card, the plate stays at NONE's value.
		var posCatId = CSDEF.CARD.ROLE4.NONE;
		if( _userCardId != 0 )
		{
			// The as-cast gives null for a work entry that is not CardWork, and that case is
			// checked below.
			var userCardData = WorkData.Work.User.Cards[_userCardId] as WorkData.Common.CardWork;
			if( userCardData != null && userCardData.Exists() )
			{
				uint cardId = userCardData.CardId;
				var masterCard = MasterData.Card[cardId];
				posCatId = masterCard.PosCatId;
			}
		}
		// The plate choice is the position category cast to int.
		_cardBase.Value = (int)posCatId;
	}

	/// <summary>
	/// These strings are compared with the GameObject names in _paramList, and only the object
	/// whose name equals the chosen one is shown.
	/// </summary>
	readonly string PARAM_TEXT_SINGLE_NAME = "TextSingle";
	readonly string PARAM_TEXT_TWIN_NAME = "TextTwin";
	readonly string PARAM_RARITY_STAR_NAME = "RarityStar";
	readonly string PARAM_FAV_ICON_NAME = "FavIcon";
	[SerializeField]
	List<GameObject> _paramList = new List<GameObject>();

	void updateParam()
	{
		// Stays null for NONE, GET, any unlisted sort, or a missing card, so every parameter
		// object is hidden.
		string activeParamName = null;

		if( _userCardId != 0 
			&& WorkData.Work.User.Cards[_userCardId] != null
			&& WorkData.Work.User.Cards[_userCardId].Exists() )
		{
			var userCardData = WorkData.Work.User.Cards[_userCardId] as WorkData.Common.CardWork;
			var masterData = MasterData.Card[userCardData.CardId];
			switch( _sortType )
			{
				default:
				case Constants.Card.SORT.NONE:
				case Constants.Card.SORT.GET:
					break;
				case Constants.Card.SORT.LEVEL:
					activeParamName = PARAM_TEXT_SINGLE_NAME;
					// For example, level 25 is shown as "Lv.25".
					_textSingleCenter.text ="Lv." + userCardData.Level.ToString();
					break;
				case Constants.Card.SORT.GRADE:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = "GRADE";
					_textTwinRight.text = masterData.CardGrade.ToString();
					break;
				case Constants.Card.SORT.RARITY:
					activeParamName = PARAM_RARITY_STAR_NAME;
					_rarityStar.SetCardRarity( userCardData.CardId, userCardData.IsKira );
					break;
				case Constants.Card.SORT.TYPE:
					activeParamName = PARAM_TEXT_SINGLE_NAME;
					CSDEF.CARD.TYPE type = masterData.CardType;
					string typeText = string.Empty;
					if( type != CSDEF.CARD.TYPE.NONE )
					{
						// The text key is built from the upper-cased enum name, so a type named X
						// looks up "TXT_CARD_TYPE__X". NONE shows an empty string.
						typeText = Ws.TextResources.GetText("TXT_CARD_TYPE__"+ type.ToString().ToUpper() );
					}
					_textSingleCenter.text = typeText;
					break;
				case Constants.Card.SORT.OFFENCE:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = Ws.TextResources.GetText("TXT_CARD_PARAM__OFFENCE");
					// Each stat sort indexes one entry of the dictionary that GetParamsDic builds
					// for this card.
					_textTwinRight.text = Ws.CardUtil.GetParamsDic( _userCardId, false )[CSDEF.CARD.PARAM.OFFENSE].ToString();
					break;
				case Constants.Card.SORT.DEFENCE:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = Ws.TextResources.GetText("TXT_CARD_PARAM__DEFENCE");
					_textTwinRight.text = Ws.CardUtil.GetParamsDic( _userCardId, false )[CSDEF.CARD.PARAM.DEFENSE].ToString();
					break;
				case Constants.Card.SORT.POWER:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = Ws.TextResources.GetText("TXT_CARD_PARAM__POWER");
					_textTwinRight.text = Ws.CardUtil.GetParamsDic( _userCardId, false )[CSDEF.CARD.PARAM.POWER].ToString();
					break;
				case Constants.Card.SORT.TECHNIQUE:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = Ws.TextResources.GetText("TXT_CARD_PARAM__TECHNIQUE");
					_textTwinRight.text = Ws.CardUtil.GetParamsDic( _userCardId, false )[CSDEF.CARD.PARAM.TECHNIQUE].ToString();
					break;
				case Constants.Card.SORT.SPEED:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = Ws.TextResources.GetText("TXT_CARD_PARAM__SPEED");
					_textTwinRight.text = Ws.CardUtil.GetParamsDic( _userCardId, false )[CSDEF.CARD.PARAM.SPEED].ToString();
					break;
				case Constants.Card.SORT.STAMINA:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = Ws.TextResources.GetText("TXT_CARD_PARAM__STAMINA");
					_textTwinRight.text = Ws.CardUtil.GetParamsDic( _userCardId, false )[CSDEF.CARD.PARAM.STAMINA].ToString();
					break;
				case Constants.Card.SORT.TOTAL:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = "Total";
					_textTwinRight.text = Ws.CardUtil.GetParamsTotal( _userCardId, false ).ToString();
					break;
				case Constants.Card.SORT.FAVORITE:
					activeParamName = PARAM_FAV_ICON_NAME;
					_favicon.isOn = userCardData.Locked;
					break;
				// Both sort types show the same label and value pair.
				case Constants.Card.SORT.LBCNT:
				case Constants.Card.SORT.LBPOSSIBLE:
					activeParamName = PARAM_TEXT_TWIN_NAME;
					_textTwinLeft.text = Ws.TextResources.GetText("TXT_PC__00003");
					_textTwinRight.text = userCardData.KnackAddCnt.ToString();
					break;
				case Constants.Card.SORT.BORN:
					activeParamName = PARAM_TEXT_SINGLE_NAME;
					_textSingleCenter.text = Ws.Util.GetDateString( masterData.BirthD );
					break;
				case Constants.Card.SORT.POSITION:
					activeParamName = PARAM_TEXT_SINGLE_NAME;
					CSDEF.CARD.ROLE4 position = masterData.PosCatId;
					// The position is shown as its upper-cased enum name, and is left blank for
					// NONE.
					_textSingleCenter.text = ( position == CSDEF.CARD.ROLE4.NONE )? string.Empty : position.ToString().ToUpper();
					break;
				case Constants.Card.SORT.STASUB:
					// Text appears only when the card has a category other than NONE; otherwise
					// nothing is shown for this sort.
					Constants.Card.CATEGORY category = ExUserWork.GetCardCategoryInDeck( Ws.WorkData.Work.User, _userCardId);
					if( category != Constants.Card.CATEGORY.NONE )
					{
						activeParamName = PARAM_TEXT_SINGLE_NAME;
						_textSingleCenter.text = Ws.TextResources.GetText("TXT_CARD_INFO__DECKUSED");
					}
					break;
			}
			// The kira state is applied for every existing card, whatever the sort.
			_cardView.SetKira( userCardData.IsKira );
		}
		if( _paramList.Count > 0 )
		{
			foreach( GameObject paramObj in _paramList )
			{
				// Each object is active only when its name exactly equals activeParamName. For
				// example, LEVEL leaves only "TextSingle" on, and a null name hides them all.
				paramObj.SetActive( !string.IsNullOrEmpty(activeParamName) && paramObj.name.CompareTo(activeParamName) == 0 );
			}
		}
	}

	// ------------------------------------------------------------------------------------------------
	// 通知

	/// <summary>
	/// 通知イベント受取用のインターフェース
	/// </summary>
	public interface IEventNotify : IEventSystemHandler
	{
		//クリック
		void OnClickCard( CardListItemObj cardItemObj );
		/// <summary>
		/// Implemented by a component on NotifyTarget, which receives the item that was
		/// long-touched.
		/// </summary>
		void OnLongTouchCard( CardListItemObj cardItemObj );
	}

	// クリック
	void NotifyClicked()
	{
		var target = this.NotifyTarget;
		// Dispatch happens only when the target has a component that handles IEventNotify;
		// otherwise the click is dropped.
		if( ExecuteEvents.CanHandleEvent<IEventNotify>( target ) )
		{
			// No event data is passed, and the handler receives this item.
			ExecuteEvents.Execute<IEventNotify>( target, null, (self,executer)=>{ self.OnClickCard( this ); });
		}
	}
	void NotifyLongTouched()
	{
		var target = this.NotifyTarget;
		if( ExecuteEvents.CanHandleEvent<IEventNotify>( target ) )
		{
			ExecuteEvents.Execute<IEventNotify>( target, null, (self,executer)=>{ self.OnLongTouchCard( this ); });
		}
	}

	// ------------------------------------------------------------------------------------------------
	// 長押し

	void TouchEx.ILongTouchMessage.OnLongTouched( GameObject sender )
	{
		// The sender is ignored and every long touch is forwarded.
		this.NotifyLongTouched();
	}

	// ------------------------------------------------------------------------------------------------
	// クリック

	void TouchEx.IClickMessage.OnClicked( GameObject sender )
	{
		this.NotifyClicked();
	}

	// ------------------------------------------------------------------------------------------------
	// フィールド

	[SerializeField] private ImageSelecter _cardBase;
	[SerializeField] private CardView _cardView;
	[SerializeField] private Text _textSingleCenter;
	[SerializeField] private Text _textTwinLeft;
	[SerializeField] private Text _textTwinRight;
	[SerializeField] private RarityStar _rarityStar;
	[SerializeField] private Toggle _favicon;
	[SerializeField] private Image _activeFrame;
	[SerializeField] private Image _maskImage;
	[SerializeField] private Image _lockImage;
	[SerializeField] private Image _exclamationImage;
	[SerializeField] private Image _checkImage;
	[SerializeField] private TouchEx _touchEx;
	// ------ ------ ------
	ulong _userCardId;
	Constants.Card.SORT _sortType;
}
