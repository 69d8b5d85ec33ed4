/*
 * Drives the tournament top screen's row of buttons: each click handler plays a sound, disables
 * its own button and starts a coroutine that opens a dialog, web view or scene, then re-enables
 * the button once that closes. One _isClickButton flag is shared by every handler, so while one
 * flow runs, the other clicks and the UpdateObj refresh are ignored. Init sets the data button,
 * runs UpdateObj and the loading of both qualifier dialogs concurrently, waits for all three
 * through the base class's ParallelPrecess, and only then starts UpdateObjLoop. The two qualifier
 * dialogs are instantiated once as children and deleted in Dispose.
 */
using System.Collections;
using UnityEngine;
using static Ws.TextInfo;

public class TMTopBodyButtonGroupObj : TMObj, System.IDisposable
{
	public GameObject objReward;
	public GameObject objData;
	public GameObject objRankQualifiers;
	public GameObject objResultQualifiers;
	public GameObject objHelp;
	public GameObject objSchedule;
	public GameObject objRankFinal;
	public GameObject objWatch;

	/// <summary>
	/// Instances made by the two Set… coroutines; they stay null if the bundle operation or prefab
	/// is missing, and the Disp…Qualifiers coroutines and Dispose work on them.
	/// </summary>
	GameObject _dialogRankQualifiersObj;
	GameObject _dialogResultQualifiersObj;
	TMDialogResultQualifiersObj _dialogResultQualifiers;
	TMDialogRankQualifiersObj _dialogRankQualifiers;

	/// <summary>
	/// Server state from the last UpdateObj pass that was not skipped; it only selects which
	/// buttons are enabled.
	/// </summary>
	TMDataManager.STATE _state;

	public IEnumerator Init()
	{
		objData.GetComponent<ButtonAction>().SetEnableRepeat( TMDataManager.IsDispHistory());
		// Cleared first so ParallelPrecess waits only on the three coroutines added here.
		_parallelProcessList.Clear ();

		_parallelProcessList.Add (StartCoroutine (UpdateObj ()));
		_parallelProcessList.Add (StartCoroutine (SetDialogResultQualifiers ()));
		_parallelProcessList.Add (StartCoroutine (SetDialogRankQualifiers ()));
		yield return StartCoroutine (ParallelPrecess ());

		StartCoroutine (UpdateObjLoop ());
	}

	IEnumerator SetDialogResultQualifiers()
	{
		// A null operation ends the coroutine without creating the dialog or unloading the bundle.
		AssetBundles.AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync (TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_DIALOG_RESULT_QUALIFIERS, typeof(GameObject));
		if (asyncObj != null) 
		{
			yield return asyncObj;

			var prefab = asyncObj.GetAsset<GameObject> ();
			if (prefab != null) 
			{
				// The CanvasGroup is added and zeroed on the loaded prefab itself, so the instance
				// starts hidden while its Init runs; alpha is raised to 1 afterwards even if the
				// instance has no TMDialogResultQualifiersObj.
				if (!prefab.GetComponent<CanvasGroup> ()) 
				{
					prefab.AddComponent<CanvasGroup> ();
				}
				prefab.GetComponent<CanvasGroup> ().alpha = 0;
				
				_dialogResultQualifiersObj = Instantiate (prefab, transform, false) as GameObject;
				_dialogResultQualifiers = _dialogResultQualifiersObj.GetComponent<TMDialogResultQualifiersObj> ();
				if (_dialogResultQualifiers != null)
				{
					yield return StartCoroutine (_dialogResultQualifiers.Init ());
				}

				_dialogResultQualifiersObj.GetComponent<CanvasGroup> ().alpha = 1;
			}

			// Unloaded once the operation has finished, whether or not a prefab came back.
			Ws.AsBundleManager.UnloadAssetBundle (TMDataManager.BUNDLE_PATH_TM_BASE);
		}
	}

	IEnumerator SetDialogRankQualifiers()
	{
		// Same sequence as SetDialogResultQualifiers but with the rank prefab; Init runs both at
		// once against the same bundle path.
		AssetBundles.AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync (TMDataManager.BUNDLE_PATH_TM_BASE, TMDataManager.ASSET_TM_DIALOG_RANK_QUALIFIERS, typeof(GameObject));
		if (asyncObj != null) 
		{
			yield return asyncObj;
			
			var prefab = asyncObj.GetAsset<GameObject> ();
			if (prefab != null) 
			{
				if (!prefab.GetComponent<CanvasGroup> ()) 
				{
					prefab.AddComponent<CanvasGroup> ();
				}
				prefab.GetComponent<CanvasGroup> ().alpha = 0;
				
				_dialogRankQualifiersObj = Instantiate (prefab, transform, false) as GameObject;
				_dialogRankQualifiers = _dialogRankQualifiersObj.GetComponent<TMDialogRankQualifiersObj> ();
				if (_dialogRankQualifiers != null)
				{
					yield return StartCoroutine (_dialogRankQualifiers.Init ());
				}

				_dialogRankQualifiersObj.GetComponent<CanvasGroup> ().alpha = 1;
			}

			Ws.AsBundleManager.UnloadAssetBundle (TMDataManager.BUNDLE_PATH_TM_BASE);
		}
	}

