/*
 * Runs the regular academy home scene. On start it reuses an AcademyRegularBaseObj already under
 * _root, or loads one from an asset bundle, and calls its Setup while the TransitionLeader is
 * marked as loading. The scene appear and disappear callbacks show and lock the header and footer,
 * then restore the footer state they recorded. On leaving, if the base reports a handled event,
 * each scene controller that takes a notify interface is asked to redraw. The back key closes
 * through the base unless the base is busy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;
using USnd;

/// <summary>
/// 道場ホーム画面(レギュラー)のスクリプト
/// </summary>
//==============================================================
[RequireComponent(typeof(TransitionLeader))]
public class AcademyRegularController : MonoBehaviour, Ws.ISceneInfo.BackKey, Ws.IBackKeyMessage
{
	#region Serialize variable
	[SerializeField]
	private GameObject	_root;
	#endregion

	#region Private variable
	private TransitionLeader	_leader;
	private AcademyRegularBaseObj	_base;

	private readonly string	ACADEMY_REGULAR_BUNDLE		= "ws/menu/academy/ws_menu_academy";
	private readonly string	ACADEMY_REGULAR_PREFAB_ASSET = "AcademyRegularBaseObj";

	/// <summary>
	/// Captured in OnAppearSceneStart before the menu is locked, so OnDisappearSceneStart can put
	/// back the original value rather than false.
	/// </summary>
	private bool				_footerInteractable;		//! シーン開始時のフッター状態を退避

	/// <summary>
	/// Compared in OnDisappearSceneStart with the current value, to tell whether the beginner
	/// explanation state changed while this scene was open.
	/// </summary>
	private bool				_begginerExplainState;		//! ビギナー操作説明の初期状態を退避
	#endregion

	#region property
	/// <summary>
	/// Backキーが押された場合にキーメッセージ送信先に送信できるか
	/// </summary>
	/// <returns>True : 送信可能 / False : 送信不可</returns>
	bool Ws.ISceneInfo.BackKey.Enable()
	{
		return true;
	}
	#endregion

	#region Mono
	void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	IEnumerator Start()
	{
		// Stays true until the base object exists and its Setup has run.
		_leader.IsLoading = true;

		//	ビギナー操作説明表示初期状態を記録しておく
		_begginerExplainState = FirstExplainManager.IsAlreadyDisp(1);

		// An instance already placed under _root is reused. Only when none is found is the prefab
		// loaded and instantiated under _root, keeping its local transform.
		AcademyRegularBaseObj testBase = _root.transform.GetComponentInChildren<AcademyRegularBaseObj>();
		if(testBase != null) {
			_base = testBase;
		} else {
			AssetBundles.AssetBundleLoadAssetOperation	async = AsBundleManager.LoadAssetAsync(ACADEMY_REGULAR_BUNDLE, ACADEMY_REGULAR_PREFAB_ASSET, typeof(GameObject));
			yield return async;

			GameObject prefab = async.GetAsset<GameObject>();
			AsBundleManager.UnloadAssetBundle(ACADEMY_REGULAR_BUNDLE);

			GameObject goBase = GameObject.Instantiate(prefab, _root.transform, false) as GameObject;
			_base = goBase.GetComponentInChildren<AcademyRegularBaseObj>();
		}

		_base.Setup();			//! ローカルに取っているので先にセットアップ処理を走らせる

		_leader.IsLoading = false;
	}

	void OnAppearSceneStart()
	{
		//	フッター状態記録
		_footerInteractable = MenuManager.Instance.IsInteractable();

		//	ヘッダー出して、フッター出して、ロック
		MenuManager.Instance.SetHeaderActive(true);
		MenuManager.Instance.SetFooterActive(true);
		MenuManager.Instance.SetInteractable(false);
	}

	void OnAppearSceneEnd()
	{
	}

	void OnDisappearSceneStart()
	{

		//	道場でボタン操作がされていたらメインホームに通知
		if(_base.IsExecEventNotify) {
			List<GameObject> objList = Ws.SceneManager.GetSceneControllers(true);
			foreach (GameObject go in objList) {
				if(ExecuteEvents.CanHandleEvent<AcademyCommon.IEventNotifyHome>(go)) {
					//	初回ログインボーナス表示再チェックの為、ビギナーの説明表示状態で全描画か部分的な描画かを判別する
					bool state = FirstExplainManager.IsAlreadyDisp(1);		//!< ビギナーの説明表示が初回だったか
					// XOR is true only when the value differs from the one recorded at Start. For
					// example, false at Start and true now asks the home to redraw everything and
					// saves the login bonus flag as true. If the value is unchanged, only mission
					// info is redrawn and the flag is saved as false.
					if(state ^ _begginerExplainState) {
						Debug.Log("MainHomeControllerに対して画面の全更新を依頼する");
						ExecuteEvents.Execute<AcademyCommon.IEventNotifyHome>(go, null, (target, data) => target.OnRefleshAll());			//	メインホームに対して再描画を依頼する
						LocalSaveData.SaveLoginBonusFlag(true);		//	ログインボーナス処理が必要
					} else {
						Debug.Log("MainHomeControllerに対してミッション情報の再描画を依頼する");
						ExecuteEvents.Execute<AcademyCommon.IEventNotifyHome>(go, null, (target, data) => target.OnRefleshMissionInfo());	//	メインホームに対してミッション情報の再描画を依頼する
						LocalSaveData.SaveLoginBonusFlag(false);	//	ログインボーナス処理は不要
					}
				}
				else if(ExecuteEvents.CanHandleEvent<AcademyCommon.IEventNotifyOther>(go)) {
					ExecuteEvents.Execute<AcademyCommon.IEventNotifyOther>(go, null, (target, data) => target.OnRefleshMissionInfo());
				}
			}
		}

		//	開始時の状態に戻す
		MenuManager.Instance.SetInteractable(_footerInteractable);
	}

	void OnDisappearSceneEnd()
	{
	}
	#endregion

	#region IBackKeyMessage
	/// <summary>
	/// SceneControllerの外をタップされた！
	/// </summary>
	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		// While the base is busy, the back key only plays the NG sound.
		if(_base.IsBusy) {	//	ビジー無視
			AudioManager.Play(SoundManager.SE_NG);
		}
		else {
			_base.OnCloseButtonClicked();
		}
	}
	#endregion
}
