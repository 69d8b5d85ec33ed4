/*
 * Body of the coin store top screen. IsBusy lets only one of three actions run: going back,
 * tapping a store plate, or the first-time explanation. Going back and plate taps leave IsBusy set
 * because they request a scene change. The explanation coroutine clears it once it finishes.
 */
using System.Collections;
using USnd;
using UnityEngine;
using UnityEngine.EventSystems;
using Ws;

public class CoinStoreTopBaseObj : MonoBehaviour, CoinStorePanelItemObj.IEventNotify
{
	public bool IsBusy { get; private set; }

	public void Setup()
	{
		IsBusy = false;
	}

	public void OnClickBackButton()
	{
		if( !IsBusy)
		{
			IsBusy = true;
			MainHomeBaseObj.IsShowMenuDefault = true;
			SceneManager.Instance.RequestScene(SceneManager.Action.Back);
		}
	}

	void CoinStorePanelItemObj.IEventNotify.OnClickPlate(CoinStorePanelItemObj itemObj)
	{
		if( !IsBusy)
		{
			IsBusy = true;
			AudioManager.Play(SoundManager.SE_OK );
			// The chosen store is passed to the purchase scene through
			// CoinStoreCommon.ActiveStoreId.
			CoinStoreCommon.ActiveStoreId = itemObj.StoreId;
			SceneManager.Instance.RequestScene( SceneManager.Action.Ahead, "CoinStorePurchase");
		}
	}

	public void OnAppearSceneEnd()
	{
		if( !IsBusy)
		{
			IsBusy = true;
			StartCoroutine( firstExplainProc());
		}
	}

	private IEnumerator firstExplainProc()
	{
		yield return FirstExplainManager.ShowExplain(13u);
		IsBusy = false;
	}
}
