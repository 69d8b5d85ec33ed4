/*
 * Exports the team data of every listed user as text files to a folder under Application.dataPath.
 * The relative part is kept in PlayerPrefs and shown resolved in mExportPathLabel, which the
 * export reads as its target. Exporting empties the folder, shows a loading overlay and runs
 * RequestUsers. RequestUsers fetches each distinct user from mUsers in turn through
 * RequestUserData, writing one <id>.txt per user and then users.txt with the IDs. Error messages
 * fade out over 300 frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match_repeater
{
    public class UserExportView : ViewBase
	{
		//出力パス--------------
		const string RELATIVE_PATH_KEY = "match_repeater_relative_path_key";

		[SerializeField] private MatchRepeaterLoading mLoading;
		[SerializeField] private Text mUsersLabel;
		[SerializeField] private Text mExportPathLabel;
		[SerializeField] private InputField mRelativePathInput;
		[SerializeField] private Text mErrorMessageLabel;

		int mMessageCount;

		const string USER_TEXT_NAME = "users.txt";

		string ExportPath { get { return mExportPathLabel.text; } }
		string RelativePath { get { return mRelativePathInput.text; } }

		private void Start()
		{
			string relative = string.Empty;
			if (PlayerPrefs.HasKey(RELATIVE_PATH_KEY))
			{
				relative = PlayerPrefs.GetString(RELATIVE_PATH_KEY);
			}
			mRelativePathInput.text = relative;
			mExportPathLabel.text = GetExportPath(relative);
			mErrorMessageLabel.gameObject.SetActive(false);

			mUsersLabel.text = string.Format("ユーザーデータ({0})", USER_TEXT_NAME);
		}

		private void Update()
		{
			if(mMessageCount > 0)
			{
				++mMessageCount;
				// The alpha falls linearly, e.g. at count 150 it is (300 − 150) / 300 = 0.5; past
				// 300 the label hides and the count returns to the idle value 0.
				mErrorMessageLabel.color = new Color(1f, 1f, 0f, (300 - mMessageCount) / 300f);
				if (mMessageCount > 300)
				{
					mMessageCount = 0;
					mErrorMessageLabel.gameObject.SetActive(false);
				}
			}

		}

		public override void OnChange()
		{

		}

		void SetMessage(string message)
		{
			mErrorMessageLabel.text = message;
			mErrorMessageLabel.gameObject.SetActive(true);
			// A count of 1 starts the fade in Update.
			mMessageCount = 1;
		}

		//ユーザー書き出し-------------------
		public void OnClickExportUserData()
		{
			// The existence check and the deletion both use the path shown in the label.
			if (!System.IO.Directory.Exists(ExportPath))
			{
				SetMessage("出力先が存在しません");
				return;
			}

			//出力先のファイルをとりあえずすべて削除
			string[] files = System.IO.Directory.GetFiles(ExportPath);
			foreach (string path in files)
			{
				System.IO.File.Delete(path);
			}

			mLoading.gameObject.SetActive(true);
			mLoading.BgColor = new Color(0f, 0f, 0f, 0.5f);

			//ユーザーを全て取ってくる
			StartCoroutine(RequestUsers(delegate (bool success)
			{
				// The overlay is hidden when RequestUsers finishes, whatever its outcome.
				mLoading.gameObject.SetActive(false);
			}));
		}

		//相対パスを登録する
		public void OnClickRegisterRelativePath()
		{
			// The saved value is what Start restores on the next launch.
			PlayerPrefs.SetString(RELATIVE_PATH_KEY, mRelativePathInput.text);
			mExportPathLabel.text = GetExportPath(mRelativePathInput.text);
		}

		string GetExportPath(string relativePath)
		{
			// The export path is relative to Application.dataPath. File names are joined to it
			// with Path.Combine.
			return Application.dataPath + "/" + relativePath;
		}

		IEnumerator RequestUsers(System.Action<bool> finishAction = null)
		{
			MatchRepeaterParam param = MatchRepeaterParam.Instance;

			Dictionary<int, string> userInfos = new Dictionary<int, string>();
			string users = string.Empty;
			// Users are handled in list order, and each request finishes before the next one
			// starts.
			for (int i = 0; i < param.mUsers.Count; ++i)
			{
				int userId = param.mUsers[i];
				
				// userInfos gains an ID only inside the success callback, so only successfully
				// fetched IDs are skipped here.
				if(userInfos.ContainsKey(userId))
				{
					//すでに取得していたらスキップ
					continue;
				}

				yield return StartCoroutine(RequestUserData(1, 1, userId, 
					delegate (Ws.WorkData.WorkNode node)
					{
						userInfos.Add(userId, node.Serialize());

						System.IO.File.WriteAllText(System.IO.Path.Combine(ExportPath, userId.ToString() + ".txt"), node.Serialize());
					}
				));

				// Builds the ID list for users.txt, e.g. mUsers {5, 7} gives "5,7".
				users += userId.ToString();
				if(i < param.mUsers.Count - 1)
				{
					users += ",";
				}
			}

			System.IO.File.WriteAllText(System.IO.Path.Combine(ExportPath, USER_TEXT_NAME), users);

			if (finishAction != null) finishAction(true);
		}

		/// <summary>
		/// Sends the team request and waits for its reply; the team itself is then read from the
		/// shared work data, not from the reply.
		/// </summary>
		IEnumerator RequestUserData(int deckId, int uniformSide, int userId, System.Action<Ws.WorkData.WorkNode> homeNode)
		{
			Ws.Net.CommandResult res = null;

			Ws.Net.WebApiManager.Request<Ws.Net.DebugWscs2.Match.GetHomeTeamInfo>(
				new Ws.Net.DebugWscs2.Match.GetHomeTeamInfo()
				{
					DeckId = deckId,
					UniformSide = uniformSide,
					UserId = userId,
				},
				delegate (Ws.Net.CommandResult result)
				{
					res = result;
				}
			);

			// Waits for any server reply. A reply that reports failure hands on no team, as the
			// work data still holds an earlier request's.
			yield return new WaitWhile(() => res == null);

			// Waits one more frame before the work data is read.
			yield return 1;

			Ws.WorkData.Result.StartMatch.StartMatchWork wk = Ws.WorkData.Work.Result.StartMatch;

			Ws.WorkData.Result.StartMatch.MatchTeamWork home = wk.HomeTeam;
			if (homeNode != null && !res.HasError) homeNode(home);
		}

		public override Views.ViewName GetViewName()
		{
			return Views.ViewName.USER_EXPORT;
		}

		public override string GetHeaderText()
		{
			return "ユーザー出力";
		}

		public override void OnBack()
		{
			Views.ChangeView(Views.ViewName.USER_SETTING);
		}
	}
}
