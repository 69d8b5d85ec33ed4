/*
 * A reusable modal message dialog. Open fills in the title, the message and as many buttons as
 * there are labels and wired buttons, attaches optional extra content objects and applies layout
 * options. It then opens the window and starts a coroutine that waits a few frames before deciding
 * whether the body needs to scroll. Each button reports its list index to the caller's callback at
 * most once per open, and the dialog closes itself when auto-close is on. The back key arrives
 * forwarded from the popup and is mapped to a chosen button index. Close animates out, and only
 * afterwards clears IsOpened so that Open can be called again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;

public class BasicMessageDialog : MonoBehaviour, IBackKeyMessage
{
	const int HEADER_MERGIN = 8;
	const int HEADER_HEIGHT = 72;
	const int FOOTER_HEIGHT = 100;
	const int MIN_HEIGHT = 350;
    const int MAX_HEIGHT = 1100;
    /// <summary>
    /// Works out to 500, which lies inside the MIN_HEIGHT..MAX_HEIGHT range that Open clamps to.
    /// </summary>
    const int DEFAULT_HEIGHT = (MIN_HEIGHT + 100) + 50;

	/// <summary>
	/// ウィンドウのサイズ調整や表示制御を行うコンポーネント
	/// </summary>
	[SerializeField] WindowAction _windowRoot;

	/// <summary>
	/// ポップアップベースコンポーネント
	/// </summary>
	[SerializeField] PopupBase _popup;

	/// <summary>
	/// コンテントコンポーネント
	/// </summary>
	[SerializeField] RectTransform _bodyContent;

	/// <summary>
	/// コンテントコンポーネント
	/// </summary>
	[SerializeField] GameObject _iconList;

    [SerializeField] GameObject _iconPrefab;
	/// <summary>
	/// コンテント中のテンプレート
	/// </summary>
	[SerializeField] GameObject _template;

	/// <summary>
	/// ボタンコンポーネントリスト
	/// </summary>
	[SerializeField] List<Button> _buttons = new List<Button>();

	/// <summary>
	/// タイトル文字コンポーネント
	/// </summary>
	[SerializeField] Text _title;

	/// <summary>
	/// メッセージ文字コンポーネント
	/// </summary>
	[SerializeField] Text _message;

	/// <summary>
	/// スクロール長制御コンポーネント
	/// </summary>
	[SerializeField] ScrollRect _scroll;





	/// <summary>
	/// ポップアップに変化を加えます
	/// </summary>
	[SerializeField] Image _frameImage;
	[SerializeField] List<Image> _buttonImages;

	[SerializeField] Sprite _frameDefault;
	[SerializeField] Sprite _frameTournament;
	[SerializeField] Sprite _buttonDefault;
	[SerializeField] Sprite _buttonTournament;


	/// <summary>
	/// 実行後コールバック
	/// </summary>
	Action<int> _action;

    /// <summary>
    /// アイコンリストに表示しているアイコンのゲームオブジェクト
    /// </summary>
    GameObject[] _iconObjList;

	/// <summary>
	/// バック要素リスト
	/// </summary>
	List<GameObject> _appendContentsList = new List<GameObject>();

	/// <summary>
	/// ダイアログのオプション
	/// </summary>
	MessageDialog.Option _option = new MessageDialog.Option();

	/// <summary>
	/// オープンしてるか
	/// </summary>
	public bool IsOpened { get; private set; }

	/// <summary>
	/// ロード中
	/// </summary>
	public bool IsLoading { get; private set; }

	/// <summary>
	/// 汎用ボタンのID
	/// </summary>
	int _backKeyId = -1;

	/// <summary>
	/// 非同期動作中かどうか
	/// </summary>
	bool _isBusy;

	/// <summary>
	/// ボタン押下時の自動クローズ
	/// </summary>
	bool _autoClose = true;

	void Awake()
	{
		IsOpened = false;

		_windowRoot.SetActive(false);

		for (var i = 0; i < _buttons.Count; i++)
		{
			var btn = _buttons[ i ];
			// Each lambda needs its own copy of the index. A for-loop variable is shared across
			// iterations, so capturing i directly would make every button report _buttons.Count.
			var id = i;
			btn.onClick.AddListener( () => onButtonClicked( id ) );
		}

		_template.SetActive( false );
	}

    /// <summary>
    /// 追加リストとして使っていたコンテンツを削除する
    /// </summary>
    public void ClearContents()
    {
        // Entries that were already destroyed elsewhere compare equal to null in Unity and are
        // skipped. The list is then emptied so the next Open starts with no leftover content.
        foreach (var content in this._appendContentsList)
        {
            if (content != null)
            {
                GameObject.Destroy(content);
            }
        }

        this._appendContentsList.Clear();
    }


	/// <summary>
	/// 追加リストとしてコンテンツを追加する
	/// </summary>
	/// <param name="addContents"></param>
	public void AddContents(GameObject[] addContents)
	{
		if( addContents != null )
			foreach(var content in addContents)
			{
				// Passing false keeps the prefab's own local layout under the body instead of
				// preserving its world position. The dialog takes ownership, and ClearContents
				// destroys these objects on the next Open.
				content.transform.SetParent( _bodyContent, false );
				this._appendContentsList.Add( content );
			}
	}


	public void Open( string message , string[] buttons, string title = "", Action<int> action = null,  int height = DEFAULT_HEIGHT, int backkey = -1, bool autoClose = true, MessageDialog.Option opiton = null, GameObject[] addContents = null )
	{
		// IsOpened is cleared only at the end of closeProc. Calling Open straight after Close,
		// before the close animation ends, therefore throws as well.
		if( IsOpened )
			throw new Exception( "既にオープン中です" );

		// Stays true until dialogOpenProc finishes. Until then button clicks skip the callback,
		// although they still close the dialog when auto-close is on.
		IsLoading = true;

        this.ClearContents();
        this.AddContents(addContents);

		IsOpened = true;

        // A requested height of 200 becomes 350, and 2000 becomes 1100.
        height = Mathf.Clamp(height, MIN_HEIGHT, MAX_HEIGHT);

        gameObject.SetActive( true );

        _action 			= action;
        _backKeyId 			= backkey;
		_autoClose			= autoClose;

		// Copies the values rather than keeping the reference. A null option resets everything to
		// Option.Empty: both alignments off, line spacing 1, default design.
		_option.Set(opiton);

		// Routes the popup's back-key event to this object, where OnBackKeyRecieved handles it.
		_popup.SetBackKeyMessageTransferObject( gameObject );

		var rt = GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2( rt.sizeDelta.x, height );

		ChangeDesign(opiton);

		_title.text = title;

		var buttonNum = buttons.Length;
		// Buttons beyond the number of labels are blanked and hidden. Labels beyond _buttons.Count
		// are ignored.
		for( var i = 0; i < _buttons.Count; i++ )
		{
			var btn = _buttons[ i ];
			var txt = btn.GetComponentInChildren<Text>();
			if( i < buttonNum )
			{
				txt.text = buttons[ i ];
				btn.gameObject.SetActive( true );
			}
			else
			{
				txt.text = string.Empty;
				btn.gameObject.SetActive( false );
			}
		}

		// A value of 1 anchors and pivots the body at the top. With valign the body is centred
		// vertically at 0.5 instead.
		var vAlign = 1f;
		if( _option.valign ) {
			vAlign = 0.5f;
		}

		if( _bodyContent != null ) {
			_bodyContent.anchorMin = new Vector2 (0, vAlign);
			_bodyContent.anchorMax = new Vector2 (1, vAlign);
			_bodyContent.pivot = new Vector2 (0, vAlign);
		}

		_message.text = message;
		_message.alignment = _option.leftalign ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;
		_message.lineSpacing = _option.lineSpacing;

		// A null or empty message hides the message text entirely, so only the appended content
		// shows.
		_message.gameObject.SetActive ( !string.IsNullOrEmpty (message) );

		_windowRoot.Open();

		StartCoroutine( dialogOpenProc() );
	}




	/// <summary>
	/// アイコンリストを生成
	/// </summary>
	/// <param name="spriteList">表示したいアイコンのリスト、nullの時はアイコンリストを非表示にする</param> 
	/// <param name="width">幅、表示したいアイコンが200x200であればwidth=200しておけば潰れずに表示可能</param>
	/// <param name="height">高さ</param>
	public void SetIconList( Sprite[] spriteList = null , int width = 100, int height = 100)
	{
		// The icons are shown only for a non-empty sprite array when an icon list object exists.
		// In every other case the list is hidden.
		if (spriteList != null && spriteList.Length > 0 && _iconList != null)
        {
			_iconList.SetActive (true);
            _iconList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(width, height);
			// A new array is allocated on every call, so an icon object is instantiated for each
			// sprite. ResetIconList can only destroy the icons held in the latest array.
			_iconObjList = new GameObject[spriteList.Length];

			for (int i = 0; i < spriteList.Length; i++)
            {
				if (_iconObjList [i] == null) 
				{
					_iconObjList [i] = GameObject.Instantiate(_iconPrefab, _iconList.transform, false);
				}
				// アイコン画像を設定する
				_iconObjList [i].GetComponent<Image> ().SetSpriteAndEnabled (spriteList [i]);
				_iconObjList [i].SetActive (true);
			}
        } 
		else 
		{
			_iconList.SetActive (false);
		}
	}

	public void ResetIconList()
	{
		// Destroys the icons created by SetIconList and drops the array. closeProc calls this once
		// the window has finished closing.
		if (_iconObjList != null) 
		{
			if (_iconObjList.Length > 0) 
			{
				for (int i = 0; i < _iconObjList.Length; i++) 
				{
					if (_iconObjList [i] != null) 
					{
						GameObject.Destroy (_iconObjList [i]);
						_iconObjList [i] = null;
					}
				}
				_iconObjList = null;
			}
		}
	}


	/// <summary>
	/// ポップアップの色合いを変えます
	/// </summary>
	/// <param name="opiton"></param>
	void ChangeDesign(MessageDialog.Option opiton = null)
	{
		var fontColor = Color.black;
		var frameSprite = _frameDefault;
		var btnSprite = _buttonDefault;
		// Only the title colour, the frame sprite and the button sprites change. The message text
		// colour is left as it is.
		if (opiton != null && opiton.isTournament) {
			// フォントの色変更
			fontColor = Color.white;
			frameSprite = _frameTournament;
			btnSprite = _buttonTournament;
		}

		_title.color = fontColor;
		_frameImage.sprite = frameSprite;
		foreach (var tmp in _buttonImages) {
			tmp.sprite = btnSprite;
		}
	}

	IEnumerator dialogOpenProc()
	{
		// オブジェクトを出現さた直後は、Viewportサイズが未知数なので
		// 少し時間を開けて値をとります
		yield return null;
		// After three frames the layout has settled. The scroll rect is enabled only if the
		// content is taller than the viewport: content 800 in a viewport of 600 scrolls, content
		// 400 does not.
		yield return null;
		yield return null;

		var viewH = _scroll.viewport.rect.height;
		var listH = _scroll.content.GetComponent<RectTransform>().rect.height;

		_scroll.enabled = ( listH > viewH );

		IsLoading = false;
	}

	public void Close()
	{
		// _isBusy stops a second close coroutine from starting while one is already running.
		// Closing a dialog that is not open does nothing.
		if( !_isBusy && IsOpened )
		{
			_isBusy = true;
			StartCoroutine( closeProc() );
		}
	}

	IEnumerator closeProc()
	{
		// A short pause before the window starts closing. The coroutine then waits for the
		// window's own close animation to finish.
		yield return new WaitForSeconds( 0.2f );

		_windowRoot.Close();
		yield return new WaitWhile( () => _windowRoot.IsBusy );
        
        this.ResetIconList();

		IsOpened = false;
		_isBusy = false;
	}
	
	void onButtonClicked( int btnId )
	{
		if( _action != null && !IsLoading )
		{
			_action.Invoke( btnId );
			// Clearing the callback means later clicks, or a back key pressed during the close,
			// cannot invoke it a second time.
			_action = null;
		}


		if( _autoClose ) {
			Close();
		}
	}

	void IBackKeyMessage.OnBackKeyRecieved()
	{
		// A non-negative back-key id behaves exactly like a click on the button with that index,
		// including the auto-close.
		if ( _backKeyId >= 0)
		{
			onButtonClicked( _backKeyId );
		}
		else
		{
			// 適当なSE鳴らして誤操作を示唆
			USnd.AudioManager.Play(SoundManager.SE_NG, -1);
		}
	}
}
