/*
 * Shows chat stamps in two stacks, one for the local user and one for others. The local user's
 * stamps appear at once; others' are kept in a list sorted by start time, moved to a queue once
 * the stage playing time reaches them, and released from that queue at an even pace so a delayed
 * burst does not pop all at once. ShowStamp takes a pooled or new stamp instance, binds its
 * content, puts it at the head of its stack, moves older ones up and fades those past
 * MaxStampLogCount. Finished stamps put themselves back in m_freeList, and OnDestroy destroys the
 * pooled ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using match.defines;
using match.stats;
using match.panel;

namespace match.panel
{
/// <summary>
/// スタンプウィンドウ
/// </summary>
internal class MatchPanelStampPanelComponent: MonoBehaviour
{
	public GameObject StampPrefab;
	public float MoveUpY;
	public float MoveUpYFirst;
	public float SmoothTime;
	
	// 表示待ちリスト
	private class Request
	{
		public float StartTime;
		public UserID Account;
		public StampID Stamp;
	};
	
	// 2つしかないけど今後に拡張できるよう
	private enum StampTarget
	{
		My,
		Other,
		Max
	};
	
	/// <summary>
	/// One list per StampTarget, newest stamp at index 0.
	/// </summary>
	private List<MatchPanelStampComponent>[] m_stamps;
	/// <summary>
	/// Others' stamps sorted by ascending StartTime, waiting for the playing time to reach them.
	/// </summary>
	private List<Request> m_pendingStamps;
	
	// サーバー処理遅延による壊れ対策
	private List<Request> m_stampQueue;
	/// <summary>
	/// Pacing state for the queue: when pacing was last reset, the interval between releases, and
	/// how many were released since.
	/// </summary>
	private float m_queueStartTime;
	private float m_popQueueDeltaTime;
	private int m_popedQueueCount;
	
	// 再利用リスト
	private List<MatchPanelStampComponent> m_freeList;
	/// <summary>
	/// Total instances ever created; caps instantiation at MaxStampCount.
	/// </summary>
	private int m_createdStampCount;
	
	/// <summary>
	/// Upper bound on the window over which a backlog is spread out.
	/// </summary>
	private const float MaxDelayTime = 5.0f;
	private const int MaxStampCount = 256;
	/// <summary>
	/// Stamps at index MaxStampLogCount or beyond in a stack start fading.
	/// </summary>
	private const int MaxStampLogCount = 4;
	
	private static readonly int _ShowLeft = Animator.StringToHash("ShowLeft");
	private static readonly int _ShowRight = Animator.StringToHash("ShowRight");
	private static readonly int _Rise = Animator.StringToHash("Rise");

	void OnDestroy()
	{
		// 再利用リストの解放
		if(m_freeList != null) {
			foreach(var stamp in m_freeList) {
				if(stamp == null) {
					continue;
				}

				// Only pooled, inactive instances are destroyed here.
				GameObject.Destroy(stamp.gameObject);
			}
			m_freeList = null;
		}
		
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		if(eventMan != null) {
			eventMan.OnStampReceived -= onStampReceived;
			eventMan.OnStampDispChanged -= onStampDispChanged;
		}
	}
	
	/// <summary>
	/// 初期化を行う
	/// </summary>
	void Start()
	{
		m_pendingStamps = new List<Request>();
		m_stampQueue = new List<Request>();
		
		m_freeList = new List<MatchPanelStampComponent>();
		
		// Lists are created before the handlers are subscribed, so no event ever reaches a null
		// list.
		m_stamps = new List<MatchPanelStampComponent>[(int)StampTarget.Max];
		for(int i = 0; i < m_stamps.Length; i++) {
			m_stamps[i] = new List<MatchPanelStampComponent>();
		}
		
		MatchEventMan eventMan = MatchEventMan.GetInstance();
		eventMan.OnStampReceived += onStampReceived;
		eventMan.OnStampDispChanged += onStampDispChanged;
	}
	
	/// <summary>
	/// 毎フレームの更新処理を行う
	/// </summary>
	void Update()
	{
		// 実行時間を取得
		// 演出システムから取得することで停止中の描画を止められる。
		float time = match.stage.MatchStageMan.PlayingTime;
		
		// 遅延時間算出の前にstampqueueにいれる。
		while(m_pendingStamps.Count > 0) {
			// Each request moved in resets the pacing: the delay of the oldest queued request,
			// capped at 5 seconds, is split across the queue; with 2 queued and the oldest 3
			// seconds late, one stamp is released every 1.5 seconds.
			Request request = m_pendingStamps[0];
			// 実行時刻を過ぎていなければ終了
			if(request.StartTime > time) {
				break;
			}
			
			// 実行するキューに追加
			m_stampQueue.Add(request);
			
			// 実行キューの先頭にあるものを基準にする
			float delayTime = time - m_stampQueue[0].StartTime;
			// キューに入る時間が長くならないような対策
			if(delayTime > MaxDelayTime) {
				delayTime = MaxDelayTime;
			}
			
			m_queueStartTime = time;
			m_popQueueDeltaTime = delayTime / m_stampQueue.Count;
			// A request due exactly now gives zero delay, so the interval falls back to 1 second
			// and release starts on a later frame.
			if(m_popQueueDeltaTime <= 0.0f) {
				m_popQueueDeltaTime = 1.0f;
			}
			m_popedQueueCount = 0;
			
			// キューから削除
			m_pendingStamps.RemoveAt(0);
		}
		
		// キューにあるものを一個ずつ追加
		if(m_stampQueue.Count > 0) {
			// Releases due so far is ceil(elapsed / interval) minus those already released; with
			// interval 1.5 and 2.0 seconds elapsed that is ceil(1.33) = 2.
			int dispedCount = (int)Mathf.Ceil((time - m_queueStartTime) / m_popQueueDeltaTime);
			dispedCount -= m_popedQueueCount;

			if(dispedCount > 0) {
				if(dispedCount > m_stampQueue.Count) {
					dispedCount = m_stampQueue.Count;
				}
				
				// Only the last MaxStampLogCount of a due batch are shown, yet all are removed;
				// with 6 due, indices 2 to 5 are shown and 6 are dropped from the queue.
				for(int i = dispedCount < MaxStampLogCount ? 0 : dispedCount - MaxStampLogCount; i < dispedCount; i++) {
					ShowStamp(m_stampQueue[i]);
				}
				
				m_stampQueue.RemoveRange(0, dispedCount);
				
				m_popedQueueCount += dispedCount;
			}
		}
	}
	
	/// <summary>
	/// スタンプウィンドウの表示変更通知処理
	/// </summary>
	void onStampDispChanged(bool disp)
	{
		if(this == null) {
			return;
		}
		
		// Only hiding acts: others' stamps are finished at once, while the local user's stamps
		// stay.
		if(disp) {
			return;
		}
		
		foreach(var stamp in m_stamps[(int)StampTarget.Other]) {
			// Pooled entries are skipped so ForcedFinish does not add them to the free list a
			// second time.
			if(stamp == null || m_freeList.Contains(stamp)) {
				continue;
			}
			stamp.ForcedFinish();
		}

		m_stamps[(int)StampTarget.Other].Clear();
	}
	
	void onStampReceived(float time, UserID account, StampID stamp)
	{
		if(this == null) {
			return;
		}
		
		// 自分の通知はすぐだす
		if(account == MatchCommon.Common.Data.UserID) {
			ShowStamp(new Request(){ StartTime = time, Account = account, Stamp = stamp });
		}
		else {
			// 数が多すぎたら捨てる
			if(m_pendingStamps.Count >= MaxStampCount) {
				return;
			}
			
			// キュー格納の前に起動時間順をソート
			Request newRequest = new Request(){ StartTime = time, Account = account, Stamp = stamp };
			// A request older than the last pending one goes before the first later one, and equal
			// times go after existing ones; the loop always finds a slot because the last entry is
			// later.
			if(m_pendingStamps.Count != 0 && time < m_pendingStamps[m_pendingStamps.Count - 1].StartTime) {
				// 開始位置を前から探す
				for(int i = 0; i < m_pendingStamps.Count; i++) {
					if(time < m_pendingStamps[i].StartTime) {
						m_pendingStamps.Insert(i, newRequest);
						break;
					}
				}
			}
			else {
				// 相手のものは表示を遅らせる
				m_pendingStamps.Add(newRequest);
			}
			
		}
	}
	
	void ShowStamp(Request request)
	{
		StampTarget target;
		Side side;
		if(MatchCommon.Common.Data.UserID == request.Account) {
			target = StampTarget.My;
			side = TeamTargetEx.GetSide(TeamTarget.Our);
		}
		else {
			target = StampTarget.Other;
			side = TeamTargetEx.GetSide(TeamTarget.Their);
		}
		
		// 各表示設定によって
		if(!MatchOption.Stamp(side)) {
			return;
		}
		
		// 無効なものをまとめて削除
		foreach(var stamps in m_stamps) {
			// Each stack is cut at its first null or inactive entry, dropping that entry and every
			// older one after it.
			for(int i = 0; i < stamps.Count; i += 1) {
				if(stamps[i] == null || !stamps[i].gameObject.activeSelf) {
					stamps.RemoveRange(i, stamps.Count - i);
					break;
				}
			}
		}

		// 最新のを描画
		GameObject newStampObj;
		Animator newStampAnim;
		MatchPanelStampComponent component;
		bool reuse = false;
		
		// 再利用リストを使う
		if(m_freeList.Count != 0) {
			// Reuse takes from the end of the pool, resets the position, moves the stamp to the
			// last sibling so it draws on top and restarts its animator in the "nop" state.
			component = m_freeList[m_freeList.Count - 1];
			m_freeList.RemoveAt(m_freeList.Count - 1);

			newStampObj = component.gameObject;
			newStampAnim = newStampObj.GetComponentInChildren<Animator>();
			
			newStampObj.transform.position = Vector3.zero;
			newStampObj.transform.SetAsLastSibling();
			newStampObj.SetActive(true);
			
			newStampAnim.enabled = true;
			newStampAnim.Play("nop");
			
			reuse = true;
		}
		else {
			// Once MaxStampCount instances exist, a stamp is shown only if one is in the pool.
			if(m_createdStampCount >= MaxStampCount) {
				return;
			}
			
			newStampObj = GameObject.Instantiate(StampPrefab);
			newStampAnim = newStampObj.GetComponentInChildren<Animator>();
			component = newStampObj.GetComponent<MatchPanelStampComponent>();

			// A prefab instance lacking an Animator or MatchPanelStampComponent is destroyed and
			// nothing is shown.
			if(newStampAnim == null || component == null) {
				GameObject.Destroy(newStampObj);
				return;
			}
			
			// false keeps the prefab's local layout instead of its world position.
			newStampObj.transform.SetParent(transform ,false);
			
			m_createdStampCount++;
			newStampAnim.enabled = true;
		}

		var lobj = MatchPanelMan.ValueBinder;
		// The shared binder is cleared before each bind so targets from the previous stamp do not
		// carry over.
		lobj.ResetAllTarget();
		lobj.SetTargetStamp(request.Account, request.Stamp);
		if(MatchOption.ShowStampSenderRole) {
			lobj.RoledName = true;
		}
		lobj.BindValue(newStampObj);
		
		// 再利用の場合はトランスフォーム初期化
		if(reuse) {
			component.Restart();
		}
		
		// 所属取得
		var accData = MatchCommon.Common.Data.GetAccountData(request.Account);
		var ms = MatchCommon.Common.Stats;
		var ownerTrans = MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(ms.BallPlayer));
		
		// Triggers left set from a previous use are cleared before the new side trigger is set.
		newStampAnim.ResetTrigger(_Rise);
		newStampAnim.ResetTrigger(_ShowRight);
		newStampAnim.ResetTrigger(_ShowLeft);
		
		switch(target) {
		case StampTarget.My:
			component.ShowLabel = false;
			var myStamps = m_stamps[(int)StampTarget.My];
			
			// 必ず左吹き出し
			newStampAnim.SetTrigger(_ShowLeft);

			// 一個目は座標を変更
			{
				var newPos = newStampObj.transform.position;
				newPos.z = 1.0f;
				newStampObj.transform.position = newPos;
			}
			
			// FreeList must be set here, because the stamp returns itself to it when its fade
			// ends.
			component.FreeList = m_freeList;
			component.SmoothTime = SmoothTime;
			myStamps.Insert(0, component);
			
			// 表示位置変更、移動、フェード開始
			for(int i = 1; i < myStamps.Count; i++) {
				component = myStamps[i];
				if(component == null || !component.gameObject.activeSelf) {
					myStamps.RemoveRange(i, myStamps.Count - i);
					break;
				}
				
				if(i == 1) {
					component.TargetPos += new Vector3(0, MoveUpYFirst, 0);
				}
				else if(i < MaxStampLogCount) {
					component.TargetPos += new Vector3(0, MoveUpY, 0);
				}
				
				// Rise アニメーションを発火
				if(i == 1) {
					// Rise goes to the Animator on the stamp's root object, found with
					// GetComponent, not the one the side trigger used.
					newStampAnim = component.gameObject.GetComponent<Animator>();
					newStampAnim.SetTrigger(_Rise);
				}

				// フェード開始
				if(i >= MaxStampLogCount) {
					component.StartFadeOut();
				}

			}
			
			break;

		// Mirrors the local case with a right-hand bubble and the sender label shown.
		case StampTarget.Other:
			component.ShowLabel = true;
			var otherStamps = m_stamps[(int)StampTarget.Other];
			
			// 必ず右吹き出し
			newStampAnim.SetTrigger(_ShowRight);

			// 一個目は座標を変更
			{
				var newPos = newStampObj.transform.position;
				newPos.z = 1.0f;
				newStampObj.transform.position = newPos;
			}
			component.FreeList = m_freeList;
			component.SmoothTime = SmoothTime;
			otherStamps.Insert(0, component);
			
			// 表示位置変更、移動、フェード開始
			for(int i = 1; i < otherStamps.Count; i++) {
				component = otherStamps[i];
				if(component == null || !component.gameObject.activeSelf) {
					otherStamps.RemoveRange(i, otherStamps.Count - i);
					break;
				}
				
				if(i == 1) {
					component.TargetPos += new Vector3(0, MoveUpYFirst, 0);
				}
				else if(i < MaxStampLogCount) {
					component.TargetPos += new Vector3(0, MoveUpY, 0);
				}
				
				// Rise アニメーションを発火
				if(i == 1) {
					newStampAnim = component.gameObject.GetComponent<Animator>();
					newStampAnim.SetTrigger(_Rise);
				}
				
				// フェード開始
				if(i >= MaxStampLogCount) {
					component.StartFadeOut();
				}
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Calls are removed unless MATCH_ENABLE_LOG is defined; the body is empty.
	/// </summary>
	[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
	void LOG(string fmt, params object[] args)
	{
	}
	
}

}
