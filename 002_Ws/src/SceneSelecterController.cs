/*
 * Debug start menu that shows the local user and language, jumps to scenes and runs maintenance
 * actions. Start hides the header and footer, sets the background and fades in, then fills the
 * user id text, the language dropdown and the suspend button. Buttons can sign in and fetch user
 * info, change the language, clear local data, retire a suspended match or clear the cache. The
 * three coroutines share _isBusy, so a second one started while another runs ends at once. A
 * language change, and a clear of local data, end by resetting to the "Initial" scene.
 */
using static CSDEF;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Ws;
using Ws.Net;
using Ws.Net.Account;
using Ws.Net.Match;
using Ws.Net.Systems;
using Ws.Net.User;

using USnd;

[RequireComponent(typeof(TransitionLeader))]
public class SceneSelecterController : MonoBehaviour, IBackKeyMessage, ISceneInfo.BackKey
{
	[SerializeField] Dropdown dropdown;
	[SerializeField] UnityEngine.UI.Text userIdText;
	[SerializeField] UnityEngine.UI.Button userIdClearButton;
	[SerializeField] UnityEngine.UI.Dropdown langSelect;

	/// <summary>
	/// The language shown at the last setupLanguage call; langChangeProc compares against it so
	/// that picking the same language does nothing.
	/// </summary>
	CSDEF.OPTION.LANGUAGE nowLanguage;

	[SerializeField] Button _suspendButton;

	bool ISceneInfo.BackKey.Enable() { return true; }

	void Start()
	{
		MenuManager.Instance.SetHeaderActive(false);
		MenuManager.Instance.SetFooterActive(false);

		BgManager.Instance.SetBg(BgManager.BUNDLE_BG_ID.Basic2, true, true);

		FadeManager.FadeIn(0.5f);

		setupUserId();
		setupLanguage();
		updateSuspendButton();
	}

	//==============================================================================
	void setupUserId()
	{
		string strPlayerId = UserSaveData.LoadPlayerId();

		if (userIdText)
		{
			string strText;

			// With no saved player id, a placeholder is shown and _isGetMyInfoClicked is left as
			// it was.
			if (string.IsNullOrEmpty(strPlayerId))
			{
				strText = "未設定";
			}
			else
			{
				strText = strPlayerId;

				ulong userId = WorkData.Work.User.UserId;

				// A non-zero user id means user info was fetched. That enables sending a language
				// change to the server in langChangeProc.
				if (userId != 0)
				{
					strText += "\n" + userId;
					_isGetMyInfoClicked = true;
				}
				else
				{
					_isGetMyInfoClicked = false;
				}
			}

			userIdText.text = strText;
		}

		if (userIdClearButton)
		{
			// Clearing is only offered when a player id is saved.
			userIdClearButton.interactable = !string.IsNullOrEmpty(strPlayerId);
		}
	}

	//----------------------------------------------------------------------
	void setupLanguage()
	{
		CSDEF.OPTION.LANGUAGE lang = LocalSaveData.LoadLanguage();
		// An unset language shows as JPN.
		if(lang == OPTION.LANGUAGE.NONE)
		{
			lang = OPTION.LANGUAGE.JPN;
		}

		// Dropdown entries start one below the enum values: dropdown value 0 stands for enum value
		// 1. OnLangSelect reverses this by adding 1.
		int selectIndex = (int)lang - 1;

		if (langSelect)
		{
			langSelect.SetValueNoEvent(selectIndex);
		}

		nowLanguage = lang;
	}

	//==============================================================================
	public void OnBackKeyRecieved()
	{
		if (!DialogManager.Instance.IsActive())
		{
			DialogManager.Instance.ShowDialog("アプリケーションを終了してもよいですか？",
				DialogManager.TemplateType.NoYes,
				"終了確認",
				(int id) => {
					// In these NoYes dialogs, id 1 is treated as the confirming answer.
					if (id == 1)
					{
						Application.Quit();
					}
				},
				0, 0, DialogManager.SizeType.Small);
		}
	}

	//==============================================================================
	public void OnSceneSelect(int state)
	{
		if (dropdown)
		{
			string scene = dropdown.captionText.text;
			Debug.Log("OnSceneSelect callback(" + scene + ")");

			// Captions starting with "---" are not loaded; the dropdown goes back to entry 0. Any
			// other caption is used as the scene name as it stands.
			if (scene.IndexOf("---") == 0)
			{
				dropdown.value = 0;
			}
			else
			{
				AudioManager.Play(SoundManager.SE_OK);
				SoundManager.PlayBgm(SoundManager.BGM_TYPE.MainMenu);

				SceneManager.Instance.RequestScene(SceneManager.Action.Reset, scene);
			}
		}
	}

	//==============================================================================
	public void OnGameStart()
	{
		FadeManager.FadeOut(0);

		AudioManager.Play(SoundManager.SE_OK);

		SceneManager.Instance.RequestScene(SceneManager.Action.Reset, "Title");
	}

	//==============================================================================
	public void OnGetMyInfoClicked()
	{
		StartCoroutine(getMyInfoProc());
	}

	bool _isBusy = false;
	bool _isGetMyInfoClicked = false;

