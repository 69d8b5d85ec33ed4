/*
 * Lets the operator build the list of user IDs and the set count, copying both into
 * MatchRepeaterParam after each change. Every registered ID gets a UserContent row under
 * mContentRoot, and Release removes the checked rows. On the first OnChange after Start, a saved
 * MatchLog in PlayerPrefs restores the users and set count and shows the restart button, which
 * opens the pre-match view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace match_repeater
{
    public class UserSettingView : ViewBase
	{
		[SerializeField] private GameObject mContentPrefab;
		[SerializeField] private GameObject mContentRoot;
		[SerializeField] private InputField mUserIDInput;
		[SerializeField] private InputField mSetInput;
		[SerializeField] private Text mLogFolderLabel;
		[SerializeField] private GameObject mRestartButton;

		private MatchRepeaterParam mSharedParam;

		private List<UserContent> mUserList = new List<UserContent>();

		private bool isInitialized;
		private bool isInitializedLog;

		void Start()
		{
            mSharedParam = MatchRepeaterParam.Instance;

			mLogFolderLabel.text = mSharedParam.BasePath();

			mUserIDInput.onEndEdit.AddListener(delegate(string text)
			{

			});

			mSetInput.text = "1";
			// Keeps the set count at 1 or more: "5" stays 5, while "-3" and "abc" both become 1.
			mSetInput.onEndEdit.AddListener(delegate (string text)
			 {
				 int val = 0;
				 if (int.TryParse(text, out val))
				 {
					 val = Mathf.Clamp(val, 1, int.MaxValue);
				 }
				 else
				 {
					 val = 1;
				 }

				 mSetInput.text = val.ToString();

				 UpdateSharedParam();
			 });

			isInitialized = true;

			OnChange();
        }

		public void OnClickRegister()
		{
			// int.Parse throws if the field is empty or not an integer.
			Register(int.Parse(mUserIDInput.text));
		}

		void Register(int userId)
		{
			// An ID that is already listed is ignored.
			foreach (UserContent con in mUserList)
			{
				if (con.ID == userId)
				{
					return;
				}
			}

			GameObject obj = GameObject.Instantiate(mContentPrefab, mContentRoot.transform);
			obj.transform.localPosition = new Vector3(0f, 0f, 0f);
			obj.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			var content = obj.GetComponent<UserContent>();
			content.Set(userId.ToString());
			mUserList.Add(content);

			UpdateSharedParam();
		}

		public void OnClickAllSelect()
		{
			foreach (var con in mUserList)
			{
				con.Check(true);
			}
		}

		public void OnClickRelease()
		{
			// Collecting the checked rows first leaves mUserList unchanged while it is enumerated;
			// the inner loop breaks right after Remove for the same reason.
			List<UserContent> release = new List<UserContent>();

			foreach (UserContent con in mUserList)
			{
				if (con.IsCheck)
				{
					release.Add(con);
				}
			}

			foreach (UserContent con in release)
			{
				foreach (UserContent s in mUserList)
				{
					if (s == con)
					{
						GameObject.Destroy(s.gameObject);
						mUserList.Remove(s);
						break;
					}
				}
			}

			UpdateSharedParam();
		}

		void UpdateSharedParam()
		{
			// The shared user order follows the row order of mUserList.
			mSharedParam.mUsers = mUserList.Select(c => c.ID).ToList();

			// The set field holds a number here, starting from Start's "1" and later the
			// listener's rewritten value.
			mSharedParam.mSetCount = int.Parse(mSetInput.text);
		}

		public void OnClickRestart()
		{
			if (!PlayerPrefs.HasKey(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY)) return;

			Views.ChangeView(Views.ViewName.MATCH_BEFORE);
		}

		public void OnClickDetail()
		{
			Views.ChangeView(Views.ViewName.MATCH_SETTING);
		}

		public override void OnChange()
		{
			// Start calls OnChange after setting isInitialized, so earlier calls do nothing, and
			// isInitializedLog makes the log restore run only once.
			if (!isInitialized) return;

			if (isInitializedLog) return;
              
			if (!PlayerPrefs.HasKey(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY))
			{
				mRestartButton.SetActive(false);
			}
			else
			{
				mUserList.Clear();
				mRestartButton.SetActive(true);
				MatchLog log = JsonUtility.FromJson<MatchLog>(PlayerPrefs.GetString(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY));

				mSetInput.text = log.mSetCount.ToString();

				// foreach keeps the list it started on, so Register's UpdateSharedParam can assign
				// a new list to mUsers without disturbing this loop.
				mSharedParam.mUsers.AddRange(log.mUsers);
				foreach (int id in mSharedParam.mUsers)
				{
					Register(id);
				}
			}

			isInitializedLog = true;
		}

		public override Views.ViewName GetViewName()
		{
			return Views.ViewName.USER_SETTING;
		}

		public override string GetHeaderText()
		{
			return "ユーザー設定";
		}
	}
}
