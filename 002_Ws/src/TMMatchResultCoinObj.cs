/*
 * Shows the store-coin reward panel on the match result. Init hides the frame and the OK button,
 * sets the text, and loads the reward prefab from the common menu bundle. PlayAnimation fills the
 * panel with the match's store-coin rewards and waits for its animation to end; a mouse click
 * skips it. It then shows OK, waits until OnClickButtonOK sets _isClickButtonOK, and hides the
 * frame again. The panel's close callback also calls OnClickButtonOK, so the panel and the button
 * can both release that last wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using static Ws.TextInfo;
using AssetBundles;
using Ws.WorkData;

public class TMMatchResultCoinObj : TMObj, System.IDisposable
{
	public GameObject				buttonOK;			//OKボタン
	private StoreCoinRewardObj		_storeCoinReward;	//店舗ポイント
	private StoreCoinRewardObj.DataParam	_dataStoreCoinReward;

	public GameObject	TXT_TM__00017;	//get coin

	private Ws.TextInfo.List _TextInfoList = null;

	private bool _isClickButtonOK = false;

	//===============================================================

	private Ws.TextInfo.List	_textInfoList
	{
		get
		{
			// Built on first read from the serialized text object; assignments to the property are
			// ignored.
			if( _TextInfoList == null )
			{
				_TextInfoList = new Ws.TextInfo.List(){
					dic	= new System.Collections.Generic.Dictionary<string,Ws.TextInfo.Replace>(){
						{	"TXT_TM__00017",	new Ws.TextInfo.Replace(){ id = "TXT_TM__00017",	obj = TXT_TM__00017 }	},
					}
				};
			}

			return _TextInfoList;
		}
		set{}
	}

	//===============================================================

	public IEnumerator		Init()
	{
		// Hidden through the CanvasGroup, so the frame stays in place but invisible until
		// PlayAnimation.
		this.gameObject.GetComponent<CanvasGroup>().alpha	= 0.0f;

		//設定
		_textInfoList.Set();

		//OKボタン隠しておく
		TMDataManager.SetActive( ref buttonOK, false );

		//----------

		//店舗ポイント表示
		AssetBundleLoadAssetOperation	asyncObj	= AsBundleManager.LoadAssetAsync( TMDataManager.BUNDLE_PATH_MENU_COMMON, TMDataManager.ASSET_MENU_COMMON_STORE_COIN_REWARD, typeof( GameObject ) );
		if( asyncObj != null )
		{
			yield return StartCoroutine( asyncObj );

			GameObject	prefab		= asyncObj.GetAsset<GameObject>();
			if( prefab != null )
			{
				//生成
				GameObject	go		= GameObject.Instantiate( prefab, this.gameObject.transform, false );
				// Stays null if the bundle or prefab fails to load; PlayAnimation then shows OK at once.
				_storeCoinReward	= go.GetComponent<StoreCoinRewardObj>();
			}

			AsBundleManager.UnloadAssetBundle( TMDataManager.BUNDLE_PATH_MENU_COMMON );
		}
	}

	public IEnumerator		PlayAnimation()
	{
		//表示
		this.gameObject.GetComponent<CanvasGroup>().alpha	= 1.0f;

		//店舗ポイント表示パラメータ
		_dataStoreCoinReward	= new StoreCoinRewardObj.DataParam(){storeId	= 5,
																	initTotalValue	= (int)Work.Before.User.StoreCoins[5].Coin,
																	height	= 260};

		// Adds one item per reward, labelled with the localized text for its key. With no rewards,
		// the panel opens with an empty list.
		if( Work.Result.Mode.Tm.EndMatch.StoreCoinReward.StoreCoins.Count > 0 )
		{
			foreach( Ws.WorkData.Common.StrKeyAndValueWork storeCoins in Work.Result.Mode.Tm.EndMatch.StoreCoinReward.StoreCoins )
			{
				_dataStoreCoinReward.itemList.Add(	new StoreCoinRewardObj.ItemParam()
													{
														text	= TextResources.GetText( storeCoins.DispString.StrKey ),
														value	= storeCoins.Value
													}
												);
			}
		}

		//店舗コイン開始
		if( _storeCoinReward != null )
		{
			// The panel's callback goes to OnClickButtonOK, so the panel can also end the final
			// wait.
			_storeCoinReward.Open( _dataStoreCoinReward, () => { OnClickButtonOK(); } );

			//店舗コイン終わるまで待機
			yield return new WaitWhile( () => { if( Input.GetMouseButtonDown(0) ) { _storeCoinReward.Skip();} return _storeCoinReward.IsBusy; } );
		}

		//OKボタン表示
		TMDataManager.SetActive( ref buttonOK, true );

		//OKボタンが押されるまで待機
		yield return new WaitWhile( () => { return !_isClickButtonOK; } );
		//SE鳴らす
		USnd.AudioManager.Play( SoundManager.SE_OK );

		//非表示
		this.gameObject.GetComponent<CanvasGroup>().alpha	= 0.0f;
	}

	//OKボタン
	public void		OnClickButtonOK()
	{
		// Runs once: it turns off repeat and sets the flag, which releases PlayAnimation's wait
		// for the button.
		if( _isClickButtonOK == false )
		{
			//タップ再生されないようにする
			buttonOK.GetComponent<ButtonAction>().SetEnableRepeat( false );

			USnd.AudioManager.Play( SoundManager.SE_OK );

			_isClickButtonOK	= true;
		}
	}

	//===============================================================

	public void		Dispose()
	{
		
	}
}