	public override IEnumerator UpdateObj ()
	{
		// While a dialog, scene change or web view started by a button is running, the refresh is
		// skipped so the click guard keeps blocking other buttons.
		if (_isClickButton)
		{
			yield break;
		}
		// Example: FINALS_END enables only the final ranking, while a state such as
		// QUALIFIERS_PERIOD falls to default and disables both rank-final and watch.
		_state = TMDataManager.GetStateServer ();
		
		bool isActiveRank = false;
		bool isActiveWatch = false;
		bool isActionHistory = TMDataManager.IsDispHistory ();
		switch (_state)
		{
			case TMDataManager.STATE.QUALIFIERS_DAY_INTERVAL_TO_FINALS_CURRENT:
			case TMDataManager.STATE.FINALS_PERIOD:
			case TMDataManager.STATE.FINALS_PERIOD_INTERVAL:
			case TMDataManager.STATE.FINALS_COLLECTING:
				isActiveRank = true;
				isActiveWatch = true;
				break;
			case TMDataManager.STATE.FINALS_END:
				isActiveRank = true;
				break;
			default:
				break;
		}

		objRankFinal.GetComponent<ButtonAction>().SetEnableRepeat(isActiveRank);
		objWatch.GetComponent<ButtonAction>().SetEnableRepeat(isActiveWatch);
		// The data button follows the history flag, not the state, matching what Init set before
		// the first pass.
		objData.GetComponent<ButtonAction>().SetEnableRepeat(isActionHistory);

		yield return 0;
	}

	#region EVENT

	/// <summary>
	/// Shared guard for all eight handlers: the first click sets it and its coroutine clears it, so
	/// overlapping clicks are dropped.
	/// </summary>
	bool _isClickButton;

