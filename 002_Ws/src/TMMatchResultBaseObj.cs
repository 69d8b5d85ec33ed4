/*
 * Sequences the match-result screen. Init hides the coin, EP and support frames, initializes the
 * EP and support frames in parallel, then deactivates all three. PlayAnimation shows the EP frame
 * and then the support frame, each for the length of its own animation. It then adds the match's
 * store-coin rewards to TMDataManager.cacheCoinMatchGet and moves on to TMTop.
 */
using System.Collections;
using UnityEngine;
using Ws;
using AssetBundles;
using Ws.WorkData;
using Ws.WorkData.Common;

public class TMMatchResultBaseObj : TMObj, System.IDisposable
{
	public GameObject	coin;		//コインフレーム
	public GameObject	ep;			//EP表示
	public GameObject	support;	//応援ボーナスフレーム

	private TMMatchResultCoinObj			_coin				= null;
	private TMMatchResultEPObj				_ep					= null;
	private TMMatchResultSupportObj			_support			= null;

	//===============================================================

	public IEnumerator		Init()
	{
		//一瞬見えちゃう可能性があるので、アルファ値で消しておく
		coin.GetComponent<CanvasGroup>().alpha		= 0.0f;
		ep.GetComponent<CanvasGroup>().alpha		= 0.0f;
		support.GetComponent<CanvasGroup>().alpha	= 0.0f;

		_coin			= coin.GetComponent<TMMatchResultCoinObj>();			//コインフレーム
		_ep				= ep.GetComponent<TMMatchResultEPObj>();				//EP表示
		_support		= support.GetComponent<TMMatchResultSupportObj>();		//応援ボーナスフレーム

		//並列で読み込み
		_parallelProcessList.Clear();
		// Only the EP and support frames are initialized here.
		_parallelProcessList.Add( StartCoroutine( _ep.Init() ) );
		_parallelProcessList.Add( StartCoroutine( _support.Init() ) );
		yield return StartCoroutine( ParallelPrecess() );

		//表示切替
		TMDataManager.SetActive( ref coin, false );
		// Alpha 0 keeps the frames from flashing while they load; deactivating them afterwards
		// lets PlayAnimation reveal each one in turn.
		TMDataManager.SetActive( ref ep, false );
		TMDataManager.SetActive( ref support, false );
	}

	//アニメーション
	public IEnumerator		PlayAnimation()
	{
		//-----------

		//EP版再生
		TMDataManager.SetActive( ref ep, true );
		yield return StartCoroutine( _ep.PlayAnimation() );
		TMDataManager.SetActive( ref ep, false );

		// Half-second pause between the EP and support animations.
		yield return new WaitForSeconds( 0.5f );

		//-----------

		//応援ボーナスアニメーション再生
		TMDataManager.SetActive( ref support, true );
		yield return StartCoroutine( _support.PlayAnimation() );
		TMDataManager.SetActive( ref support, false );

		//キャッシュコイン保存
		if( Work.Result.Mode.Tm.EndMatch.StoreCoinReward.StoreCoins.Count > 0 )
		{
			// Each reward value is cast to uint and added. For example, rewards of 3 and 2 raise
			// the cache by 5.
			foreach( StrKeyAndValueWork storeCoins in Work.Result.Mode.Tm.EndMatch.StoreCoinReward.StoreCoins )
			{
				TMDataManager.cacheCoinMatchGet += (uint)storeCoins.Value;
			}
		}

		//遠征戦トップへ
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Follow, "TMTop", null ,false );
	}

	//===============================================================

	public void		Dispose()
	{
		
	}
}
