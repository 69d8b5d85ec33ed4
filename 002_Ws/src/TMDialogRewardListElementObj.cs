/*
 * Builds one reward line of the reward list from a RewardInfo. Set must store the info before Init
 * runs, because every builder reads _rewardInfo. Init hides the line, picks a builder by reward
 * type, and each builder clones the coin, partition and item templates under this object. It then
 * starts their Init coroutines and waits for all of them. After that the templates are hidden, the
 * object is cycled off and on across frames, and the line is made visible again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Ws;

public class TMDialogRewardListElementObj : MonoBehaviour
{
	public GameObject coin;
	public GameObject item;
	public GameObject partition;

	/// <summary>
	/// Stays null until Set is called, so calling Init first fails on the first field access.
	/// </summary>
	private TMDataManager.RewardInfo _rewardInfo = null;
	TextInfo.List _TextInfoList = null;
	/// <summary>
	/// Built on first read and then reused. All reward types that map to the same text id share one
	/// Replace entry, so writing args to it changes that shared entry.
	/// </summary>
	private TextInfo.List _textInfoList
	{
		get
		{
			if ( this._TextInfoList == null )
			{
				this._TextInfoList = new TextInfo.List()
				{
					dic = new Dictionary<string, TextInfo.Replace>()
					{
						{ "TXT_TM__00012", new TextInfo.Replace(){ id = "TXT_TM__00012",	obj = null } },
						{ "TXT_TM__00080", new TextInfo.Replace(){ id = "TXT_TM__00080",	obj = null } },
						{ "TXT_TM__00045", new TextInfo.Replace(){ id = "TXT_TM__00045",	obj = null } },
						{ "TXT_TM__00077", new TextInfo.Replace(){ id = "TXT_TM__00077",	obj = null } },
						{ "TXT_TM__00003", new TextInfo.Replace(){ id = "TXT_TM__00003",	obj = null } },
						{ "TXT_TM__00001", new TextInfo.Replace(){ id = "TXT_TM__00001",	obj = null } },
					},
				};
			}
			return this._TextInfoList;
		}
		set {}
	}
	/// <summary>
	/// Maps a reward type to its text id. Looking up a type that has no entry here throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<TMDataManager.TYPE_REWARD,string> _textIdList = new Dictionary<TMDataManager.TYPE_REWARD, string>()
	{
		{ TMDataManager.TYPE_REWARD.QUALIFIERS_MATCH_PLAY,	"TXT_TM__00012" },
		{ TMDataManager.TYPE_REWARD.QUALIFIERS_MATCH_WIN,	"TXT_TM__00080"	},
		{ TMDataManager.TYPE_REWARD.REACH_FINALS,			"TXT_TM__00045" },
		{ TMDataManager.TYPE_REWARD.FINALS_MATCH_PLAY,		"TXT_TM__00012" },
		{ TMDataManager.TYPE_REWARD.FINALS_MATCH_WIN,		"TXT_TM__00080" },
		{ TMDataManager.TYPE_REWARD.FINALS_RANK,			"TXT_TM__00077" },
		{ TMDataManager.TYPE_REWARD.DAILY_HIGH_SCORE,		"TXT_TM__00003" },
		{ TMDataManager.TYPE_REWARD.FOLLOWER,				"TXT_TM__00077" },
		{ TMDataManager.TYPE_REWARD.EP_HIGH_SCORE,			"TXT_TM__00003" },
	};


	public TMDialogRewardListElementObj()
	{
	}

	public void Set( TMDataManager.RewardInfo rewardInfo )
	{
		this._rewardInfo = rewardInfo;
	}

	/// <summary>
	/// The CanvasGroup alpha stays at 0 while the children are built, so the line never shows
	/// half-filled.
	/// </summary>
	public IEnumerator Init()
	{
		this.GetComponent<CanvasGroup>().alpha = 0.0f;

		switch ( this._rewardInfo.type )
		{
			case TMDataManager.TYPE_REWARD.FOLLOWER:
				yield return this.StartCoroutine( this.CreateFollower() );
				break;
			case TMDataManager.TYPE_REWARD.EP_HIGH_SCORE:
				yield return this.StartCoroutine( this.CreateMulti() );
				break;
			default:
				yield return this.StartCoroutine( this.CreateMulti() );
				break;
		}

		// The templates are hidden only after every clone exists, so clones made from active
		// templates stay active. When Init is started from another object, as the reward list
		// does, deactivating this object does not stop Init. The child coroutines have already
		// been awaited.
		this.SetDisableSource();
		this.gameObject.SetActive( false );
		yield return null;
		this.gameObject.SetActive( true );
		yield return null;

		this.GetComponent<CanvasGroup>().alpha = 1.0f;
	}

	IEnumerator CreateSingleCoin()
	{
		GameObject go = GameObject.Instantiate( this.coin, this.gameObject.transform, false );

		// Shows a single rank when the start equals the end or the end is 0, and a range
		// otherwise: 3 and 5 give "3 - 5", 1 and 0 give "1", and 2 and 2 give "2".
		string textRank = ( this._rewardInfo.rangeStart == this._rewardInfo.rangeEnd ||
			this._rewardInfo.rangeEnd == 0 )
			? this._rewardInfo.rangeStart.ToString()
			: this._rewardInfo.rangeStart.ToString() + " - " + this._rewardInfo.rangeEnd.ToString();
		this._textInfoList.dic[this._textIdList[this._rewardInfo.type]].args = new object[]{ textRank };
		TextInfo.List list = new TextInfo.List();
		list.dic.Add( this._textIdList[this._rewardInfo.type], this._textInfoList.dic[this._textIdList[this._rewardInfo.type]] );

		yield return this.StartCoroutine( go.GetComponent<TMDialogRewardListElementCoinObj>().Init( list.dic[this._textIdList[this._rewardInfo.type]].str, this._rewardInfo.list[ 0 ].num,
				this._rewardInfo.list[ 0 ].category1, this._rewardInfo.list[ 0 ].category2 ) );
	}

	IEnumerator CreateMulti()
	{
		List<Coroutine> coroutineList = new List<Coroutine>();

		GameObject go = null;
		int index = 0;

		// The header row gets only the rank text. With no count or category it shows an empty
		// number and a transparent icon.
		go = GameObject.Instantiate( this.coin, this.gameObject.transform, false );

		string textRank = ( this._rewardInfo.rangeStart == this._rewardInfo.rangeEnd ||
			this._rewardInfo.rangeEnd == 0 )
			? this._rewardInfo.rangeStart.ToString()
			: this._rewardInfo.rangeStart.ToString() + " - " + this._rewardInfo.rangeEnd.ToString();
		// Stores the rank text as args on the shared Replace entry and copies that entry into a
		// fresh list. The header then reads its str from there.
		this._textInfoList.dic[this._textIdList[this._rewardInfo.type]].args = new object[]{ textRank };
		TextInfo.List list = new TextInfo.List();
		list.dic.Add( this._textIdList[this._rewardInfo.type], this._textInfoList.dic[this._textIdList[this._rewardInfo.type]] );

		coroutineList.Add( this.StartCoroutine( go.GetComponent<TMDialogRewardListElementCoinObj>().Init( list.dic[this._textIdList[this._rewardInfo.type]].str ) ) );
		index++;

		// Each reward adds a partition followed by an item row. The row's name comes from
		// GetRewardName for the reward's three categories.
		foreach ( TMDataManager.Reward reward in this._rewardInfo.list )
		{
			go = GameObject.Instantiate( this.partition, this.gameObject.transform, false );
			index++;
			go = GameObject.Instantiate( this.item, this.gameObject.transform, false );
			WSCCommon common = new WSCCommon();
			coroutineList.Add( this.StartCoroutine( go.GetComponent<TMDialogRewardListElementItemObj>()
					.Init(
						common.GetRewardName( reward.category1, reward.category2, reward.category3 ),
						reward.num,
						reward.category1, 
						reward.category2,
						reward.category3
					)
				)
			);
			index++;
		}

		// All row coroutines were started at once. Waiting on them in turn ends only when the
		// slowest one has finished.
		foreach ( Coroutine coroutine in coroutineList )
		{
			yield return coroutine;
		}
	}

	/// <summary>
	/// Needs at least one entry in _rewardInfo.list, because only entry 0 is read. The header shows
	/// its count with the follower "x" prefix and its icon. The item row after the partition shows
	/// entry 0's option in parentheses, with no name, a transparent icon and the flag on.
	/// </summary>
	IEnumerator CreateFollower()
	{
		List<Coroutine> coroutineList = new List<Coroutine>();
		GameObject go = null;

		go = GameObject.Instantiate( this.coin, this.gameObject.transform, false );

		string textRank = ( this._rewardInfo.rangeStart == this._rewardInfo.rangeEnd ||
			this._rewardInfo.rangeEnd == 0 )
			? this._rewardInfo.rangeStart.ToString()
			: this._rewardInfo.rangeStart.ToString() + " - " + this._rewardInfo.rangeEnd.ToString();
		this._textInfoList.dic[this._textIdList[this._rewardInfo.type]].args = new object[]{ textRank };
		TextInfo.List list = new TextInfo.List();
		list.dic.Add( this._textIdList[this._rewardInfo.type], this._textInfoList.dic[this._textIdList[this._rewardInfo.type]] );
	
		coroutineList.Add( this.StartCoroutine( go.GetComponent<TMDialogRewardListElementCoinObj>().Init( list.dic[this._textIdList[this._rewardInfo.type]].str,
				this._rewardInfo.list[ 0 ].num,
				this._rewardInfo.list[ 0 ].category1, 
				this._rewardInfo.list[ 0 ].category2,
				this._rewardInfo.list[ 0 ].category3,
				true
			)
		) );

		go = GameObject.Instantiate( this.partition, this.gameObject.transform, false );
		go = GameObject.Instantiate( this.item, this.gameObject.transform, false );
		coroutineList.Add( this.StartCoroutine( go.GetComponent<TMDialogRewardListElementItemObj>().Init(
						string.Empty, 
						this._rewardInfo.list[ 0 ].option, 
						CSDEF.REWARD.CATE.NONE,
						0,
						0,
						true
					) 
		) );

		foreach ( Coroutine coroutine in coroutineList )
		{
			yield return coroutine;
		}
	}

	/// <summary>
	/// Hides the three prototype objects so that only the clones made from them remain visible.
	/// </summary>
	private void SetDisableSource()
	{
		this.coin.SetActive( false );
		this.item.SetActive( false );
		this.partition.SetActive( false );
	}
}
