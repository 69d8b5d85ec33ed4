/*
 * Scene controller for the mail box main screen. Awake caches the required TransitionLeader, and
 * Start keeps IsLoading true for one frame when _root is set before clearing it. It differs from
 * MailBoxController only in returning false from Enable.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// メールボックス制御.
/// </summary>
[RequireComponent(typeof(TransitionLeader))]
public class MailBoxMainController : MonoBehaviour, Ws.ISceneInfo.BackKey
{

	/// <summary>
	/// 描画対象の親階層.
	/// </summary>
	[SerializeField]
	GameObject _root;

	/// <summary>
	/// 画面遷移リーダー.
	/// </summary>
	TransitionLeader _leader;

	public bool Enable()
	{
		return false;
	}

	/// <summary>
	/// コンポーネントの初期化.
	/// スクリプトが予期せぬエラーを起こす可能性がある為、Start処理内で行わず、Awake処理内で実行.
	/// </summary>
	void Awake()
	{
		_leader = GetComponent<TransitionLeader>();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	IEnumerator Start()
	{
		_leader.IsLoading = true;
		if( _root != null )
		{
			yield return  null;
		}
		_leader.IsLoading = false;
	}

	void OnAppearSceneStart() { }

	void OnAppearSceneEnd() { }

	void OnDisappearSceneStart() { }

	void OnDisappearSceneEnd() { }

}
