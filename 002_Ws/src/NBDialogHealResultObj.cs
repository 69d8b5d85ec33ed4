/*
 * Shows the result of a GP or BP recovery: the count of the used item before and after, and the GP
 * or BP value before and after. The caller passes the selection type, healed amount and consumed
 * count through Set before the dialog opens. OpenPreProcess hides both icons and fills the texts
 * from those values and the current user data. OpenPostProcess then runs the two icon coroutines
 * side by side and waits for both before the base post-process. The OK button and the back key
 * both close the dialog with the cancel sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/** 回復結果ダイアログクラス */
public class NBDialogHealResultObj : DialogBase
{
    public Image IconUse;
    public Image IconRecover;
    public Sprite IconGP;
    public Sprite IconBP;

	// ★出力テキスト
	public Text TextTitle;
	public Text TextBody;
	public Text TextUseBefore;
	public Text TextUseAfter;
	public Text TextRecoverBefore;
	public Text TextRecoverAfter;

	/// <summary>
	/// Picks the GP or BP branch in SetText and the sprites chosen in both icon coroutines.
	/// </summary>
	private NBDialogHealManager.TYPE_HEAL_SELECT _typeSelect;
	/// <summary>
	/// Amount gained by the recovery, subtracted from the current GP or BP to rebuild the "before"
	/// value.
	/// </summary>
	private uint _valueHeal;
	private uint _numConsume;

    /** コンストラクタ */
    public NBDialogHealResultObj(){}

	/// <summary>
	/// Must be called before the dialog opens, because OpenPreProcess and the icon coroutines read
	/// these fields; nothing resets them, so a reused instance keeps the last values until Set is
	/// called again.
	/// </summary>
	public void Set( NBDialogHealManager.TYPE_HEAL_SELECT typeSelect, uint valueHeal, uint numConsume ) {
		_typeSelect = typeSelect;
		_valueHeal = valueHeal;
		_numConsume = numConsume;
	}


	public override void OpenPreProcess(){

		// Both icons stay hidden until their coroutines assign the new sprites and reactivate
		// them, so sprites from an earlier use are not shown.
		IconUse.transform.gameObject.SetActive( false );
		IconRecover.transform.gameObject.SetActive( false );

		SetText();
		base.OpenPreProcess();
	}

	public override IEnumerator OpenPostProcess(){

		// Both coroutines start at once, so the icon load and the recover icon run in parallel;
		// yielding on each in turn waits until both have finished, whichever ends first.
		Coroutine [] coroutine = {
			StartCoroutine( SetIconUse() ),
			StartCoroutine( SetIconRecover() ),
		};
		foreach(Coroutine cor in coroutine){
			yield return cor;
		}
		yield return base.OpenPostProcess();
    }

	/// <summary>
	/// Reads current counts and values and rebuilds the "before" side by undoing this recovery:
	/// with 3 items left and 2 consumed, use shows 5 then 3; with GP now 40 and a heal of 30,
	/// recover shows 10 then 40.
	/// </summary>
	private void SetText() {

		switch( _typeSelect ) {
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB:
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF:
				TextTitle.text = Ws.TextResources.GetText( "TXT_ST__00036" );
				TextBody.text = Ws.TextResources.GetText( "TXT_ST__00037" );

				TextUseBefore.text = ( NBDialogHealManager.GetHealItemNum(_typeSelect) + _numConsume ).ToString();
				TextUseAfter.text = ( NBDialogHealManager.GetHealItemNum(_typeSelect) ).ToString();

				TextRecoverBefore.text = Ws.Util.USub( ExUserWork.GetNowGp( Ws.WorkData.Work.User ), _valueHeal).ToString();
				TextRecoverAfter.text = ( ExUserWork.GetNowGp( Ws.WorkData.Work.User ) ).ToString();
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
				TextTitle.text = Ws.TextResources.GetText( "TXT_ST__00041" );
				TextBody.text = Ws.TextResources.GetText( "TXT_ST__00042" );

				TextUseBefore.text = ( NBDialogHealManager.GetHealItemNum(_typeSelect) + _numConsume ).ToString();
				TextUseAfter.text = ( NBDialogHealManager.GetHealItemNum(_typeSelect) ).ToString();

				TextRecoverBefore.text = Ws.Util.USub( ExUserWork.GetNowBp( Ws.WorkData.Work.User ), _valueHeal).ToString();
				TextRecoverAfter.text = ( ExUserWork.GetNowBp( Ws.WorkData.Work.User ) ).ToString();
				break;
			// Any other selection leaves all six texts unchanged.
			default:
				break;
		}
	}

	/// <summary>
	/// PB-type options load a reward icon of category EB, while heal-item options load an item icon
	/// by the id from GetHealItemId; any other type requests category NONE with zero ids.
	/// </summary>
	private IEnumerator SetIconUse() {

		Sprite Icon = null;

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

		// The callback may fire later; the wait below polls a flag set by the callback, so a load
		// that yields a null sprite still lets this coroutine finish.
		bool isLoaded = false;
		Ws.TextureLoader.IconAgent.ExecSprite( (spr) => {
			Icon = spr;
			isLoaded = true;
		}, catReward, catItem, id );

		yield return new WaitWhile(() => !isLoaded);

		IconUse.sprite = Icon;
		IconUse.transform.gameObject.SetActive( true );
	}

	/// <summary>
	/// The recover icon needs no loading: it is one of the two sprites assigned on the component,
	/// and for other types the sprite is left as it was but the icon is still shown.
	/// </summary>
	private IEnumerator SetIconRecover() {

		switch( _typeSelect ) {
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_PB:
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.GP_HEAL_HALF:
				IconRecover.sprite = IconGP;
				break;
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_FULL:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_PB_1:
			case NBDialogHealManager.TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
				IconRecover.sprite = IconBP;
				break;
			default:
				break;
		}

		// Waits one frame before showing the icon.
		yield return 0;
		IconRecover.transform.gameObject.SetActive( true );
	}

	/// <summary>
	/// Acts only while isOpen is set and isCloseProcess is not, so extra taps during closing start
	/// no second Close.
	/// </summary>
	public void OnClickButtonOk(){
		if(isOpen && !isCloseProcess) {
			USnd.AudioManager.Play( Ws.SoundManager.SE_CANCEL, -1 );
			StartCoroutine( Close(true) );
		}
	}

	/// <summary>
	/// The back key behaves exactly like the OK button.
	/// </summary>
	protected override void OnBackKey(){
		OnClickButtonOk();
	}
}

// _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
// EOF
