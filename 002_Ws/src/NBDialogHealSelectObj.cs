/*
 * A dialog for choosing a GP or BP recovery option: one row for each type in the list given to
 * Set, plus Cancel and an optional Store button. Set must be called before opening. OpenPreProcess
 * picks the GP or BP texts, asks NBDialogHealManager which displayed types are enabled for the
 * cost and parameter, fills as many rows as exist and hides the rest. A row click, Cancel, Store
 * or the back key each write _typeSelect and close the dialog, and the caller reads the choice
 * through GetTypeSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;	// Dictionary<>を使うため
using System.Linq;

/** 回復アイテム選択ダイアログクラス */
public class NBDialogHealSelectObj : DialogBase
{
	// タイトル
	public Text		TXT_TITLE;

	// 不足時の表示
	public GameObject	OBJ_MAIN_1;
	public Text			TXT_MAIN_1;
	public Text			TXT_MAIN_2;
	public Text			TXT_CANCEL;
	public Text			TXT_STORE;

	// アイテム一覧
	public NBDialogHealSelectElementObj [] elementList;

	public GameObject objButtonStore;

// テキスト --------------------------------------------------------
	/** テキスト情報一覧管理 */
	private Ws.TextInfo.List _TextInfoList;
	private Ws.TextInfo.List _textInfoList {
		get {
			if (_TextInfoList == null) {
				_TextInfoList = new Ws.TextInfo.List(){
					dic = new System.Collections.Generic.Dictionary<string, Ws.TextInfo.Replace>(){
						{"TXT_NB__00052", new Ws.TextInfo.Replace{ id = "TXT_NB__00052" } },
						{"TXT_NB__00071", new Ws.TextInfo.Replace{ id = "TXT_NB__00071" } },
						{"TXT_NB__00053", new Ws.TextInfo.Replace{ id = "TXT_NB__00053" } },
						{"TXT_NB__00062", new Ws.TextInfo.Replace{ id = "TXT_NB__00062" } },
						{"TXT_NB__00072", new Ws.TextInfo.Replace{ id = "TXT_NB__00072" } },
						{"TXT_NB__00063", new Ws.TextInfo.Replace{ id = "TXT_NB__00063" } },
						{"TXT_NB__00057", new Ws.TextInfo.Replace{ id = "TXT_NB__00057", text = TXT_CANCEL } },
						{"TXT_NB__00075", new Ws.TextInfo.Replace{ id = "TXT_NB__00075", text = TXT_STORE } },
					}
				};
			}
			return _TextInfoList;
		}
		set {}
	}

	// コストの種類
	private Constants.Menu.Match.CostType _costType;

	private uint _costValue;
	private uint _paramValue;
	private NBDialogHealManager.TYPE_HEAL_SELECT _typeSelect;

	/// <summary>
	/// When false, the OBJ_MAIN_1 block is shown.
	/// </summary>
	private bool _bEnough = true;

	private bool _isActiveToStore = true;

	/// <summary>
	/// The subset of _listTypeDisp that is enabled, recomputed on each open; rows whose type is not
	/// in it get isEnable false.
	/// </summary>
	private List<NBDialogHealManager.TYPE_HEAL_SELECT> _listTypeEnable = new List<NBDialogHealManager.TYPE_HEAL_SELECT>();
	private List<NBDialogHealManager.TYPE_HEAL_SELECT> _listTypeDisp = new List<NBDialogHealManager.TYPE_HEAL_SELECT>();
    
    /** コンストラクタ */
    public NBDialogHealSelectObj(){}

	/** 初期化関数 :Overrideをしてテキストをセット */
	public override IEnumerator Init(){
		// The dialog's text table is set up once here at Init, while each row resets its own on
		// every open.
		_textInfoList.Set();

		yield return StartCoroutine(base.Init());
    }

	public void Set( Constants.Menu.Match.CostType costType, List<NBDialogHealManager.TYPE_HEAL_SELECT> listTypeDisp, uint costValue, uint paramValue, bool bEnough, bool isActiveToStore ) {

		_costType = costType;
		_listTypeDisp = listTypeDisp;
		_costValue = costValue;
		_paramValue = paramValue;
		_bEnough = bEnough;

		_isActiveToStore = isActiveToStore;
	}


