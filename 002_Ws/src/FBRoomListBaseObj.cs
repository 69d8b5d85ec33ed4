/*
 * Lists the rooms returned by the unlocked-rooms request and lets the player join one. Init
 * applies the on-screen texts and runs Search. Search clears old plates, awaits the request,
 * clones the element template once per returned user, and sets each plate up in its own coroutine.
 * The search button reruns Search with both buttons locked. Tapping a plate calls
 * OnPlateButtonClickedNotify, which enters that host's room and moves ahead to FBMatchBefore.
 */
using UnityEngine;
using UnityEngine.UI;
using static CSDEF;
using Ws;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 友達対戦入室画面
/// </summary>
public class FBRoomListBaseObj : MonoBehaviour, SupportWindowUserPlate.ISupportWindowPlateNotify {
	public GameObject content = null;
	public GameObject element = null;
	public GameObject textNonMenber = null;
	public Button buttonSearch = null;
	public Button buttonback = null;

	private TransitionLeader _leader = null;

	/// <summary>
	/// Kept parallel to _plateList: entry i of both belongs to the same clone, which SetUpPlate
	/// relies on when it indexes both.
	/// </summary>
	private List<GameObject> _elementList = new List<GameObject>();
	private List<SupportWindowUserPlate> _plateList = new List<SupportWindowUserPlate>();

	// テキスト情報
	#region Text
	public Text TXT_FB__00007;
	public Text TXT_FB__00011;
	public Text TXT_FB__00045;
	public Text TXT_FB__00046;
	#endregion
	private TextInfo.List _textInfoList = null;
	private TextInfo.List _TextInfoList {
		get {
			// Built lazily on first read, so the Text fields must already be assigned by the time
			// Init runs; the setter ignores assignments.
			if (this._textInfoList == null) {
				this._textInfoList = new TextInfo.List() {
					dic = new Dictionary<string, TextInfo.Replace>() {
						{ "TXT_FB__00044", new TextInfo.Replace () { id = "TXT_FB__00044", text = TXT_FB__00007 } },
						{ "TXT_FB__00011", new TextInfo.Replace () { id = "TXT_FB__00011", text = TXT_FB__00011 } },
						{ "TXT_FB__00045", new TextInfo.Replace () { id = "TXT_FB__00045", text = TXT_FB__00045 } },
						{ "TXT_FB__00046", new TextInfo.Replace () { id = "TXT_FB__00046", text = TXT_FB__00046 } },
						{ "TXT_SYS__OK", new TextInfo.Replace () { id = "TXT_SYS__OK", text = null } },
					}
				};
			}
			return this._textInfoList;
		}
		set {
		}
	}

	// 検索中か
	private bool _isSearch = false;

	// 初期化
	public IEnumerator Init(TransitionLeader leader) {
		// The leader is shared with the owning controller; Search clears its IsLoading flag when
		// it ends, including this first run from Init.
		_leader = leader;

		_TextInfoList.Set();

		yield return Search();
	}

	/// <summary>
	/// 戻るボタンをタップ
	/// </summary>
	public void OnClickButtonBack() {
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
	}

	/// <summary>
	/// 検索ボタンをタップ
	/// </summary>
	public void OnClickButtonSearch() {
		// _isSearch blocks a second search while one is running; Search resets it and re-enables
		// both buttons at its end.
		if(_isSearch == false) {
			// 決定音
			USnd.AudioManager.Play(SoundManager.SE_OK);
			_leader.IsLoading = true;
			_isSearch = true;
			buttonSearch.interactable = false;
			buttonback.interactable = false;
			StartCoroutine(Search());
		}
	}

