/*
 * A test screen that signs in with the saved auth token, fetches the player's info, and then shows
 * user fields from the work data. Each request is waited on through its result callback before the
 * next one starts.
 */
using UnityEngine;
using System.Collections;
using Ws.Net;
using Ws.Net.Account;
using Ws.Net.User;

using Ws.WorkData;

using Ws.WorkData.Common;

using Native = System.IntPtr;
using UnityEngine.UI;

public class EvleraWebApiTestController : MonoBehaviour {
	private Text t;

	void Start(){
		t = GameObject.Find ("TextResult").GetComponent<Text>();

		// Shows whatever the work data holds before any request is made.
		UpdateDisp ();
	}

	// 通信
	public void OnClickedLoad(){
		StartCoroutine (onClickLoad ());
	}

	public IEnumerator onClickLoad()
    {
		// ログイン
		CommandResult loginRes = null;
		WebApiManager.Request<SignIn>(
			new SignIn {
				token = Ws.UserSaveData.LoadAuthToken()
			},
			res => loginRes = res,
			useProgress: true, useError: true);
		// The wait ends when the result callback sets loginRes. If the callback never fires, the
		// coroutine stays here.
		yield return new WaitWhile(() => loginRes == null);
		loginRes = null;

		// マイページ
		CommandResult myInfoRes = null;
		WebApiManager.Request<GetMyInfo>(
			new GetMyInfo { },
			res => myInfoRes = res,
			useProgress: true, useError: true);
		yield return new WaitWhile(() => myInfoRes == null);
		myInfoRes = null;

		// ディスプレイ更新
		UpdateDisp();
    }

	public void UpdateDisp(){
		t.text = "user_id : " + WorkData.Work.User.UserId + "\n";
		t.text += "team_name : " + WorkData.Work.User.Team.TeamName + "\n";
		t.text += "exp : " + WorkData.Work.User.Exp + "\n";
		t.text += "card count : " + WorkData.Work.User.Cards.Count + "\n";

		t.text = "before : " + WorkData.Work.Before.User.UserId + " after :" + WorkData.Work.User.UserId;
	}
}
