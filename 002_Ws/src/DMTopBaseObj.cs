/*
 * Drives the data-linkage top screen. setupProc fetches migration info from the server and
 * compares the linked ID with the ID signed in through GooglePlayGamesManager to pick an
 * AccountState, and that state decides the buttons, sprites and labels. Each button handler starts
 * one coroutine guarded by _isBusy. The coroutine shows dialogs, waits on DialogManager, sends
 * WebApi requests and reads their results back from Ws.WorkData. It then clears _isBusy and calls
 * rebuildScreen, so the screen is rebuilt from fresh server data. Update, which runs only after
 * Setup, polls for an incoming scheme URL and rebuilds whenever the signed-in ID changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// データ連携　TOP画面
public class DMTopBaseObj : MonoBehaviour, Ws.IBackKeyMessage
{
	//################################################################
	// Constant

	private enum AccountState : int
	{
		/// <summary>
		/// None is only the reset value at the start of setupProc, which always replaces it with
		/// one of the other three states before updating the buttons.
		/// </summary>
		None = 0,
		/// <summary>
		/// No signed-in ID, whatever the server holds.
		/// </summary>
		NoLogin,		// ログイン無し
		/// <summary>
		/// Signed in, but the server has no linked ID.
		/// </summary>
		EmptyId,		// データが無い
		/// <summary>
		/// Signed in and the server has a linked ID; whether the two IDs are equal is kept
		/// separately in _accountMatch.
		/// </summary>
		ValidId,		// データがある
	}

	//################################################################
	// SerializeField

	[SerializeField]
	private CanvasGroup _rootGroup		= null;
	/// <summary>
	/// Value is 1 when the ID state is AUTHED and 0 otherwise.
	/// </summary>
	[SerializeField, Header("Garvetra ID")]
	private ImageSelecter _mailLink		= null;
	/// <summary>
	/// Shown only while the ID state is MAINTENANCE.
	/// </summary>
	[SerializeField]
	private GameObject _mailMenteMask	= null;

	/// <summary>
	/// Value is 1 when the server has a linked Google ID (_accountSetting), otherwise 0.
	/// </summary>
	[SerializeField, Header("Account")]
	private ImageSelecter _accountLink	= null;
	[SerializeField]
	private Text _accountText			= null;
	/// <summary>
	/// Set-up or release button; it is interactable only for EmptyId or for a ValidId that matches.
	/// </summary>
	[SerializeField]
	private Button _accountButton		= null;
	[SerializeField]
	private Text _accountButtonText		= null;
	/// <summary>
	/// The release sprite is used when _accountSetting is true and the setup sprite otherwise.
	/// </summary>
	[SerializeField]
	private Sprite _accountSetupButtonSprite	= null;
	[SerializeField]
	private Sprite _accountReleaseButtonSprite	= null;

	/// <summary>
	/// Activated on every rebuild by updateSignInOutButton.
	/// </summary>
	[SerializeField]
	private GameObject _googleUserRoot			= null;
	[SerializeField]
	private Text _googleUserName				= null;
	/// <summary>
	/// Its sprite is the sign-in one for NoLogin and the sign-out one for EmptyId or ValidId.
	/// </summary>
	[SerializeField]
	private Button _signInOutButton				= null;
	[SerializeField]
	private Text _signInOutText					= null;
	[SerializeField]
	private Sprite _signInButtonSprite			= null;
	[SerializeField]
	private Sprite _signOutButtonSprite			= null;
	/// <summary>
	/// Shown only for ValidId when the signed-in ID differs from the linked one.
	/// </summary>
	[SerializeField]
	private GameObject _mismatchObj				= null;

	//################################################################
	// Property

	private bool	_isBusy			= false;
	/// <summary>
	/// _isBusy blocks every button handler, rebuildScreen and scheme polling while a coroutine
	/// runs; _isSetup keeps Update idle until Setup is called.
	/// </summary>
	private bool	_isSetup		= false;

	// スキームチェック用
	private bool	_isSchemeCheck	= false;
	/// <summary>
	/// Counts seconds of polling. It is reset every frame while a web view is open, so the
	/// SCHEME_CHECK_SEC window starts only after the view closes.
	/// </summary>
	private float	_schemeTimer	= 0.0f;
	private const float SCHEME_CHECK_SEC = 1.0f;

	//メール連携設定状態
	private CSDEF.MIGRATION.GARVETRA_ID_STATE	_garvetraIdState;

	// Googleアカウント連携状態
	private bool			_accountSetting = false;
	/// <summary>
	/// These three are recomputed from scratch on each setupProc.
	/// </summary>
	private AccountState	_accountState	= AccountState.None;
	/// <summary>
	/// True only for ValidId when the signed-in ID equals the linked one.
	/// </summary>
	private bool			_accountMatch	= false;

	//アカウント確認用
	private string _LoginId		= string.Empty;
	/// <summary>
	/// _LoginId is the signed-in ID captured by the last setupProc, and Update compares the live ID
	/// against it. _googleId is the ID linked on the server.
	/// </summary>
	private string _googleId	= string.Empty;

	//################################################################
	// MonoBehaviour

	private void Awake ()
	{
		// Hidden until setupProc finishes for the first time.
		_rootGroup.gameObject.SetActive(false);
	}

	private void Update()
	{
		if(!_isSetup) { return; }

		// スキームチェック
		if(!_isBusy && _isSchemeCheck)
		{
			// Keeps the poll alive for as long as a web view stays open.
			if(WebViewManager.IsWebViewOpen()) { _schemeTimer = 0.0f; }
			_schemeTimer += Time.deltaTime;
			// Reads the launch URL from IntentPlugin on every polled frame.
			string scheme = IntentPlugin.Instance.GetInitializeUrl();
			if(!string.IsNullOrEmpty(scheme))
			{
				// Only URLs with this prefix start the ID flow. Any other non-empty URL is still
				// cleared and still ends the poll.
				if(scheme.Contains("jp.garvetra.wecc://konamiid?code="))
				{
					// ここでは加工せずに受け取るだけ
					string[] d = scheme.Split('=');
					// The split must give exactly two parts, the prefix and the code. A URL with a
					// second '=' gives three parts and is ignored.
					if(d.Length == 2)
					{
						// Setting _isBusy stops further polling and input until
						// garvetraIdSettingProc finishes.
						_isBusy = true;
						StartCoroutine(garvetraIdSettingProc(d[1]));
					}
				}

				// 処理中に次が入ってくる可能性がある為クリアだけしておく
				IntentPlugin.Instance.ClearInitializeUrl();
				// Polling ends after the first URL, whether it matched or not.
				schemeCheckEnd();
			}
			else if(_schemeTimer >= SCHEME_CHECK_SEC)
			{
				// With no URL after SCHEME_CHECK_SEC, the poll ends and the screen becomes
				// interactable again.
				schemeCheckEnd();
			}
		}

		// ログイン情報の更新チェック
		string loginId = Ws.GooglePlayGamesManager.Instance.GetId() ?? string.Empty;
		// This check runs even while busy. rebuildScreen ignores the call then, and _LoginId
		// changes only in setupProc, so the mismatch is seen again each frame until a rebuild can
		// run.
		if(string.Compare(_LoginId, loginId) != 0)
		{
			Debug.Log("DMTopBase.Update()");
			Debug.LogFormat("OldId=[{0}] Leng={1}", _LoginId, _LoginId.Length);
			Debug.LogFormat("NewId=[{0}] Leng={1}", loginId, loginId.Length);
			rebuildScreen();
		}
	}

	private void schemeCheckStart()
	{
		// A second start is ignored, so an active poll keeps its timer.
		if(_isSchemeCheck == false)
		{
			// The whole screen takes no input while the poll runs.
			_rootGroup.interactable = false;
			_isSchemeCheck = true;
			_schemeTimer = 0.0f;
		}
	}

	private void schemeCheckEnd()
	{
		if(_isSchemeCheck)
		{
			// This is the point where the screen unlocks after setupProc, which leaves
			// interactable false.
			_rootGroup.interactable = true;
			_isSchemeCheck = false;
		}
	}

	//================================================================
	// public

	public void Setup()
	{
		// Setup may be called more than once; the root stays hidden until setupProc shows it
		// again.
		_isSetup = true;
		_rootGroup.gameObject.SetActive(false);
		rebuildScreen();
	}

	/// <summary>
	/// The call is dropped while busy. Coroutines clear _isBusy right before calling this so that
	/// their own rebuild runs.
	/// </summary>
	private void rebuildScreen()
	{
		if(!_isBusy)
		{
			_isBusy = true;
			_rootGroup.interactable = false;
			StartCoroutine(setupProc());
		}
	}
	/// <summary>
	/// Fetches migration info and rebuilds all state and widgets from it. Afterwards it opens a
	/// scheme poll, which is what makes the screen interactable again.
	/// </summary>
	private IEnumerator setupProc()
	{
		Debug.Log("setupProc() start");

		// MW.GetMigrationInfo
		yield return Ws.Net.WebApiManager.Request<Ws.Net.User.GetMigrationInfo>(new Ws.Net.User.GetMigrationInfo());

		// Saveデータ
		var wkMigInfo = Ws.WorkData.Work.Result.User.GetMigrationInfo;
		// The request result is read from the shared WorkData store, not from the request object.
		_garvetraIdState	= wkMigInfo.GarvetraIdState;
		_googleId		= wkMigInfo.GoogleId;

		// Only AUTHED shows the linked image; every other state shows the unlinked one.
		_mailLink.Value = (_garvetraIdState == CSDEF.MIGRATION.GARVETRA_ID_STATE.AUTHED) ? 1 : 0;
		_mailMenteMask.SetActive(_garvetraIdState == CSDEF.MIGRATION.GARVETRA_ID_STATE.MAINTENANCE);

		// GoogleIDの連携状態
		string accountText = string.Empty;
		accountText = Ws.TextResources.GetText("TXT_DM__00004");
		_accountText.text = accountText;

		Debug.LogFormat("Social.localUser.authenticated: [{0}]",	Social.localUser.authenticated);
		Debug.LogFormat("Social.localUser.id: [{0}]",				Social.localUser.id);
		Debug.LogFormat("Social.localUser.state: [{0}]",			Social.localUser.state);
		Debug.LogFormat("Social.localUser.userName: [{0}]",			Social.localUser.userName);

		// A null ID becomes empty, so null and empty compare the same here and in Update.
		string loginedId = Ws.GooglePlayGamesManager.Instance.GetId() ?? string.Empty;
		string loginedName = string.Empty;
		string migrateId = string.Empty;

		// Storing the ID here is what stops Update from starting another rebuild on the next
		// frame.
		_LoginId	= loginedId;
		migrateId	= _googleId;

		_accountState	= AccountState.None;
		_accountSetting	= false;
		_accountMatch	= false;

		// ログイン状態をチェック
		if(!string.IsNullOrEmpty(loginedId))
		{
			loginedName = Ws.GooglePlayGamesManager.Instance.GetName();

			if(!string.IsNullOrEmpty(migrateId))
			{
				_accountState	= AccountState.ValidId;
				_accountSetting	= true;
				// Example: a signed-in ID equal to the linked one gives ValidId with a match; any
				// other non-empty linked ID gives ValidId without a match.
				_accountMatch	= (loginedId.CompareTo(migrateId) == 0);
			}
			else
			{
				_accountState = AccountState.EmptyId;
			}
		}
		else
		{
			_accountState = AccountState.NoLogin;
		}

		Debug.LogFormat(" ==> GetMigrationInfo() State={0} Setting={1} Match={2}", _accountState, _accountSetting, _accountMatch);

		updateAccountSetupReleaseButton();
		updateSignInOutButton();

		// _isBusy is cleared but interactable stays false; schemeCheckStart and then
		// schemeCheckEnd in Update restore it.
		_isBusy = false;
		_rootGroup.gameObject.SetActive(true);
		schemeCheckStart();
	}

	/// <summary>
	/// Sets sprite, text, link image, interactability and the mismatch marker from _accountSetting,
	/// _accountState and _accountMatch.
	/// </summary>
	private void updateAccountSetupReleaseButton()
	{
		// Google ID　設定/解除ボタン
		Sprite sprite = null;
		string buttonTxt = string.Empty;

		if(_accountSetting)
		{
			sprite
				= _accountReleaseButtonSprite;
			buttonTxt
				= Ws.TextResources.GetText("TXT_DM__00011");
		}
		else
		{
			sprite
				= _accountSetupButtonSprite;
			buttonTxt
				= Ws.TextResources.GetText("TXT_DM__00003");
		}
		// With an unassigned sprite field, the button image keeps its current sprite.
		if(sprite != null)
		{
			Image image = _accountButton.targetGraphic.GetComponent<Image>();
			ExtImage.SetSpriteAndEnabled(image, sprite);
		}
		_accountButtonText.text = buttonTxt;

		// ボタンの状態
		bool interactable = true;

		// Worked cases: a matching ValidId gives true (release), a ValidId without a match gives
		// false, EmptyId gives true (set up) and NoLogin gives false.
		interactable
			= ((_accountState == AccountState.ValidId)
				&& _accountMatch)
			|| (_accountState == AccountState.EmptyId);

		_accountLink.Value
			= _accountSetting ? 1 : 0;

		_accountButton.interactable
			= interactable;

		_mismatchObj.SetActive(
			(_accountState == AccountState.ValidId) && !_accountMatch);
	}

	/// <summary>
	/// Switches the one sign-in/out button by state and shows the signed-in user name when there is
	/// one.
	/// </summary>
	private void updateSignInOutButton()
	{
		// SignIn/SignOut
		_googleUserRoot.SetActive(true);

		Image buttonImage = _signInOutButton.targetGraphic.GetComponent<Image>();

		// None has no case, so the button would keep its previous sprite and text.
		switch(_accountState)
		{
		// ログインしていない
		case AccountState.NoLogin:
			// サインインボタンに変更
			ExtImage.SetSpriteAndEnabled(buttonImage, _signInButtonSprite);
			_signInOutText.text		= Ws.TextResources.GetText("TXT_DM__00010");
			_googleUserName.text	= string.Empty;
			break;

		// ログインしているが ID はない
		case AccountState.EmptyId:
		// ログインしていてかつ ID もある
		case AccountState.ValidId:
			// サインアウトボタンに変更
			ExtImage.SetSpriteAndEnabled(buttonImage, _signOutButtonSprite);
			_signInOutText.text		= Ws.TextResources.GetText("TXT_DM__00012");
			// The name is read live from the manager, not stored in a field.
			_googleUserName.text	= Ws.GooglePlayGamesManager.Instance.GetName();
			break;
		}
	}

	//================================================================
	// Button

	public void OnCloseButtonClicked()
	{
		// _isBusy stays true after the scene request, so this screen takes no more input.
		if(!_isBusy)
		{
			_isBusy = true;
			MainHomeBaseObj.IsShowMenuDefault = true;
			Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Back, null);
		}
	}

	public void OnMailButtonClicked()
	{
		if(!_isBusy)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			_isBusy = true;
			// _isBusy is set before the coroutine starts, so a double tap cannot start two
			// dialogs.
			StartCoroutine(garvetraIdPreSettingProc());
		}
	}

	/// <summary>
	/// Asks for confirmation, checks the network, opens the registration URL and then starts the
	/// scheme poll, through which Update picks up the return URL.
	/// </summary>
	private IEnumerator garvetraIdPreSettingProc()
	{
		string msg		= Ws.TextResources.GetText("TXT_DM__00032");
		string title	= Ws.TextResources.GetText("TXT_DM__00013");
		string[] labels =
		{
			Ws.TextResources.GetText("TXT_DM__00016"),
			Ws.TextResources.GetText("TXT_DM__00003")
		};

		string[] seLabels =
		{
			Ws.SoundManager.SE_CANCEL,
			Ws.SoundManager.SE_OK
		};

		// The value stays -1 unless the callback fires; only id 1, the second label paired with
		// SE_OK, goes on.
		int btnId = -1;
		Ws.DialogManager.Instance.ShowDialog(msg,
													 labels,
													 title,
													 (int id) => { btnId = id; },
													 0,
													 0,
													 Ws.DialogManager.SizeType.Default,
													 seLabels);

		// Continues only after the dialog closes, once the callback has set btnId.
		yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

		// OKボタン以外は何もしない
		if(btnId != 1)
		{
			_isBusy = false;
			yield break;
		}

		// ネットに繋がっていない場合の処理
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			string errMsg = Ws.TextResources.GetText("WEBPAGE_ERROR__CLI_POPUP");
			Ws.DialogManager.Instance.ShowDialog(errMsg,
														 Ws.DialogManager.TemplateType.OkOnly,
														 string.Empty,
														 null,
														 999);
			yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

			_isBusy = false;
			yield break;
		}

		// 登録用URL開く
		string url = Constants.GarvetraId.GetGarvetraIdURL(Constants.GarvetraId.EntryState.Entry);
		Debug.Log("GARVETRA_ID URL: " + url);

		// Polling starts right after the URL is opened, and Update reads the returned scheme from
		// IntentPlugin.
		Application.OpenURL(url);
		schemeCheckStart();

		// Clearing _isBusy here is needed because Update polls only when not busy.
		_isBusy = false;
	}

	/// <summary>
	/// Sends the code from the scheme URL without overwrite. On CONFIRM_OVERWRITE it asks the user,
	/// and if confirmed it sends again with AllowOverwrite true. It then shows a result dialog and
	/// rebuilds.
	/// </summary>
	private IEnumerator garvetraIdSettingProc(string garvetraId)
	{
		var reqA = new Ws.Net.User.AuthGarvetraId();
		reqA.Code			   = garvetraId;
		reqA.AllowOverwrite = false;
		// The result category is read from WorkData after the request finishes.
		yield return Ws.Net.WebApiManager.Request<Ws.Net.User.AuthGarvetraId>(reqA);

		var result = Ws.WorkData.Work.Result.User.AuthGarvetraId.MigrationSettingResultCat;
		string msg;
		string title;

		// 上書き確認ダイアログ
		if(result == CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT.CONFIRM_OVERWRITE)
		{
			msg = Ws.TextResources.GetText("TXT_DM__00033");
			title = Ws.TextResources.GetText("TXT_DM__00013");

			int btnId = -1;
			Ws.DialogManager.Instance.ShowDialog(msg,
														 Ws.DialogManager.TemplateType.CancelOk,
														 title,
														 (int id) => { btnId = id; },
														 999);

			yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

			// On cancel the screen is rebuilt, so the state shown comes from the server.
			if(btnId != 1)
			{
				_isBusy = false;
				rebuildScreen();
				yield break;
			}

			// 上書きする場合は再度リクエストを投げる
			reqA = new Ws.Net.User.AuthGarvetraId();
			reqA.Code			   = garvetraId;
			reqA.AllowOverwrite	= true;
			yield return Ws.Net.WebApiManager.Request<Ws.Net.User.AuthGarvetraId>(reqA);

			result = Ws.WorkData.Work.Result.User.AuthGarvetraId.MigrationSettingResultCat;
		}

		// 戻り値のエラーコードに応じたテキストを表示
		switch(result)
		{
		// 正常完了
		case CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT.SUCCEEDED:
		{
			// Any result other than SUCCEEDED falls to an error dialog, including a second
			// CONFIRM_OVERWRITE.
			msg		= Ws.TextResources.GetText("TXT_DM__00019");
			title	= Ws.TextResources.GetText("TXT_DM__00018");
			break;
		}
		
		// Konamiメンテ中
		case CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT.GARVETRA_ID_MAINTENANCE:
		{
			msg		= Ws.TextResources.GetText("TXT_DM__00029");
			title	= Ws.TextResources.GetText("TXT_DM__00031");
			break;
		}

		// その他エラー
		default:
		{
			msg		= Ws.TextResources.GetText("TXT_DM__00029");
			title	= Ws.TextResources.GetText("TXT_DM__00031");
			break;
		}
		}
		Ws.DialogManager.Instance.ShowDialog(msg,
													 Ws.DialogManager.TemplateType.OkOnly,
													 title,
													 null,
													 999);

		yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

		// Runs after every path except cancel, which rebuilds on its own.
		_isBusy = false;
		rebuildScreen();
	}

	/// <summary>
	/// Dispatches on the state from the last setupProc. None matches no case, so the click only
	/// plays the sound and does not set _isBusy.
	/// </summary>
	public void OnAccountButtonClicked()
	{
		if(!_isBusy)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			switch(_accountState)
			{
			// アカウントが無い場合はエラー
			// そもそもログインしているか確認をウィンドウ内で行っているので、
			// 必ず時間差が発生するので、そうした場合ここに入る
			case AccountState.NoLogin:
			{
				// The state said no sign-in, so an error dialog is shown and the screen is
				// rebuilt.
				_isBusy = true;
				StartCoroutine(accountEntryErrorProc());
				break;
			}

			case AccountState.EmptyId:
			{
				_isBusy = true;
				StartCoroutine(setupAccountProc());
				break;
			}
		
			// あるけど別のIDだった場合の解除処理
			case AccountState.ValidId:
			{
				_isBusy = true;
				StartCoroutine(cancelAccountProc());
				break;
			}
			}
		}
	}

	private IEnumerator accountEntryErrorProc()
	{
		string msg		= Ws.TextResources.GetText("TXT_DM__00037");
		string title	= Ws.TextResources.GetText("TXT_DM__00031");

		Ws.DialogManager.Instance.ShowDialog(msg,
													 Ws.DialogManager.TemplateType.OkOnly,
													 title,
													 null,
													 999);

		yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

		_isBusy = false;
		rebuildScreen();
	}
	
	/// <summary>
	/// Links the signed-in ID on the server. It confirms, reads the ID again, sends SetGoogleId
	/// without overwrite, and on CONFIRM_OVERWRITE confirms again and sends with overwrite. Any
	/// final result other than SUCCEEDED shows errorMsg.
	/// </summary>
	private IEnumerator setupAccountProc()
	{
		string errorMsg = string.Empty;
		errorMsg = Ws.TextResources.GetText("TXT_DM__00034");

		string title = Ws.TextResources.GetText("TXT_DM__00013");
		string msg = Ws.TextResources.GetText("TXT_DM__00014");

		//（共通）ダイアログを表示

		int btnId = -1;
		Debug.LogError("@CHECK " + title + " : " + msg);
		Ws.DialogManager.Instance.ShowDialog(msg,
													 Ws.DialogManager.TemplateType.CancelOk,
													 title,
													 (int id) => { btnId = id; },
													 999);

		yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

		if(btnId != 1)
		{
			_isBusy = false;
			rebuildScreen();
			yield break;
		}

		// The ID is read live instead of from _LoginId, because sign-in can change while the
		// dialog is open.
		string loginedId = Ws.GooglePlayGamesManager.Instance.GetId();

		if(string.IsNullOrEmpty(loginedId))
		{
			msg = errorMsg;
			title = Ws.TextResources.GetText("TXT_DM__00013");
			Ws.DialogManager.Instance.ShowDialog(msg,
														 Ws.DialogManager.TemplateType.OkOnly,
														 title,
														 null,
														 999);

			yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

			_isBusy = false;
			rebuildScreen();
			yield break;
		}

		// 設定リクエスト（上書き無し
		Debug.LogFormat("SetGoogleId ID={0} Oberwrite=[OFF]", loginedId);
		var reqS = new Ws.Net.User.SetGoogleId();
		reqS.GoogleId = loginedId;
		reqS.AllowOverwrite = false;
		yield return Ws.Net.WebApiManager.Request<Ws.Net.User.SetGoogleId>(reqS);

		// 上書き確認ダイアシログ
		var result = Ws.WorkData.Work.Result.User.SetGoogleId.MigrationSettingResultCat;
		// The server asks before replacing an existing link; the user sees both texts joined by a
		// blank line.
		if(result == CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT.CONFIRM_OVERWRITE)
		{
			msg
				= Ws.TextResources.GetText("TXT_DM__00020") + "\n\n"
				+ Ws.TextResources.GetText("TXT_DM__00021");
			title = Ws.TextResources.GetText("TXT_DM__00013");

			btnId = -1;
			Ws.DialogManager.Instance.ShowDialog(msg,
														 Ws.DialogManager.TemplateType.CancelOk,
														 title,
														 (int id) => { btnId = id; },
														 999);

			yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

			if(btnId != 1)
			{
				_isBusy = false;
				rebuildScreen();
				yield break;
			}

			// The ID is checked again after the second dialog for the same reason as above, and
			// the resend uses this fresh value.
			loginedId = Ws.GooglePlayGamesManager.Instance.GetId();
			if(string.IsNullOrEmpty(loginedId))
			{
				msg = errorMsg;
				title = Ws.TextResources.GetText("TXT_DM__00013");
				Ws.DialogManager.Instance.ShowDialog(msg,
															 Ws.DialogManager.TemplateType.OkOnly,
															 title,
															 null,
															 999);

				yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

				_isBusy = false;
				rebuildScreen();
				yield break;
			}

			// 上書き有りで再リクエスト
			Debug.LogFormat("SetGoogleId ID={0} Oberwrite=[ON]", loginedId);
			reqS = new Ws.Net.User.SetGoogleId();
			reqS.GoogleId = loginedId;
			reqS.AllowOverwrite = true;
			yield return Ws.Net.WebApiManager.Request<Ws.Net.User.SetGoogleId>(reqS);

			// 結果
			result = Ws.WorkData.Work.Result.User.SetGoogleId.MigrationSettingResultCat;
		}

		//  戻り値のエラーコードに応じた表示
		if(result == CSDEF.MIGRATION.MIGRATION_SETTING_RESULT_CAT.SUCCEEDED)
		{
			// Every non-success result, including an unconfirmed overwrite, uses the same error
			// text.
			msg		= Ws.TextResources.GetText("TXT_DM__00019");
			title	= Ws.TextResources.GetText("TXT_DM__00018");
		}
		else
		{
			msg		= errorMsg;
			title	= Ws.TextResources.GetText("TXT_DM__00013");
		}
		Ws.DialogManager.Instance.ShowDialog(msg,
													 Ws.DialogManager.TemplateType.OkOnly,
													 title,
													 null,
													 999);

		yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

		_isBusy = false;
		rebuildScreen();
	}

	/// <summary>
	/// Clears the server-side link after confirmation. The completion dialog follows the
	/// ClearGoogleId request without reading a result category.
	/// </summary>
	private IEnumerator cancelAccountProc()
	{
		string errorMsg = string.Empty;
		errorMsg = Ws.TextResources.GetText("TXT_DM__00034");

		// 解除処理
		string title	= Ws.TextResources.GetText("TXT_DM__00024");
		string msg		= Ws.TextResources.GetText("TXT_DM__00025");
		int btnId = -1;
		Ws.DialogManager.Instance.ShowDialog(msg,
													 Ws.DialogManager.TemplateType.CancelOk,
													 title,
													 (int id) => { btnId = id; },
													 999);

		yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

		if(btnId != 1)
		{
			_isBusy = false;
			rebuildScreen();
			yield break;
		}

		// The request object carries no fields; it is sent as constructed.
		yield return Ws.Net.WebApiManager.Request<Ws.Net.User.ClearGoogleId>(new Ws.Net.User.ClearGoogleId());

		msg		= Ws.TextResources.GetText("TXT_DM__00028");
		title	= Ws.TextResources.GetText("TXT_DM__00027");
		Ws.DialogManager.Instance.ShowDialog(msg,
													 Ws.DialogManager.TemplateType.OkOnly,
													 title,
													 null,
													 999);

		yield return new WaitWhile(() => Ws.DialogManager.Instance.IsActive());

		_isBusy = false;
		rebuildScreen();
	}

	// サインイン・アウトボタン
	public void OnSignInOutButtonClicked()
	{
		if(!_isBusy)
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
			_isBusy = true;
			StartCoroutine(accountSignInOutProc());
		}
	}

	/// <summary>
	/// Signs out when a sign-in exists (EmptyId or ValidId) and signs in for NoLogin or None, then
	/// rebuilds.
	/// </summary>
	private IEnumerator accountSignInOutProc()
	{
		Debug.LogFormat("accountSignInOutProc() start, State={0}", _accountState);
		// google認証済み
		if(_accountState == AccountState.ValidId
		|| _accountState == AccountState.EmptyId)
		{
			// Sign-out waits until IsAuthenticated turns false, so the rebuild then finds an empty
			// ID and NoLogin.
			Debug.Log(" ==> exec sign-out start");

			// ログアウトを行う
			Ws.GooglePlayGamesManager.Instance.SignOut();

			// ログアウトが終わるまで待つ
			yield return new WaitWhile(() => Ws.GooglePlayGamesManager.Instance.IsAuthenticated());
			Debug.Log(" ==> exec sign-out end");
		}
		else	// googleへの認証失敗
		{
			Debug.Log(" ==> exec sign-in start");

			// The callback result is ignored; only completion ends the wait, and the rebuild reads
			// the new state from GooglePlayGamesManager.
			bool isWait = true;
			Ws.GooglePlayGamesManager.Instance.SignIn((bool res)=> {
				isWait = false;
			});

			// ログインが終わるまで待つ
			yield return new WaitWhile(() => isWait);
			Debug.Log(" ==> exec sign-in end");
		}

		// Update would also notice the ID change, but it cannot rebuild until _isBusy is cleared
		// here.
		_isBusy = false;
		rebuildScreen();
	}

	//================================================================
	// IBackKeyMessage

	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		// The back key closes the screen only when it is idle. A rebuild or scheme poll leaves
		// interactable false, and then only the NG sound plays.
		if(_rootGroup.interactable && !_isBusy)
		{
			OnCloseButtonClicked();
		}
		else
		{
			USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
		}
	}
}
