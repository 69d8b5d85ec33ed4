/*
 * Plays an announcement LWF animation, loaded from an asset bundle, inside a RectTransform
 * stretched over its parent. LoadAsync builds the bundle and asset names from one name and waits
 * until the loader callback stores the LWFObject. Play starts the root movie at frame 2, and
 * IsPlaying stays true until the animation reports its infoEnd label and the user then taps.
 * LoadAndPlayAll chains create, load, play, wait and destroy in one coroutine.
 */
using UnityEngine;
using System.Collections;
using System;

public class MainHomeAnnounceLwf : MonoBehaviour
{
	private      LWFObject _lwfObj;
	private      int _currentTake;
	private      bool _waitingForTapEnd;
	private const string _rootName = "_root";
	private const string _assetBundleName = "packdata/announce/lwf/{0}";
	private const string _lwfName = "{0}_lwf";
	private const string _lwfInfoName = "{0}_info";
	private const string _labelTake = "label{0}Take";
	private const string _labelInfoEnd = "infoEnd";
	private const string _labelPrefixSe = "se_";
	private const string _labelPrefixTake = "label";
	public  bool IsPlaying {get; private set;}
	public  bool IsReady{ get; private set;}

	void Update()
	{
		if(!IsPlaying){ return; }

		if(_waitingForTapEnd)
		{
			// Once infoEnd has been reached, the next mouse or touch press ends playback and
			// releases the wait in LoadAndPlayAsync.
			if(Input.GetMouseButtonDown(0))
			{
				_waitingForTapEnd = false;
				IsPlaying = false;
			}
		}
	}

	public static MainHomeAnnounceLwf Create(GameObject parentObj)
	{
		var goContainer = new GameObject("AnnounceLwf", typeof(MainHomeAnnounceLwf), typeof(RectTransform));
		goContainer.transform.SetParent(parentObj.transform, false);
		var rt = goContainer.GetComponent<RectTransform>();
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.pivot.Set(0.5f, 0.5f);
		return goContainer.GetComponent<MainHomeAnnounceLwf>();
	}

	public static IEnumerator LoadAndPlayAll(GameObject parentObj, string name)
	{
		var annlwf = Create(parentObj);
		yield return annlwf.LoadAndPlayAsync(name);
		Destroy(annlwf.gameObject);
	}

	public void Skip()
	{
		Debug.Log("LWF skip");
		// Jumps to label{n+1}Take, relying on onEvent to keep _currentTake in step as take labels
		// are reached.
		_currentTake++;
		_lwfObj.GotoAndPlayMovie(_rootName, String.Format(_labelTake, _currentTake));
	}

	public void Play()
	{
		Debug.Log("LWF play");
		IsPlaying = true;
		_lwfObj.GotoAndPlayMovie(_rootName, 2);
	}

	public IEnumerator LoadAsync(string name)
	{
		Debug.Log("LWF LoadAsync start");
		var bundleName = String.Format(_assetBundleName, name);
		var lwfName = String.Format(_lwfName, name);
		var infoName = String.Format(_lwfInfoName, name);

		LWFLoader.CreateLWF(GetComponent<RectTransform>(),
		                    bundleName,
		                    lwfName,
		                    infoName,
		                    0,
		                    null,
		                    (_, lwfObj) =>
		{
			_lwfObj = lwfObj;
			_lwfObj.lwf.DebugInfo();
			_lwfObj.lwf.AppendEventCallback(onEvent);
		});

		// If the loader callback never runs, this coroutine never finishes; once it does, the
		// movie is held on frame 1 until Play.
		yield return new WaitUntil(() => _lwfObj != null);
		_lwfObj.GotoAndStopMovie(_rootName, 1);
		Debug.Log("LWF LoadAsync end");
	}

	public IEnumerator LoadAndPlayAsync(string name)
	{
		yield return LoadAsync(name);
		Play();
		yield return new WaitWhile(() => IsPlaying);
	}

	private void onEvent(LWF.LWF lwf,string eventName)
	{
		Debug.LogFormat("LWF event {0}", eventName);
		// A label such as label3Take sets _currentTake to 3; if the middle part is not a number,
		// _currentTake is left unchanged.
		if(eventName.StartsWith(_labelPrefixTake))
		{
			int take=0;
			if(int.TryParse(eventName.Replace(_labelPrefixTake, string.Empty).Replace("Take", string.Empty).Trim(), out take))
			{
				_currentTake = take;
			}
		}
		if(eventName.StartsWith(_labelPrefixSe))
		{
		}
		else if(eventName == _labelInfoEnd)
		{
			Debug.Log("LWF end");
			_waitingForTapEnd = true; //Skip()では終わらない
		}
	}
}
