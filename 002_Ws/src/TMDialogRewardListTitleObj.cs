/*
 * Shows the heading of one reward list section. Set chooses a section TYPE, which maps to a text
 * id, and Init puts that id's Replace entry into a new TextInfo.List and calls its Set while the
 * CanvasGroup is hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ws;

public class TMDialogRewardListTitleObj : MonoBehaviour
{
	public enum TYPE
	{
		NONE,
		QUALIFIERS,
		FINALS,
		FINALS_RANK,
		DAILY_HIGH_SCORE,
		FOLLOWER,
		HIGH_SCORE,
	}

	/// <summary>
	/// Defaults to NONE when Set is not called. NONE has no text id, so Init then throws
	/// KeyNotFoundException.
	/// </summary>
	private TYPE _type;
	public GameObject TXT_TM_00094;
	TextInfo.List _TextInfoList = null;

	/// <summary>
	/// Built on first read instead of in a field initializer, because an initializer cannot refer
	/// to this.TXT_TM_00094. Every entry targets that same object.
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
						{ "TXT_TM__00181", new TextInfo.Replace(){ id = "TXT_TM__00181",	obj = this.TXT_TM_00094 } },
						{ "TXT_TM__00036", new TextInfo.Replace(){ id = "TXT_TM__00036",	obj = this.TXT_TM_00094 } },
						{ "TXT_TM__00043", new TextInfo.Replace(){ id = "TXT_TM__00043",	obj = this.TXT_TM_00094 } },
						{ "TXT_TM__00028", new TextInfo.Replace(){ id = "TXT_TM__00028",	obj = this.TXT_TM_00094 } },
						{ "TXT_TM__00021", new TextInfo.Replace(){ id = "TXT_TM__00021",	obj = this.TXT_TM_00094 } },
						{ "TXT_TM__00197", new TextInfo.Replace(){ id = "TXT_TM__00197",	obj = this.TXT_TM_00094 } },
						{ "TXT_TM__00253", new TextInfo.Replace(){ id = "TXT_TM__00253",	obj = this.TXT_TM_00094 } },
					},
				};
			}
			return this._TextInfoList;
		}
		set {}
	}

	/// <summary>
	/// Some ids in _textInfoList have no TYPE here. Only the six types listed can be shown.
	/// </summary>
	private Dictionary<TYPE,string> _textIdList = new Dictionary<TYPE, string>()
	{
		{ TYPE.QUALIFIERS,				"TXT_TM__00181" },
		{ TYPE.FINALS,					"TXT_TM__00036" },
		{ TYPE.FINALS_RANK,				"TXT_TM__00253" },
		{ TYPE.DAILY_HIGH_SCORE,		"TXT_TM__00028" },
		{ TYPE.FOLLOWER,				"TXT_TM__00021" },
		{ TYPE.HIGH_SCORE,				"TXT_TM__00197" },
	};

	public void Set( TYPE type )
	{
		this._type = type;
	}

	/// <summary>
	/// All the work happens at once. The single yield lets the caller wait on Init like the other
	/// row coroutines, and it finishes one frame later.
	/// </summary>
	public IEnumerator Init()
	{
		this.GetComponent<CanvasGroup>().alpha = 0.0f;

		TextInfo.List list = new TextInfo.List();
		list.dic.Add( this._textIdList[this._type], this._textInfoList.dic[this._textIdList[this._type]] );
		list.Set();

		this.GetComponent<CanvasGroup>().alpha = 1.0f;
	
		yield return 0;
	}
}
