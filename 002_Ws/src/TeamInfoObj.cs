/*
 * Fills one team's info panel from a DataTeam: the home/away image or title text, team name,
 * emblem, flag, state text and an LWF reception animation. UpdateObj reads dataTeam.state and
 * picks a brightness and alpha for that state. It starts one coroutine per element, waits until
 * they all finish, and then may start the ENTRY-to-PREPARE transition animation. Emblem and flag
 * sprites load asynchronously, and their coroutines poll flags set by the loader callbacks.
 * UpdateObj ends by copying state into stateBefore, so the transition animation runs only when the
 * previous UpdateObj call left ENTRY and the current state is PREPARE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <para>チーム情報（ホーム・アウェイ文字・エンブレム・チーム名・国旗）を扱うクラス</para>
/// </summary>
public class TeamInfoObj : MonoBehaviour
{
	/// <summary>
	/// Default size for every state text. It seeds stateTextFontSizeList and is also the default
	/// argument of SetStateTextList, which needs a constant.
	/// </summary>
	private const int STATE_TEXT_FONT_SIZE_DEFAULT = 34;

	public enum TEAM_INFO_STATE
	{
		NONE,	// 表示無し.
		ENTRY,		// エントリー中.
		PREPARE,		// 対戦準備中.
		READY,		// 準備完了.
	}

	public enum TITLE_TYPE
	{
		NONE,	// 非表示.
		IMAGE_HOME_AWAY,	// ホームアウェイ画像.
		TEXT,	// テキスト.
	}

	/// <summary>
	/// Plain data holder shared with the panel by reference through SetDataTeam. Each field is read
	/// fresh on every UpdateObj.
	/// </summary>
	public class DataTeam
	{
		public uint		emblemId;
		public uint		countryId;
		public string	teamName;
		public string	textBottom								= string.Empty;
		public string	textTitle								= string.Empty;
		/// <summary>
		/// Stays IMAGE_HOME_AWAY until SetTitleText switches it to TEXT. Nothing in this class sets
		/// NONE.
		/// </summary>
		public TITLE_TYPE typeTitle								= TITLE_TYPE.IMAGE_HOME_AWAY;
		public TEAM_INFO_STATE state;
		/// <summary>
		/// State seen by the previous UpdateObj call. Only UpdateObj writes it, at the end of its
		/// run.
		/// </summary>
		public TEAM_INFO_STATE stateBefore;
		/// <summary>
		/// All four keys are present from the start, so the indexer lookups in SetState find an
		/// entry for every enum value.
		/// </summary>
		public Dictionary<TEAM_INFO_STATE, string> stateTextList	= new Dictionary<TEAM_INFO_STATE, string>()
		{
			{ TEAM_INFO_STATE.NONE, string.Empty},
			{ TEAM_INFO_STATE.ENTRY, string.Empty},
			{ TEAM_INFO_STATE.PREPARE, string.Empty},
			{ TEAM_INFO_STATE.READY, string.Empty},
		};
		public Dictionary<TEAM_INFO_STATE, int> stateTextFontSizeList = new Dictionary<TEAM_INFO_STATE, int>()
		{
			{ TEAM_INFO_STATE.NONE, STATE_TEXT_FONT_SIZE_DEFAULT},
			{ TEAM_INFO_STATE.ENTRY, STATE_TEXT_FONT_SIZE_DEFAULT},
			{ TEAM_INFO_STATE.PREPARE, STATE_TEXT_FONT_SIZE_DEFAULT},
			{ TEAM_INFO_STATE.READY, STATE_TEXT_FONT_SIZE_DEFAULT},
		};
		
		public CSDEF.TEAM.SIDE	side;
		public bool		isAnim;

		/// <summary>
		/// Sets identity and display fields only; state, title and state texts keep their current
		/// values.
		/// </summary>
		public void Set( CSDEF.TEAM.SIDE side, string teamName, uint emblemId, uint countryId, string textBottom, bool isAnim = false )
		{
			this.side			= side;
			this.teamName		= teamName;
			this.emblemId		= emblemId;
			this.countryId		= countryId;
			this.textBottom		= textBottom;
			this.isAnim			= isAnim;
		}

		public void SetState( TEAM_INFO_STATE state )
		{
			this.state			= state;
		}

		/// <summary>
		/// Overwrites all four entries on every call. Any argument left out resets its state to an
		/// empty string and size 34, rather than keeping the earlier value.
		/// </summary>
		public void SetStateTextList( 
			string none = "", string entry = "", string prepare = "", string ready = "" ,
			int fontSizeNone = STATE_TEXT_FONT_SIZE_DEFAULT, 
			int fontSizeEntry = STATE_TEXT_FONT_SIZE_DEFAULT, 
			int fontSizePrepare = STATE_TEXT_FONT_SIZE_DEFAULT, 
			int fontSizeReady = STATE_TEXT_FONT_SIZE_DEFAULT 
			)
		{
			this.stateTextList[TEAM_INFO_STATE.NONE]					= none;
			this.stateTextList[TEAM_INFO_STATE.ENTRY]					= entry;
			this.stateTextList[TEAM_INFO_STATE.PREPARE]					= prepare;
			this.stateTextList[TEAM_INFO_STATE.READY]					= ready;
			this.stateTextFontSizeList[TEAM_INFO_STATE.NONE]			= fontSizeNone;
			this.stateTextFontSizeList[TEAM_INFO_STATE.ENTRY]			= fontSizeEntry;
			this.stateTextFontSizeList[TEAM_INFO_STATE.PREPARE]			= fontSizePrepare;
			this.stateTextFontSizeList[TEAM_INFO_STATE.READY]			= fontSizeReady;
		}

		/// <summary>
		/// Also switches typeTitle to TEXT, so SetTitle shows titleObjText and hides both home/away
		/// images.
		/// </summary>
		public void SetTitleText( string textTitle )
		{
			this.textTitle			= textTitle;
			this.typeTitle			= TITLE_TYPE.TEXT;
		}
	}

	public GameObject	titleObjHome						= null;	//!< ホーム文字のゲームオブジェクト.
	public GameObject	titleObjAway						= null;	//!< アウェイ文字のゲームオブジェクト.
	public GameObject	emblemObj							= null;	//!< エンブレムのゲームオブジェクト.
	public GameObject	teamNameObj							= null;	//!< チーム名のゲームオブジェクト.
	public GameObject	countryObj							= null; //!< 国旗のゲームオブジェクト.
	public GameObject	stateTextObj						= null; //!< ステート.
	public GameObject	stateObj							= null; //!< ステート親.
	public GameObject	titleObjText						= null;	//!< タイトルテキストのゲームオブジェクト.
	public GameObject	lwfReception						= null; //!< LWFの受付オブジェクト.


	LWFObject	_lwfReception								= null;	//!< LWFの受付オブジェクト.

	/// <summary>
	/// チームデータ
	/// </summary>
	public DataTeam	dataTeam								= new DataTeam();

	/// <summary>
	/// Stores the caller's object itself, so later edits by the caller show up on the next
	/// UpdateObj.
	/// </summary>
	public void SetDataTeam( DataTeam data )
	{
		this.dataTeam									= data;
	}

	public IEnumerator LoadObj()
	{
		yield return StartCoroutine( UpdateObj() );
	}

	/// <summary>
	/// Each Set* coroutine is started at once and runs concurrently with the others; this method
	/// only gathers their handles to wait on.
	/// </summary>
	public IEnumerator UpdateObj()
	{
		List<Coroutine> coroutineList					= new List<Coroutine>();

		// テキスト設定.
		switch( this.dataTeam.state )
		{
		// Brightness 1 and alpha 0 make the title, name, emblem and flag invisible, while the
		// reception animation is shown.
		case TEAM_INFO_STATE.ENTRY:	// エントリー中.
			coroutineList.Add( StartCoroutine( SetState() ) );
			coroutineList.Add( StartCoroutine( SetTitle( 1.0f, 0.0f ) ) );
			coroutineList.Add( StartCoroutine( SetTeamName( 1.0f, 0.0f ) ) );
			coroutineList.Add( StartCoroutine( SetEmblem( 1.0f, 0.0f ) ) );
			coroutineList.Add( StartCoroutine( SetNationalFlag( 1.0f, 0.0f ) ) );
			coroutineList.Add( StartCoroutine( SetLwfReception( true ) ) );
			break;
		// Elements are drawn at half brightness (0.5) with full alpha, which dims them to grey.
		case TEAM_INFO_STATE.PREPARE:	// 対戦準備中.
			// When animating out of ENTRY, the whole panel is hidden through its CanvasGroups
			// first. PlayAnimationStateChange makes it visible again afterwards.
			if( dataTeam.isAnim == true && dataTeam.stateBefore == TEAM_INFO_STATE.ENTRY )
			{
				titleObjHome.GetComponent<CanvasGroup>().alpha				= 0.0f;
				titleObjAway.GetComponent<CanvasGroup>().alpha				= 0.0f;
				emblemObj.GetComponent<CanvasGroup>().alpha					= 0.0f;
				teamNameObj.GetComponent<CanvasGroup>().alpha				= 0.0f;
				countryObj.GetComponent<CanvasGroup>().alpha				= 0.0f;
				stateObj.GetComponent<CanvasGroup>().alpha					= 0.0f;
				lwfReception.GetComponent<CanvasGroup>().alpha				= 0.0f;
			}

			coroutineList.Add( StartCoroutine( SetState() ) );
			coroutineList.Add( StartCoroutine( SetTitle( 0.5f, 1.0f ) ) );
			coroutineList.Add( StartCoroutine( SetTeamName( 0.5f, 1.0f ) ) );
			coroutineList.Add( StartCoroutine( SetEmblem( 0.5f, 1.0f ) ) );
			coroutineList.Add( StartCoroutine( SetNationalFlag( 0.5f, 1.0f ) ) );
			coroutineList.Add( StartCoroutine( SetLwfReception( false ) ) );
			break;
		// READY and the default case draw every element at full brightness and alpha, with the
		// reception animation hidden.
		case TEAM_INFO_STATE.READY:	// 準備完了.
			coroutineList.Add( StartCoroutine( SetState() ) );
			coroutineList.Add( StartCoroutine( SetTitle() ) );
			coroutineList.Add( StartCoroutine( SetTeamName() ) );
			coroutineList.Add( StartCoroutine( SetEmblem() ) );
			coroutineList.Add( StartCoroutine( SetNationalFlag() ) );
			coroutineList.Add( StartCoroutine( SetLwfReception( false ) ) );
			break;
		default:
			coroutineList.Add( StartCoroutine( SetState() ) );
			coroutineList.Add( StartCoroutine( SetTitle() ) );
			coroutineList.Add( StartCoroutine( SetTeamName() ) );
			coroutineList.Add( StartCoroutine( SetEmblem() ) );
			coroutineList.Add( StartCoroutine( SetNationalFlag() ) );
			coroutineList.Add( StartCoroutine( SetLwfReception( false ) ) );
			break;
		}

		// すべてのコルーチン終了まで待つ.
		if( coroutineList.Count > 0 )
		{
			// All the coroutines are already running, so yielding them one after another just
			// waits for the slowest of them.
			foreach( var coroutine in coroutineList )
			{
				yield return coroutine;
			}
		}

		// 状態遷移アニメーション呼び出し.
		if( dataTeam.isAnim == true && dataTeam.stateBefore == TEAM_INFO_STATE.ENTRY && dataTeam.state == TEAM_INFO_STATE.PREPARE )
		{
			// Not awaited, so UpdateObj returns while the emblem animation is still playing.
			StartCoroutine( PlayAnimationStateChange() );
		}

		// The next UpdateObj compares its state against this value to detect the ENTRY-to-PREPARE
		// change.
		this.dataTeam.stateBefore						= this.dataTeam.state;
	}
		
	// ステート(エントリー中, 対戦準備中, 準備完了).
	IEnumerator SetState( float alpha = 1.0f )
	{

		if ( stateTextObj != null )
		{
			// The text is white; every caller passes the default alpha of 1.
			stateTextObj.GetComponent<Text>().text			= dataTeam.stateTextList[dataTeam.state];
			stateTextObj.GetComponent<Text>().color			= new Color( 1.0f,1.0f,1.0f,alpha );
			stateTextObj.GetComponent<Text>().fontSize		= dataTeam.stateTextFontSizeList[dataTeam.state];
		}

		yield return 0;
	}

	// タイトル（ホーム文字・アウェイ文字・何も表示しない）.
	IEnumerator SetTitle( float brightness = 1.0f ,float alpha = 1.0f)
	{
		// brightness tints the RGB of the home/away image. The TEXT path applies neither
		// brightness nor alpha.
		switch( dataTeam.typeTitle){
		case TITLE_TYPE.IMAGE_HOME_AWAY:
			switch( dataTeam.side )
			{
			// Only one of the two images is active at a time; any other side value hides both.
			case CSDEF.TEAM.SIDE.HOME:
				titleObjHome.SetActive( true );
				titleObjAway.SetActive( false );
				titleObjHome.GetComponent<Image>().color	= new Color(brightness,brightness,brightness,alpha);
				break;
			case CSDEF.TEAM.SIDE.AWAY:
				titleObjHome.SetActive( false );
				titleObjAway.SetActive( true );
				titleObjAway.GetComponent<Image>().color	= new Color(brightness,brightness,brightness,alpha);
				break;
			default:
				titleObjHome.SetActive( false );
				titleObjAway.SetActive( false );
				break;
			}
			if ( titleObjText != null )
			{
				titleObjText.SetActive( false );
			}
			break;
			
		case TITLE_TYPE.TEXT:
			titleObjHome.SetActive( false );
			titleObjAway.SetActive( false );
			if ( titleObjText != null )
			{
				titleObjText.SetActive( true );
				titleObjText.GetComponent<Text>().text			= dataTeam.textTitle;
			}
			break;
		case TITLE_TYPE.NONE:
			titleObjHome.SetActive( false );
			titleObjAway.SetActive( false );
			if ( titleObjText != null )
			{
				titleObjText.SetActive( false );
			}
			break;
		}
		yield return 0;
	}

	// チーム名.
	IEnumerator SetTeamName( float brightness = 1.0f ,float alpha = 1.0f)
	{
		if ( teamNameObj != null )
		{
			teamNameObj.GetComponent<Text>().text			= dataTeam.teamName;
			teamNameObj.GetComponent<Text>().color			= new Color(brightness,brightness,brightness,alpha);
		}

		yield return 0;
	}

	// エンブレム.
	IEnumerator SetEmblem( float brightness = 1.0f ,float alpha = 1.0f)
	{
		// If emblemObj is null, nothing is loaded and the coroutine ends at once.
		if ( emblemObj != null )
		{
			Sprite loadTexture								= null;
			bool isLoadEnd									= false;
			
			// エンブレムテクスチャ取得.
			Ws.TextureLoader.EmblemAgent.ExecSprite( ( tex ) =>
			{
				loadTexture			= tex;
				isLoadEnd			= true;

			}, dataTeam.emblemId, true );

			//　エンブレムテクスチャ取得の終了待ち.
			yield return new WaitWhile(() => !isLoadEnd);
			
			// エンブレムの描画.
			emblemObj.GetComponent<Image>().sprite			= loadTexture;
			// Colour multiplies the sprite, so brightness 0.5 greys it and alpha 0 hides it.
			emblemObj.GetComponent<Image>().color			= new Color(brightness,brightness,brightness,alpha);
		}

		yield break;
	}

	// アニメーション用受付オブジェクト.
	IEnumerator SetLwfReception( bool isActive )
	{
		// The LWF is created once and cached in _lwfReception; later calls skip loading and only
		// set visibility below.
		if( this.dataTeam.isAnim == true )
		{
			//　受付オブジェクトがなかったらLWFを取得する.
			if ( _lwfReception == null && lwfReception != null )
			{
				// 受付オブジェクトの透明化.
				lwfReception.GetComponent<CanvasGroup>().alpha = 0;

				// LWFの読み込みコルーチン.
				LWFLoader.CreateLWF( 
						lwfReception.GetComponent<RectTransform>(),
						"ws/menu/match/common/menu_match_common",
						"Match_ani_friend_load_lwf",
						"Match_ani_friend_load_info",
						0, null,
						(int id, LWFObject obj) =>
						{
							// Runs when the loader finishes; the WaitWhile below polls for this
							// assignment.
							_lwfReception			= obj;
						}, 256u );

				// 取得待機.
				yield return new WaitWhile(() => _lwfReception == null );

				// 最初のフレームの表示.
				if( _lwfReception != null ) _lwfReception.GotoAndStopMovie("_root", 2);

				// Made visible once loading ends, but the isActive branch below decides the final
				// alpha.
				if( lwfReception != null ) lwfReception.GetComponent<CanvasGroup>().alpha = 1;
			}
		}

		// 表示.
		if( isActive == true )
		{
			// With isActive false, the holder ends at alpha 0 even when it was just loaded.
			if( lwfReception != null ) lwfReception.GetComponent<CanvasGroup>().alpha = 1;
		}
		// 非表示.
		else
		{
			if( lwfReception != null ) lwfReception.GetComponent<CanvasGroup>().alpha = 0;
		}
	}
		
	// 国旗.
	IEnumerator SetNationalFlag( float brightness = 1.0f ,float alpha = 1.0f)
	{
		// Same load-then-apply pattern as SetEmblem, requesting the square flag type for
		// countryId.
		if ( countryObj != null )
		{
			Sprite loadTexture								= null;
			bool isLoadEnd									= false;

			// 国旗テクスチャの取得.
			Ws.TextureLoader.FlagIconAgent.ExecSprite( ( tex ) => 
			{
				loadTexture			= tex;
				isLoadEnd			= true;

			}, dataTeam.countryId, CSDEF.OPTION.FLAGTYPE.SQUARE );

			//　国旗テクスチャの取得待ち.
			yield return new WaitWhile(() => !isLoadEnd);
			
			// 国旗の描画.
			countryObj.GetComponent<Image>().sprite			= loadTexture;
			// Only the sprite colour is changed here; the CanvasGroup alpha is left as set in
			// UpdateObj or PlayAnimationStateChange.
			countryObj.GetComponent<Image>().color			= new Color(brightness,brightness,brightness,alpha);
		}
	}

	/// <summary>
	/// 状態遷移アニメーション.
	/// </summary>
	IEnumerator PlayAnimationStateChange()
	{
		// エンブレムアニメーション.
		yield return( StartCoroutine( PlayAnimationEmblem() ) );

		// Restores the CanvasGroups that UpdateObj zeroed before the transition. The lwfReception
		// group is not restored here and stays at the alpha SetLwfReception gave it (0 for
		// PREPARE).
		titleObjHome.GetComponent<CanvasGroup>().alpha				= 1.0f;
		titleObjAway.GetComponent<CanvasGroup>().alpha				= 1.0f;
		emblemObj.GetComponent<CanvasGroup>().alpha					= 1.0f;
		teamNameObj.GetComponent<CanvasGroup>().alpha				= 1.0f;
		countryObj.GetComponent<CanvasGroup>().alpha				= 1.0f;

		stateObj.GetComponent<CanvasGroup>().alpha					= 1.0f;
	}

	/// <summary>
	/// 状態遷移アニメーション-エンブレム.
	/// </summary>
	IEnumerator PlayAnimationEmblem()
	{
		// The emblem starts at 1.5 times its current size with alpha 0, then shrinks linearly to
		// its original size while fading in over 0.5 seconds.
		float rateSizeStart											= 1.5f;

		float animTime												= 0.5f;
		float alphaStart											= 0.0f;
		float alphaEnd												= 1.0f;
		
		// Both sizes come from the emblem's sizeDelta as it is when this method starts. For
		// example, 100x100 gives a start size of 150x150 and an end size of 100x100.
		Vector2 sizeStart											= new Vector2( emblemObj.GetComponent<RectTransform>().sizeDelta.x * rateSizeStart, emblemObj.GetComponent<RectTransform>().sizeDelta.y * rateSizeStart );
		Vector2 sizeEnd												= new Vector2( emblemObj.GetComponent<RectTransform>().sizeDelta.x, emblemObj.GetComponent<RectTransform>().sizeDelta.y );

		bool isContinue												= true;
		float time													= 0.0f;

		// SE再生.
		USnd.AudioManager.Play("se_s_gacha_item_get_01");

		//　アニメーション.
		yield return new WaitWhile(() =>
		{
			// WaitWhile calls this predicate once per frame, so time grows by each frame's
			// deltaTime.
			time													+= Time.deltaTime;
			// Clamping time makes the final frame land exactly on sizeEnd and alpha 1; returning
			// false then ends the wait.
			if( time > animTime )
			{
				time												= animTime;
				isContinue											= false;
			}
			
			// Linear interpolation. At time 0.25 with 100x100: (100-150)/0.5*0.25+150 = 125, and
			// the alpha on the next line is 0.5.
			emblemObj.GetComponent<RectTransform>().sizeDelta		= (sizeEnd - sizeStart) / animTime * time + sizeStart;
			emblemObj.GetComponent<CanvasGroup>().alpha				= (alphaEnd - alphaStart) / animTime * time + alphaStart;

			return( isContinue );
		});
	}
}