	IEnumerator getMyInfoProc()
	{
		// _isBusy is shared with langChangeProc and suspendClearProc.
		if (_isBusy)
		{
			yield break;
		}

		_isBusy = true;

		// Sign-in with the stored token comes first, then user info, so the display refresh below
		// can show the fetched user id and suspend state.
		yield return WebApiManager.Request(new SignIn { token = UserSaveData.LoadAuthToken() }, true, true);
		yield return WebApiManager.Request(new GetMyInfo(), true, true);

		setupUserId();
		updateSuspendButton();

		yield return WebApiManager.Request(new SyncTime(), true, true);

		// Runs after the SyncTime response, and the login time below is taken from the synced
		// clock.
		WTTime.SyncServerTime();

		TitleCommon.LoginTime = WTTime.GetNowJST();
		TitleCommon.IsSyncTimeFinished = true;

		_isBusy = false;
	}

	//----------------------------------------------------------------------
	IEnumerator langChangeProc(CSDEF.OPTION.LANGUAGE newLanguage)
	{
		// すでに同じものが入ってれば何もせず終了
		if (_isBusy || newLanguage == nowLanguage)
		{
			yield break;
		}

		_isBusy = true;

		// Waits for any open dialog to close before the confirmation is shown.
		yield return new WaitWhile(() => DialogManager.Instance.IsActive());

		var bChange = false;

		// 確認ダイアログ
		// 対応している言語かどうか
		switch (newLanguage)
		{
			case CSDEF.OPTION.LANGUAGE.JPN:
			case CSDEF.OPTION.LANGUAGE.ENG:
			case CSDEF.OPTION.LANGUAGE.KOR:
			case CSDEF.OPTION.LANGUAGE.CHS:
			case CSDEF.OPTION.LANGUAGE.CHT:
				{
					// Stays -1 unless the callback runs; only 1 applies the change.
					int result = -1;
					DialogManager.Instance.ShowDialog("言語を変更するとリソースの更新が行われます\n変更してもよろしいですか?",
						DialogManager.TemplateType.NoYes,
						"言語変更",
						(int id) => { result = id; },
						999);
					yield return new WaitWhile(() => DialogManager.Instance.IsActive());

					if (1 == result)
					{
						if (_isGetMyInfoClicked)
						{
							// サーバないの設定に中で言語設定情報更新しているので、ローカルの保存は通信完了後
							yield return WebApiManager.Request(new SetOption { LanguageText = (int)newLanguage }, true, true);
						}

						// ローカルに保存
						LocalSaveData.SaveLanguage(newLanguage);
						bChange = true;
					}
				}
				break;

			default:
				// 非対応言語
				DialogManager.Instance.ShowDialog("指定された言語は現在未対応です",
					DialogManager.TemplateType.OkOnly,
					"言語変更",
					null,
					999);
				yield return new WaitWhile(() => DialogManager.Instance.IsActive());
				break;
		}

		// Re-reads the saved language, so after a cancel or an unsupported choice the dropdown
		// goes back to the saved language.
		setupLanguage();

		if (bChange)
		{
			// Only a confirmed change resets to the Initial scene.
			SceneManager.Instance.RequestScene(SceneManager.Action.Reset, "Initial");
		}

		_isBusy = false;
	}

	//----------------------------------------------------------------------
	public void OnLangSelect(int state)
	{
		if (langSelect)
		{
			// E.g. dropdown value 1 becomes enum value 2.
			CSDEF.OPTION.LANGUAGE newLanguage = (CSDEF.OPTION.LANGUAGE)(langSelect.value + 1);
			StartCoroutine(langChangeProc(newLanguage));
		}
	}

	//==============================================================================
	public void OnUserIdClearButtonClicked()
	{
		DialogManager.Instance.ShowDialog("ローカルデータを消去します。\n本当に構いませんか？",
			DialogManager.TemplateType.NoYes,
			string.Empty,
			(int id) => {
				if (id == 1)
				{
					// Local data is cleared first, so setupUserId then shows the empty state
					// before the reset.
					UserSaveData.ClearActiveUser();
					LocalSaveData.ClearData();

					setupUserId();

					// シーンを再構築して始める
					SceneManager.Instance.RequestScene(SceneManager.Action.Reset, "Initial");
				}
			},
			999);
	}

	//==============================================================================
	public void OnSuspendClearButtonClicked()
	{
		DialogManager.Instance.ShowDialog("中断データをクリアします。\n本当に構いませんか？",
			DialogManager.TemplateType.NoYes,
			string.Empty,
			(int id) => {
				if (id == 1)
				{
					StartCoroutine(suspendClearProc());
				}
			},
			999);
	}

	//----------------------------------------------------------------------
	IEnumerator suspendClearProc()
	{
		if (_isBusy)
		{
			yield break;
		}

		_isBusy = true;

		// Ends the current match as retired, then refreshes the user display and the suspend
		// button.
		yield return WebApiManager.Request(new EndMatch { Retired = true }, true, true);

		setupUserId();
		updateSuspendButton();

		_isBusy = false;
	}

	//======================================================================
	void updateSuspendButton()
	{
		// Enabled only while the last GetMyInfo result reports a suspended match.
		_suspendButton.interactable = WorkData.Work.Result.User.GetMyInfo.IsSuspend;
	}

	//==============================================================================
	public void OnCacheClearButtonClicked()
	{
		DialogManager.Instance.ShowDialog("キャッシュをクリアします。\n本当に構いませんか？",
			DialogManager.TemplateType.NoYes,
			string.Empty,
			(int id) =>
			{
				if (id == 1)
				{
					// Clears Unity's asset bundle cache right away; unlike the other clears, no
					// scene reset follows.
					Caching.CleanCache();
				}
			},
			999);

	}

}
