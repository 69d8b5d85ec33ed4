/*
 * Shows a campaign banner with an icon, a name and, for campaign records, a time-limit line.
 * setCampaignInfo stores either campaign records or plain campaign IDs. With one entry it fills
 * the banner at once. Later, Update starts either a limit-time coroutine from WSCCommon (for a
 * single record) or showCampaignInfo, which fades each of several entries in and out in turn. The
 * running enumerator is kept in _ieShowCampaignInfo so OnDisable and OnEnable can stop and resume
 * it, and showCampaignInfo clears it when a pass ends so that Update can start the next pass.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CommonCampaignInfo : MonoBehaviour {
	/// <summary>
	/// _objTop carries the CanvasGroup whose alpha hides, shows and fades the banner.
	/// _objCampaignMain and _objLimitTime carry HorizontalLayoutGroups that setCampaignInfo
	/// adjusts.
	/// </summary>
	public GameObject _objTop;
	public GameObject _objCampaignMain;
	public GameObject _objLimitTime;

	// キャンペーンアイコン
	public Image _imgCampaignIcon;
	// キャンペーンテキスト
	public Text _txtCampaignText;
	// 制限時間テキスト
	public Text _txtLimitTime;

	// 各キャンペーンのデータ
	Ws.WorkData.Common.CampaignWork[] _targetCampaigns;
	// 各キャンペーンのデータ(ID指定)
	List<uint> _targetCampaignIds = new List<uint>();
	
	// キャンペーンの情報を表示するコルーチン
	IEnumerator _ieShowCampaignInfo;
	// キャンペーンの情報を表示中フラグ
	bool _bRunShowCampaign;

	// 共通ロジッククラス
	WSCCommon _wscCom;

	// Use this for initialization
	void Start () {
		if( _targetCampaignIds.Count < 0 ){
			if( _targetCampaigns == null ){
				gameObject.SetActive( false );
			} else if( _targetCampaigns.Length > 0 ) {
				gameObject.SetActive( true );
			} else {
				gameObject.SetActive( false );
			}
		} else {
			gameObject.SetActive( true );
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing starts while the object is inactive. A started enumerator is held in
		// _ieShowCampaignInfo, so the checks below start at most one coroutine at a time.
		if( gameObject.activeInHierarchy ){
			if( _targetCampaigns != null && _ieShowCampaignInfo == null ){
				// Several records get the fade cycle. A single record gets the countdown, but only
				// after the array overload of setCampaignInfo has created _wscCom for exactly one
				// record.
				if( _targetCampaigns.Length > 1 ){
					StartCoroutine( _ieShowCampaignInfo = showCampaignInfo() );
				} else if( _wscCom != null ){
					StartCoroutine( _ieShowCampaignInfo = _wscCom.showLimitTime( _txtLimitTime, _targetCampaigns[ 0 ].EndDt, Ws.TextResources.GetText( "TXT_MT__00010" ) ) );
				}
			}
			// The ID list cycles only when it holds two or more IDs. A single ID stays as
			// setCampaignInfo set it, with no time line.
			if( _targetCampaignIds.Count > 0 && _ieShowCampaignInfo == null && _targetCampaignIds.Count > 1 ){
				StartCoroutine( _ieShowCampaignInfo = showCampaignInfo() );
			}
		}
	}

	void OnEnable(){
		if( _ieShowCampaignInfo != null ){
			// Passing the same enumerator again continues it from where OnDisable stopped it,
			// instead of starting a new pass.
			StartCoroutine( _ieShowCampaignInfo );
		}
	}
	void OnDisable(){
		if( _ieShowCampaignInfo != null ){
			StopCoroutine( _ieShowCampaignInfo );
		}
	}

	// 表示するキャンペーン情報をセットカキャンペーンの情報を表示するコルーチンを呼び出す
	public void setCampaignInfo( Ws.WorkData.Common.CampaignWork[] targetCampaigns, TextAnchor targetAnchor = TextAnchor.MiddleCenter, bool bOverScreen = false ){
		// The banner starts hidden. Only the single-entry case below makes it visible right away;
		// otherwise the fade coroutine brings it in.
		_objTop.GetComponent<CanvasGroup>().alpha = 0f;
		if( targetCampaigns.Length > 0 ){
			gameObject.SetActive( true );
		}
		_targetCampaigns = targetCampaigns;
		if( _targetCampaigns.Length == 1 ){
			Ws.TextureLoader.CampaignIconAgent.ExecSprite( (Sprite tex) => { ExtImage.SetSpriteAndEnabled( _imgCampaignIcon, tex ); }, Ws.MasterData.Campaign[ _targetCampaigns[ 0 ].CampaignId ].CampaignIconId );
			_txtCampaignText.text = Ws.MasterData.Campaign[ _targetCampaigns[ 0 ].CampaignId ].CampaignName;
			// A non-null _wscCom is what tells Update to run the limit-time coroutine for this one
			// record.
			_wscCom = new WSCCommon();
			_objTop.GetComponent<CanvasGroup>().alpha = 1f;
		}
		_objCampaignMain.GetComponent<HorizontalLayoutGroup>().childAlignment = targetAnchor;
		// Extends the rect 20 units past each horizontal edge and pads the time row on the right.
		// The padding grows by another 20 on every call made with bOverScreen set.
		if( bOverScreen ){
			gameObject.GetComponent<RectTransform>().offsetMax = new Vector2( 20f, gameObject.GetComponent<RectTransform>().offsetMax.y );
			gameObject.GetComponent<RectTransform>().offsetMin = new Vector2( -20f, gameObject.GetComponent<RectTransform>().offsetMin.y );
			_objLimitTime.GetComponent<HorizontalLayoutGroup>().padding.right += 20;
		}
	}
	public void setCampaignInfo( List<uint> campaignIds, TextAnchor targetAnchor = TextAnchor.MiddleCenter, bool bOverScreen = false ){
		_objTop.GetComponent<CanvasGroup>().alpha = 0f;
		if( campaignIds.Count > 0 ){
			gameObject.SetActive( true );
		}
		// No WSCCommon is created here, so ID entries never get a limit-time countdown.
		_targetCampaignIds = campaignIds;
		if( _targetCampaignIds.Count == 1 ){
			Ws.TextureLoader.CampaignIconAgent.ExecSprite( (Sprite tex) => { ExtImage.SetSpriteAndEnabled( _imgCampaignIcon, tex ); }, Ws.MasterData.Campaign[ _targetCampaignIds[ 0 ] ].CampaignIconId );
			_txtCampaignText.text = Ws.MasterData.Campaign[ _targetCampaignIds[ 0 ] ].CampaignName;
			_objTop.GetComponent<CanvasGroup>().alpha = 1f;
		}
		_objCampaignMain.GetComponent<HorizontalLayoutGroup>().childAlignment = targetAnchor;
		if( bOverScreen ){
			gameObject.GetComponent<RectTransform>().offsetMax = new Vector2( 20f, gameObject.GetComponent<RectTransform>().offsetMax.y );
			gameObject.GetComponent<RectTransform>().offsetMin = new Vector2( -20f, gameObject.GetComponent<RectTransform>().offsetMin.y );
			_objLimitTime.GetComponent<HorizontalLayoutGroup>().padding.right += 20;
		}
	}

	// 表示サイズを変える
	public void changeSize( int height = 40, int fontSize = 24 ){
		gameObject.GetComponent<LayoutElement>().preferredHeight = height;
		_imgCampaignIcon.gameObject.GetComponent<LayoutElement>().preferredHeight = height;
		// Width follows height, which keeps the icon square; for example, the defaults give a
		// 40x40 icon and 24-point name text.
		_imgCampaignIcon.gameObject.GetComponent<LayoutElement>().preferredWidth = height;
		_txtCampaignText.fontSize = fontSize;
	}

	// キャンペーンの情報を表示するコルーチン
	IEnumerator showCampaignInfo(){
		// すでにコルーチンが稼働中だったら処理しない
		if( _bRunShowCampaign ){
			yield break;
		}
		_bRunShowCampaign = true;
		CanvasGroup objCanvasGroup = _objTop.GetComponent<CanvasGroup>();

		// 共通ロジッククラス
		WSCCommon wscCom = new WSCCommon();
		foreach( Ws.WorkData.Common.CampaignWork temp in _targetCampaigns ){
			Sprite loadTexture = null;
			bool isLoadEnd = false;
			// Waits for the asynchronous icon-load callback, so the icon, name and time text all
			// change together before the fade-in.
			Ws.TextureLoader.CampaignIconAgent.ExecSprite( (Sprite tex) => { loadTexture = tex; isLoadEnd = true; }, Ws.MasterData.Campaign[ temp.CampaignId ].CampaignIconId );
			yield return new WaitWhile( () => !isLoadEnd );
			ExtImage.SetSpriteAndEnabled( _imgCampaignIcon, loadTexture );

			_txtCampaignText.text = Ws.MasterData.Campaign[ temp.CampaignId ].CampaignName;
			// The limit text is formatted once per entry here, so it does not count down while the
			// entry is shown.
			_txtLimitTime.text = string.Format( Ws.TextResources.GetText( "TXT_MT__00010" ), wscCom.getLimitTimeString( temp.EndDt ) );
			// Alpha rises in steps of 0.2 every 0.1 s, so five steps from 0 reach full alpha in
			// about 0.5 s. The entry then holds for 1 s and fades out the same way, about 2 s per
			// entry.
			while( objCanvasGroup.alpha < 1f ){
				objCanvasGroup.alpha += 0.2f;
				yield return new WaitForSeconds( 0.1f );
			}
			yield return new WaitForSeconds( 1f );
			while( objCanvasGroup.alpha > 0f ){
				objCanvasGroup.alpha -= 0.2f;
				yield return new WaitForSeconds( 0.1f );
			}
		}
		// Runs after the record loop, so if both collections hold entries, each pass shows the
		// records first and then the IDs.
		foreach( uint id in _targetCampaignIds ){
			Sprite loadTexture = null;
			bool isLoadEnd = false;
			Ws.TextureLoader.CampaignIconAgent.ExecSprite( (Sprite tex) => { loadTexture = tex; isLoadEnd = true; }, Ws.MasterData.Campaign[ id ].CampaignIconId );
			yield return new WaitWhile( () => !isLoadEnd );
			ExtImage.SetSpriteAndEnabled( _imgCampaignIcon, loadTexture );

			_txtCampaignText.text = Ws.MasterData.Campaign[ id ].CampaignName;
			// IDs carry no end time, so the time line is blanked.
			_txtLimitTime.text = string.Empty;
			while( objCanvasGroup.alpha < 1f ){
				objCanvasGroup.alpha += 0.2f;
				yield return new WaitForSeconds( 0.1f );
			}
			yield return new WaitForSeconds( 1f );
			while( objCanvasGroup.alpha > 0f ){
				objCanvasGroup.alpha -= 0.2f;
				yield return new WaitForSeconds( 0.1f );
			}
		}
		_bRunShowCampaign = false;
		// Clearing the enumerator lets Update start a fresh pass on the next frame, so the entries
		// repeat for as long as the object stays active.
		_ieShowCampaignInfo = null;
		yield break;
	}
}
