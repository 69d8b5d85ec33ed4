/*
 * A single fading banner slot driven by a four-state machine. Open fills in the campaign name,
 * icon and remaining-time text, then fades in or appears at once; Close fades out from the shown
 * or fading-in state. DispSec counts seconds spent fully shown and restarts on state changes or
 * ResetTimer. TBnxCampaignManager reads DispSec to decide when to switch banners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ws;

/// <summary>
/// 大会情報.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class TBnxCampaignObj : MonoBehaviour
{
	enum State
	{
		Clear,
		FadeDisp,
		Disp,
		FadeClear,
	}
	
	[SerializeField]
	Image	_iconImage;
	[SerializeField]
	Text	_nameText;
	[SerializeField]
	Text	_timeText;
	
	CanvasGroup	_cvg;
	State		_state;
	const float	FADE_SEC	= 0.5f;
	//
	/// <summary>
	/// プロパティ[CampaignId]取得.
	/// </summary>
	public uint CampaignId{get; private set;}
	/// <summary>
	/// プロパティ[IsDisp]取得.
	/// </summary>
	public bool IsDisp{get{return (_state == State.Disp);}}
	/// <summary>
	/// プロパティ[DispSec]取得.
	/// </summary>
	public float DispSec{get; private set;}
	//==================================================
	// 固有.
	//==================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
		_cvg = GetComponent<CanvasGroup>();
		clear();
	}
	/// <summary>
	/// Update.
	/// </summary>
	void Update()
	{
		switch(_state)
		{
		case State.Disp:
			DispSec += Time.deltaTime;
			break;
		case State.FadeDisp:
			// With FADE_SEC at 0.5, alpha rises by 2 per second and reaches full after 0.5 s.
			_cvg.alpha += Time.deltaTime / FADE_SEC;
			if(_cvg.alpha >= 1.0f)
			{
				disp();
			}
			break;
		case State.FadeClear:
			// The fade-out starts from the current alpha, so closing halfway through a fade-in
			// fades out in about 0.25 s.
			_cvg.alpha -= Time.deltaTime / FADE_SEC;
			if(_cvg.alpha <= 0.0f)
			{
				clear();
			}
			break;
		}
	}

	/// <summary>
	/// クリア.
	/// </summary>
	void clear()
	{
		_cvg.alpha = 0.0f;
		_state = State.Clear;
		DispSec = 0.0f;
	}
	/// <summary>
	/// 表示用にクリア.
	/// </summary>
	void disp()
	{
		_state = State.Disp;
		_cvg.alpha = 1.0f;
		DispSec = 0.0f;
	}
	/// <summary>
	/// フェードして表示開始.
	/// </summary>
	void dispStart()
	{
		_state = State.FadeDisp;
		_cvg.alpha = 0.0f;
		DispSec = 0.0f;
	}
	/// <summary>
	/// フェードしてクリア開始.
	/// </summary>
	void clearStart()
	{
		_state = State.FadeClear;
		DispSec = 0.0f;
	}
	//--------------------------------------------------
	// 操作.
	//--------------------------------------------------
	/// <summary>
	/// 表示更新のためリセット.
	/// </summary>
	public void ResetTimer()
	{
		DispSec = 0.0f;
	}
	/// <summary>
	/// 表示.
	/// </summary>
	public bool Open(uint campId, TimeSpan span, bool fade)
	{
		// A zero id, an id missing from the master, or a negative span clears the slot at once and
		// returns false. CampaignId keeps its old value.
		if((campId == 0) || (!MasterData.Campaign.Exists(campId)) || (span.Ticks < 0L))
		{
			clear();
			return false;
		}
		// The icon is cleared and requested again only when its id differs from the previous
		// campaign's, so an unchanged icon keeps its sprite.
		uint beforeIconId = 0;
		if(CampaignId != 0)
		{
			MasterCampaign prev_camp = MasterData.Campaign[CampaignId];
			beforeIconId = prev_camp.CampaignIconId;
		}
		//
		CampaignId = campId;
		MasterCampaign camp = MasterData.Campaign[campId];
		//
		if((_iconImage != null) && (beforeIconId != camp.CampaignIconId))
		{
			ExtImage.SetSpriteAndEnabled(_iconImage, null);
			TextureLoader.CampaignIconAgent.ExecSprite(
				(Sprite spr) =>
				{
					ExtImage.SetSpriteAndEnabled(_iconImage, spr);
				},
				camp.CampaignIconId);
		}
		//
		_nameText.text = camp.CampaignName;
		//
		string[]	delim = new string[]
			{
				TextResources.GetText("TXT_SYS__REST_MINUTE"),
				TextResources.GetText("TXT_SYS__REST_HOUR"),
				TextResources.GetText("TXT_SYS__REST_DAY"),
			};
		_timeText.text = Util.GetRestTimeString(span, delim);
		//
		if(fade)
		{
			dispStart();
		}
		else
		{
			disp();
		}
		return true;
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public void Close(bool fade)
	{
		// Closing from Clear or FadeClear does nothing.
		if((_state == State.Disp) || (_state == State.FadeDisp))
		{
			clearStart();
		}
	}
}
