/*
 * Rotates campaign banners for a match. When checkDt falls inside the match period, Setup keeps
 * every campaign not yet ended, sorts them by start time and shows the first one running at
 * checkDt. Each frame, updateCampaign looks for the next running campaign after the current index,
 * wrapping around, once the current banner has been shown longer than CAMPAIGN_CHANGE_SEC. It
 * cross-fades between two TBnxCampaignObj slots, refreshes the timer of a lone banner, or hides
 * the base image when nothing remains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

/// <summary>
/// バナー管理.
/// </summary>
public class TBnxCampaignManager : MonoBehaviour
{
	[SerializeField]
	List<TBnxCampaignObj>	_campObjs	= new List<TBnxCampaignObj>();
	[SerializeField]
	GameObject				_baseImage;
	//
	List<CampInfo>	_infos		= new List<CampInfo>();
	/// <summary>
	/// Index into _infos of the banner on screen, or -1 when none is shown.
	/// </summary>
	int				_infoIndex	= -1;
	//
	int				_objIndex;
	InfoType		_infoType;
	//
	const float		CAMPAIGN_CHANGE_SEC = 3.0f;
	//--------------------------------------------------
	// ローカル.
	//--------------------------------------------------
	class CampInfo
	{
		public int		uniqueNo{get;set;}
		public uint		id{get;set;}
		public DateTime	startDt{get;set;}
		public DateTime	endDt{get;set;}
	}
	enum InfoType
	{
		None,
		Progress,
		Future,
	}
	//==================================================
	// 固有.
	//==================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
		_baseImage.SetActive(false);
		//
		_infoIndex = -1;
		_infoType = InfoType.None;
		_objIndex = 0;
		foreach(var e in _campObjs)
		{
			e.Close(false);
		}
	}
	/// <summary>
	/// Update.
	/// </summary>
	void Update()
	{
		updateCampaign();
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	public void Setup(
		Ws.WorkData.Mode.Em.MatchWork			match,
		DateTime								checkDt)
	{
		_infoIndex = -1;
		_infoType = InfoType.None;
		_infos.Clear();
		// The match period is half-open: StartDt is included and EndDt is excluded.
		if((match.StartDt <= checkDt) && (checkDt < match.EndDt))
		{
			foreach(var c in match.Campaigns)
			{
				// Campaigns already ended by checkDt are dropped. Ones that have not started yet
				// are kept so they can appear later.
				if(checkDt < c.EndDt)
				{
					_infos.Add(new CampInfo()
					{
						uniqueNo = _infos.Count,
						id = c.CampaignId,
						startDt = c.StartDt,
						endDt = c.EndDt,
					});
				}
			}
			// uniqueNo records the input order and breaks ties. Two campaigns with the same start
			// time keep their original order.
			_infos.Sort((CampInfo elmA, CampInfo elmB) =>
				{
					// Equal uniqueNo means an entry is being compared with itself.
					if(elmA.uniqueNo == elmB.uniqueNo)
					{
						return 0;
					}
					int rt = elmA.startDt.CompareTo(elmB.startDt);
					if(rt == 0)
					{
						rt = elmA.uniqueNo.CompareTo(elmB.uniqueNo);
					}
					return rt;
				});
		}
		initSetup(checkDt);
	}
	/// <summary>
	/// 検索.
	/// </summary>
	int searchInfoIndex(DateTime checkDt, out InfoType type)
	{
		int idx = _infos.FindIndex((CampInfo e) =>
			{
				// An entry matches when Util.ComparePeriod returns 0 for checkDt.
				int rt = Util.ComparePeriod(checkDt, e.startDt, e.endDt);
				return (rt == 0);
			});
		if(idx >= 0)
		{
			type = InfoType.Progress;
			return idx;
		}
		type = InfoType.None;
		return -1;
	}

	//--------------------------------------------------
	// ローカル.
	//--------------------------------------------------
	/// <summary>
	/// 初期セットアップ.
	/// </summary>
	void initSetup(DateTime checkDt)
	{
		InfoType type;
		int idx = searchInfoIndex(checkDt, out type);
		if(idx >= 0)
		{
			_baseImage.SetActive(true);
			CampInfo ci = _infos[idx];
			_objIndex = 0;
			// For a running campaign the span is the time left until endDt. The first banner
			// appears without a fade.
			TimeSpan span = ((type == InfoType.Future) ? ci.startDt : ci.endDt) - checkDt;
			_campObjs[_objIndex].Open(ci.id, span, false);
		}
		_infoIndex = idx;
		_infoType = type;
	}
	
	/// <summary>
	/// 検索.
	/// </summary>
	int getNextInfoIndex(DateTime checkDt, int currentIndex, out InfoType type)
	{
		Predicate<CampInfo> cond = (CampInfo e) =>
			{
				int rt = Util.ComparePeriod(checkDt, e.startDt, e.endDt);
				return (rt == 0);
			};
		int idx;
		// The search starts after the current index. With -1 it starts at 0, and an index at the
		// end of the list simply finds nothing.
		idx = _infos.FindIndex(currentIndex + 1, cond);
		if(idx >= 0)
		{
			type = InfoType.Progress;
			return idx;
		}
		// The search then wraps to entries before the current one. The current entry itself is
		// skipped, so a lone running campaign yields -1.
		if(currentIndex > 0)
		{
			idx = _infos.FindIndex(0, currentIndex, cond);
			if(idx >= 0)
			{
				type = InfoType.Progress;
				return idx;
			}
		}
		type = InfoType.None;
		return -1;
	}

	/// <summary>
	/// キャンペーン更新.
	/// </summary>
	void updateCampaign()
	{
		Func<int, CampInfo> getInfo = (int idx) =>
			{
				return ((idx >= 0) ? _infos[idx] : null);
			};
		Func<int, int> nextObjIndex = (int idx) =>
			{
				return ((idx == 0) ? 1 : 0);
			};
		//
		CampInfo currentCampInfo = getInfo(_infoIndex);
		TBnxCampaignObj currentCampObj = _campObjs[_objIndex];
		// 最初は消して切り替わらないように回避しておく.
		if((currentCampInfo != null) && (currentCampObj.DispSec <= CAMPAIGN_CHANGE_SEC))
		{
			return;
		}
		DateTime dt = WTTime.GetNowJST();
		InfoType nextType;
		int nextIndex = getNextInfoIndex(dt, _infoIndex, out nextType);
		CampInfo nextCampInfo = getInfo(nextIndex);
		if(nextCampInfo == null)
		{
			// 次がなにもない時.
			if(currentCampInfo == null)
			{
				// なにも残っていない時.
			}
			else if(dt < currentCampInfo.endDt)
			{
				// 現在に再表示.
				currentCampObj.ResetTimer();
			}
			else
			{
				// 終了.
				currentCampObj.Close(true);
				_baseImage.SetActive(false);
				_infoIndex = -1;
				_infoType = InfoType.None;
			}
		}
		else
		{
			// 次がある時.
			_objIndex = nextObjIndex(_objIndex);
			TBnxCampaignObj nextCampaignObj = _campObjs[_objIndex];
			if(currentCampInfo == null)
			{
				_baseImage.SetActive(true);
			}
			else
			{
				currentCampObj.Close(true);
			}
			TimeSpan span = ((nextType == InfoType.Future) ? nextCampInfo.startDt : nextCampInfo.endDt) - dt;
			nextCampaignObj.Open(nextCampInfo.id, span, true);
			_infoIndex = nextIndex;
			_infoType = nextType;
		}
	}
}