	public override void OpenPreProcess(){
		
		switch( _costType ) {
		case Constants.Menu.Match.CostType.GP:
			TXT_TITLE.text = _textInfoList.dic[ "TXT_NB__00052" ].str;
			TXT_MAIN_1.text = _textInfoList.dic[ "TXT_NB__00071" ].str;
			TXT_MAIN_2.text = _textInfoList.dic[ "TXT_NB__00053" ].str;
			break;
		case Constants.Menu.Match.CostType.BP:
			TXT_TITLE.text = _textInfoList.dic[ "TXT_NB__00062" ].str;
			TXT_MAIN_1.text = _textInfoList.dic[ "TXT_NB__00072" ].str;
			TXT_MAIN_2.text = _textInfoList.dic[ "TXT_NB__00063" ].str;
			break;
		default:
			break;
		}
		TXT_CANCEL.text = _textInfoList.dic[ "TXT_NB__00057" ].str;

		// With no cost type the method returns after setting the cancel text, before the rows, the
		// main block, the store button or base.OpenPreProcess are touched.
		if( _costType == Constants.Menu.Match.CostType.NONE ) {
			Debug.LogError( "CostType is not Set" );
			return;
		}

		// Reset on each open so a choice from an earlier use is not reported.
		_typeSelect = NBDialogHealManager.TYPE_HEAL_SELECT.CANCEL;
		_listTypeEnable = NBDialogHealManager.GetHealSelectListEnable( _listTypeDisp, _costValue, _paramValue );

		int cnt=0;
		// Types beyond elementList.Length are counted but get no row: with 5 types and 4 rows,
		// rows 0 to 3 are used and cnt ends at 5.
		foreach( NBDialogHealManager.TYPE_HEAL_SELECT typeSelect in _listTypeDisp ) {
			if( cnt < elementList.Length ) {
				elementList[ cnt ].transform.gameObject.SetActive( true );
				// The row callback records the picked type and closes the dialog with
				// Close(false).
				elementList[ cnt ].OpenPreProcess( typeSelect, _costValue, _paramValue, new System.Action<NBDialogHealManager.TYPE_HEAL_SELECT>((typeSelect2)=>{
						// 選択音
						USnd.AudioManager.Play( Ws.SoundManager.SE_OK, -1 );
						_typeSelect = typeSelect2;
						StartCoroutine( Close(false) );
					}), _listTypeEnable.Contains( typeSelect ) );
			}
			cnt++;
		}
		// Hides rows that have no type: with 2 types and 4 rows, rows 2 and 3 are deactivated.
		if( cnt < elementList.Length ) {
			for( int cntNone=cnt; cntNone<elementList.Length; cntNone++ ) {
				elementList[ cntNone ].transform.gameObject.SetActive( false );
			}
		}

		if( _bEnough ) {
			OBJ_MAIN_1.SetActive( false );
		} else {
			OBJ_MAIN_1.SetActive( true );
		}

		objButtonStore.SetActive( _isActiveToStore );

		base.OpenPreProcess();
	}

	/// <summary>
	/// Starts the post-process of the same rows filled in OpenPreProcess, using the same row limit;
	/// they run side by side and the loop waits for all of them.
	/// </summary>
	public override IEnumerator OpenPostProcess(){

		List<Coroutine> coroutineList = new List<Coroutine>();
		
		int cnt=0;
		foreach( NBDialogHealManager.TYPE_HEAL_SELECT typeSelect in _listTypeDisp ) {
			if( cnt < elementList.Length ) {
				coroutineList.Add( StartCoroutine( elementList[ cnt ].OpenPostProcess() ) );
			}
			cnt++;
		}
		
		if( 0 < coroutineList.Count ) {
			foreach( Coroutine coroutine in coroutineList ) {
				yield return coroutine;
			}
		}

		yield return base.OpenPostProcess();
    }

	public void OnClickButtonCancel(){
		// キャンセル音
		USnd.AudioManager.Play( Ws.SoundManager.SE_CANCEL, -1 );
		_typeSelect = NBDialogHealManager.TYPE_HEAL_SELECT.CANCEL;
		StartCoroutine( Close(false) );
	}

	// ストアへ
	public void OnClickButtonStore(){

		// 決定音
		USnd.AudioManager.Play( Ws.SoundManager.SE_OK, -1 );
		_typeSelect = NBDialogHealManager.TYPE_HEAL_SELECT.STORE;
		StartCoroutine( Close(false) );
	}

	/// <summary>
	/// Read after closing: CANCEL, STORE, or the type of the clicked row.
	/// </summary>
	public NBDialogHealManager.TYPE_HEAL_SELECT GetTypeSelect() {
		return _typeSelect;
	}

	protected override void OnBackKey(){
		OnClickButtonCancel();
	}

}

// _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
// EOF