	/// <summary>
	/// 友達一覧を取得して表示
	/// </summary>
	private IEnumerator Search() {
		// プレハブを有効にする
		element.SetActive(true);
		// The template is activated and made transparent so each clone starts active but hidden
		// until its plate is set up; the template must carry a CanvasGroup.
		element.GetComponent<CanvasGroup>().alpha = 0.0f;

		//-- 前の検索結果を削除.
		if(_elementList.Count > 0) {
			foreach (GameObject item in _elementList) {
				// Old clones are destroyed at once, before new ones are added under the same
				// content.
				DestroyImmediate(item);
			}
			_elementList.Clear();
			_plateList.Clear();
		}
		// メンバーが見つから無い時のメッセージを非表示にする
		textNonMenber.SetActive(false);

		// 友達一覧取得
		yield return FBApiManager.GetInstance().GetUnlockedRooms();

		// Waits a fixed three seconds after the request before rebuilding the list.
		yield return new WaitForSeconds(3.0f);
		//-- スクロールViewの座標を初期に戻す
		content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

		//-- 取得したワークを元にプレートを作成
		if(WorkData.Work.Result.Mode.Fm.GetUnlockedRooms.OtherUsers.Count > 0) {
			// Plates are built from the DeepCopy result rather than from the work node itself.
			WorkData.WorkNodeDic<WorkData.Common.OtherUserWork> otherUserDic = WorkData.Work.Result.Mode.Fm.GetUnlockedRooms.OtherUsers.DeepCopy();
			textNonMenber.SetActive(false);
			int index = 0;
			foreach (WorkData.Common.OtherUserWork work in otherUserDic) {
				GameObject obj = Instantiate(element, content.transform, false);
				SupportWindowUserPlate instance = obj.GetComponent<SupportWindowUserPlate>();
				_elementList.Add(obj);
				_plateList.Add(instance);
				var p = new SupportWindowUserPlate.DataParam() {
					plateMode = SupportWindowPopup.PlateMode.All,
					plateButtonMode = SupportWindowPopup.ButtonMode.Join,
					userWork = work
				};
				// Both lists were appended just before, so index points at the new entries; for
				// three users the clones get indices 0, 1 and 2.
				StartCoroutine(SetUpPlate(index,p));
				index++;
			}

		}
		else {
			textNonMenber.SetActive(true);
		}
		// The template is hidden again; clones made above keep their own active state.
		element.SetActive(false);
		_isSearch = false;
		buttonSearch.interactable = true;
		buttonback.interactable = true;
		_leader.IsLoading = false;
	}

	/// <summary>
	/// プレート設定
	/// </summary>
	/// <returns></returns>
	private IEnumerator SetUpPlate(int index, SupportWindowUserPlate.DataParam data) {
		// This object is passed to Setup and implements the plate notify interface; the clone
		// becomes visible only after Setup finishes.
		yield return _plateList[index].Setup(gameObject, data, false);
		_elementList[index].GetComponent<CanvasGroup>().alpha = 1.0f;
	}

	/// <summary>
	/// 相手をタップ
	/// </summary>
	/// <param name="userId">相手ID</param>
	public void OnPlateButtonClickedNotify(ulong userId) {
		//-- 入室確認
		USnd.AudioManager.Play(SoundManager.SE_OK);
		StartCoroutine(EntryRoom(userId));
	}

	/// <summary>
	/// 入室ボタン
	/// </summary>
	/// <returns></returns>
	private IEnumerator EntryRoom(ulong userId) {
		// 試合情報
		MatchDataManager.SetMatchType(CSDEF.MATCH.TYPE.FRIEND, 0, 0, 0, false);
		FBApiManager api = FBApiManager.GetInstance();
		uint deckId = MatchDataManager.startInfo.GetDefaultDeckId();
		// The joining player uses the default deck and the default uniform for the away side.
		UNIFORM.SIDE side = MatchDataManager.startInfo.GetDefaultUniformSide(TEAM.SIDE.AWAY);
		ulong hostUserId = userId;
		// PTモードのデータを取得
		yield return api.EntryRoom(deckId, side, "", hostUserId);
		// 間の画面にいく
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "FBMatchBefore");
	}
}