	public void OnClickButtonReward()
	{
		if (_isClickButton == false)
		{
			_isClickButton = true;
			objReward.GetComponent<ButtonAction>().SetEnableRepeat(false);
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK);

			StartCoroutine (ShowReward ());
		}
	}

	IEnumerator ShowReward()
	{
		// When IsPreOpen is true the reward list opens as a dialog and the guard is released on
		// close; otherwise a scene is requested and the guard and reward button stay locked.
		if (TMDataManager.work.IsPreOpen)
		{
			Ws.DialogManager.Instance.ShowDialogTMRewardList (true);
			// First waits until loading ends, then until the reward-list dialog is no longer
			// active.
			yield return new WaitWhile (() => Ws.DialogManager.Instance.IsLoading () == true);
			yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActiveDeplicate (Ws.DialogManager.TYPE_DEPLICATE.TMDialogRewardList) == true);

			_isClickButton = false;
			objReward.GetComponent<ButtonAction>().SetEnableRepeat(true);
		}
		else
		{
			Ws.SceneManager.Instance.RequestScene (Ws.SceneManager.Action.Ahead, "TMReward");
		}
	}

	public void OnClickButtonData()
	{
		if (_isClickButton == false)
		{
			_isClickButton = true;
			objData.GetComponent<ButtonAction>().SetEnableRepeat(false);
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK);

			StartCoroutine (DispData ());
		}
	}

	IEnumerator DispData()
	{
		Ws.DialogManager.Instance.ShowDialogTMHistory (true);
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsLoading () == true);
		// Both TMDialogHistory and TMDialogHistoryNormal must be inactive, in that order, before
		// the guard is released.
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActiveDeplicate (Ws.DialogManager.TYPE_DEPLICATE.TMDialogHistory) == true);
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActiveDeplicate (Ws.DialogManager.TYPE_DEPLICATE.TMDialogHistoryNormal) == true);

		_isClickButton = false;
		objData.GetComponent<ButtonAction>().SetEnableRepeat(true);
	}

	public void OnClickButtonRankFinal()
	{
		if (_isClickButton == false)
		{
			_isClickButton = true;
			objRankFinal.GetComponent<ButtonAction>().SetEnableRepeat(false);
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK);

			StartCoroutine (DispRankFinal ());
		}
	}

	IEnumerator DispRankFinal()
	{
		Ws.DialogManager.Instance.ShowDialogTMRankFinal (true);
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsLoading () == true);
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActiveDeplicate (Ws.DialogManager.TYPE_DEPLICATE.TMDialogRankFinal) == true);

		_isClickButton = false;
		objRankFinal.GetComponent<ButtonAction>().SetEnableRepeat(true);
	}

	public void OnClickButtonWatch()
	{
		if (_isClickButton == false)
		{
			_isClickButton = true;
			objWatch.GetComponent<ButtonAction>().SetEnableRepeat(false);
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK);

			StartCoroutine (DispWatch ());
		}
	}

	IEnumerator DispWatch()
	{
		Ws.DialogManager.Instance.ShowDialogTMWatch (true);
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsLoading () == true);
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActiveDeplicate (Ws.DialogManager.TYPE_DEPLICATE.TMDialogWatch) == true);

		// A positive cached replay id fetches the replay, sets tournament match data with that id
		// and requests the match scene; with 0 nothing more happens. The guard is released in both
		// cases.
		if (TMDataManager.cacheWatch.replayId > 0)
		{
			yield return TMApiManager.GetInstance().ReplayWatch (TMDataManager.cacheWatch.replayId);
			MatchDataManager.SetMatchType (CSDEF.MATCH.TYPE.TOURNAMENT, 0, TMDataManager.cacheWatch.replayId, 0);
			Ws.SceneManager.Instance.RequestScene (Ws.SceneManager.Action.Ahead, "MatchScene");
		}

		_isClickButton = false;
		objWatch.GetComponent<ButtonAction>().SetEnableRepeat(true);
	}

	public void OnClickButtonRankQualifiers()
	{
		if (_isClickButton == false)
		{
			_isClickButton = true;
			objRankQualifiers.GetComponent<ButtonAction> ().SetEnableRepeat (false);
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK);

			StartCoroutine (DispRankQualifiers ());
		}
	}

	IEnumerator DispRankQualifiers ()
	{
		// Uses the instance created during Init, so Init must have finished; waits while
		// isOpenProcess and then while isOpen are true.
		yield return _dialogRankQualifiers.Open (true, true);
		yield return new WaitWhile (() => _dialogRankQualifiers.isOpenProcess == true);
		yield return new WaitWhile (() => _dialogRankQualifiers.isOpen == true);

		_isClickButton = false;
		objRankQualifiers.GetComponent<ButtonAction> ().SetEnableRepeat (true);

		yield return null;
	}

	public void OnClickButtonResultQualifiers()
	{
		if (_isClickButton == false)
		{
			_isClickButton = true;
			objResultQualifiers.GetComponent<ButtonAction> ().SetEnableRepeat (false);
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK);
			
			StartCoroutine (DispResultQualifiers ());
		}
	}
	IEnumerator DispResultQualifiers ()
	{
		// Same open-and-wait sequence on the result dialog instance from Init.
		yield return _dialogResultQualifiers.Open (true, true);
		yield return new WaitWhile (() => _dialogResultQualifiers.isOpenProcess == true);
		yield return new WaitWhile (() => _dialogResultQualifiers.isOpen == true);

		_isClickButton = false;
		objResultQualifiers.GetComponent<ButtonAction> ().SetEnableRepeat (true);

		yield return null;
	}

	public void OnClickButtonHelp()
	{
		if (_isClickButton == false)
		{
			_isClickButton = true;
			objHelp.GetComponent<ButtonAction>().SetEnableRepeat(false);
			// Plays the window-open sound, unlike the SE_OK used by the other buttons.
			USnd.AudioManager.Play (Ws.SoundManager.SE_WINDOW_OPEN);

			StartCoroutine (DispHelp ());
		}
	}

	IEnumerator DispHelp()
	{
		// The path comes from the current tournament id and number, e.g. TmId 5 and TmNo 2 give
		// mode/tm/tm_top_5_2.php.
		string url = string.Format ("mode/tm/tm_top_{0}_{1}.php", TMDataManager.work.TmId, TMDataManager.work.TmNo);
		WebViewManager.OpenWebViewWcSite (url);
		yield return new WaitWhile (() => WebViewManager.IsWebViewOpen() == true);

		_isClickButton = false;
		objHelp.GetComponent<ButtonAction>().SetEnableRepeat(true);
	}

	public void OnClickButtonSchedule()
	{
		if (_isClickButton == false)
		{
			_isClickButton = true;
			objSchedule.GetComponent<ButtonAction>().SetEnableRepeat(false);
			USnd.AudioManager.Play (Ws.SoundManager.SE_OK);

			StartCoroutine (DispSchedule ());
		}
	}

	IEnumerator DispSchedule ()
	{
		Ws.DialogManager.Instance.ShowDialogTMSchedule (true);
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsLoading () == true);
		yield return new WaitWhile (() => Ws.DialogManager.Instance.IsActiveDeplicate (Ws.DialogManager.TYPE_DEPLICATE.TMDialogSchedule) == true);

		_isClickButton = false;
		objSchedule.GetComponent<ButtonAction>().SetEnableRepeat(true);
	}

	#endregion

	#region DELETE

	/// <summary>
	/// Deletes whichever qualifier dialog instances Init created; a dialog whose load produced no
	/// object is skipped.
	/// </summary>
	public void Dispose()
	{
		Debug.Log("Delete dialog rank qualifiers");
		if (_dialogRankQualifiersObj != null)
		{
			_dialogRankQualifiers.Delete ();
		}

		Debug.Log("Delete dialog result qualifiers");
		if (_dialogResultQualifiersObj != null)
		{
			_dialogResultQualifiers.Delete ();
		}
	}

	#endregion
}
