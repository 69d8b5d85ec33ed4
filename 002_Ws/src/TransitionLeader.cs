/*
 * Coordinates the appear and disappear transitions of the ITransition components on the
 * GameObjects in TargetList, and reports a single completion after all of them and any outstanding
 * busy holds have finished. A start call does the following: it sends a Start-timing message on
 * this object, records the action and its completion handler, starts each target's single
 * ITransition with onActionCompleteFromWorker as its callback, and keeps the workers that started
 * in a per-action set. Workers leave the set as they report back. When the set is empty, or when
 * the last SetBusy(false) arrives, completeDelegateCall sends the Complete-timing message and
 * fires the handler once. The listed CanvasGroups are locked through a counter while a disappear
 * runs and unlocked when an appear completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// トランジションリーダ
/// 子オブジェクトのトランジションを制御し、終わりのタイミングを検出をおこなう
/// </summary>
public class TransitionLeader : MonoBehaviour, ITransition {
	// --------------------------------------------------------------
	// 定数
	// --------------------------------------------------------------
	public const int MaxActType = 2;


	// --------------------------------------------------------------
	// static変数
	// ---------------------------------------------------------------
	public static System.Action<string, System.Action<bool>> callbackExecBeforeChangeScene = null;


	// --------------------------------------------------------------
	// インスペクタ上から設定する変数
	// --------------------------------------------------------------
	[SerializeField]
	private List<CanvasGroup>	CanvasGroupList = new List<CanvasGroup>();

	[SerializeField]
	public List<GameObject>	TargetList = new List<GameObject>();


	// --------------------------------------------------------------
	// 通常メンバ変数
	// --------------------------------------------------------------
	private int canvasGroupInactiveCount = 0;

	#region // トランジション関係
	/// <summary>
	/// Index 0 holds workers still running an appear and index 1 holds those running a disappear; a
	/// worker leaves its set when it reports completion.
	/// </summary>
	private HashSet<ITransition>[] workerDic = new HashSet<ITransition>[MaxActType] { new HashSet<ITransition>(), new HashSet<ITransition>()};
	/// <summary>
	/// The action in progress; None means no completion is pending, so completeDelegateCall does
	/// nothing.
	/// </summary>
	private Transition.Action nowAction = Transition.Action.None;
	#endregion

	#region 処理Busy判定
	private bool isLoading = false;
	/// <summary>
	/// Counts SetBusy(true) calls not yet matched by SetBusy(false); while it is nonzero,
	/// completion is held back even if every worker has finished.
	/// </summary>
	private uint busyCount = 0;
	#endregion
	// === ITransition用プロパティ&パブリックメソッド ==============

	#region ITransition interface

	public event System.EventHandler<ITransitionEventArgs> onCompleteEventHandler;

	public bool Enabled {
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>
	/// Busyをセットする
	/// </summary>
	/// <param name="busy"></param>
	public void SetBusy(bool busy) {
		if (busy) {
			++busyCount;
		}else{
			--busyCount;
			// Releasing the last busy hold fires the deferred completion, but only when neither
			// worker set has anything left. For example, if all workers finish while busyCount is
			// 1, the completion waits until SetBusy(false) brings it to 0.
			if (busyCount == 0 && workerDic[0].Count == 0 && workerDic[1].Count == 0) {
				completeDelegateCall();
			}
		}
	}

	/// <summary>
	/// trueならBusyカウントが0以上
	/// </summary>
	public bool IsBusy {
		get { return busyCount != 0;}
	}

	/// <summary>
	/// trueならStartされている
	/// </summary>
	public bool IsStarted { get; private set; }

	/// <summary>
	/// ローディング中フラグ
	/// </summary>
	public bool IsLoading {
		get { return isLoading; }
		set {
			isLoading = value;
			if (isLoading) {
				// Shows the shared load indicator centred on screen while loading, and hides it
				// when the flag is cleared.
				LoadIndicator.Instance.Show(Ws.SpinnerManager.PosType.Center);
			} else {
				LoadIndicator.Instance.Hide();
			}
		}
	}
	#endregion

	// --------------------------------------------------------------
	// unityイベント
	// --------------------------------------------------------------
	private void Start() {
		IsStarted = true;
	}

	// === 通常プライベートメソッド ==============================
	/// <summary>
	/// トランジション完了コールバック呼び出し
	/// </summary>
	private void completeDelegateCall()
	{
		// Takes effect at most once per started action, because it needs a pending action and no
		// busy hold, and it resets nowAction to None at the end; later calls are ignored until the
		// next start.
		if (nowAction != Transition.Action.None && !IsBusy) {
			ITransitionEventArgs args = new ITransitionEventArgs();
			args.Action	= nowAction;
			args.Timing	= Transition.Timing.Complete;
			transitionLeaderEventCall(args);
			// 完了コールバックを呼び出してクリア
			if (onCompleteEventHandler != null) {
				onCompleteEventHandler(this,args); 
				// The handler is one-shot; each new start call installs its own.
				onCompleteEventHandler = null;
			}
			// Only a completed appear unlocks the canvas groups, balancing the lock taken by a
			// disappear or by InitAppear; a finished disappear leaves them locked.
			if (nowAction == Transition.Action.Appear){
				// インタラクティブ可に変更
				setAllCanvasGroupInteractable(true);
			}
			nowAction = Transition.Action.None;
		}
	}

	/// <summary>
	/// 終了したワーカーからのコールバック
	/// </summary>
	/// <param name="sender">ITransition-EventSender</param>
	/// <param name="args">イベント引数</param>
	private void onActionCompleteFromWorker(object sender, ITransitionEventArgs args)
	{
		// 終了したワーカーをリストから削除
		int index = (args.IsAppear()) ? 0 : 1;
		// The set index comes from the action carried in the worker's event args, and reports from
		// workers not in that set are ignored.
		ITransition senderWorker = sender as ITransition;
		if (workerDic[index].Contains(senderWorker)) {
			workerDic[index].Remove(senderWorker);
			// 終了ワーカーが無くなったら、全ワーカーの終了を検出!
			if (workerDic[index].Count == 0) {
				completeDelegateCall();
			}
		}
	}

	private bool startAction(Transition.Action act,System.EventHandler<ITransitionEventArgs> ev)
	{
		// A disabled leader starts nothing, leaves its state untouched and returns false.
		if (!enabled) {
			return false;
		}
		// トランジション制御リストに入っている全てのトランジション開始!
		ITransitionEventArgs args = new ITransitionEventArgs();
		args.Action	= act;
		args.Timing	= Transition.Timing.Start;
		transitionLeaderEventCall(args);
		// Replaces any handler left from a previous action without calling it.
		this.onCompleteEventHandler = ev;
		nowAction = act;
		// 開始時にインタラクティブを不可に変更
		if (act == Transition.Action.Disappear){
			setAllCanvasGroupInteractable(false);
		}
		int actIdx		= (act == Transition.Action.Appear) ? 0 : 1;
		// Clearing the set drops workers from an earlier run of the same action, so their reports
		// no longer count towards this one.
		workerDic[actIdx].Clear();
		foreach(GameObject gameObj in TargetList) {
			if (gameObject.Equals(gameObj)) {
				Debug.LogError("TransitionLeaderの制御対象GameObjectに自分自身が登録されている");
				continue;
			}
			// Each target must carry exactly one ITransition: targets with none are skipped
			// silently, while self-references and targets with several such components are logged
			// and skipped.
			ITransition[] transitionArray = gameObj.GetComponents<ITransition>();
			if (transitionArray.Length == 0) continue;
			if (transitionArray.Length > 1) {
				Debug.LogError("一つのGameObjectに対して複数個のITransitionコンポーネントが登録されている");
				continue;
			}
			ITransition worker = transitionArray[0];
			bool isSuccess = false;
			switch(nowAction) {
				case Transition.Action.Appear	:
					isSuccess = worker.StartAppear(onActionCompleteFromWorker);
					break;
				case Transition.Action.Disappear:
					isSuccess = worker.StartDisappear(onActionCompleteFromWorker);
					break;
			}
			// 開始に成功したワーカーをDictionanryに登録
			if (isSuccess) {
				// Only workers whose start returned true are awaited, because completion is
				// detected when this set becomes empty.
				workerDic[actIdx].Add(worker);
			}
		}
		// アクティブじゃなかったり、制御オブジェクトがいなかったら強制的に終了する
		if (workerDic[actIdx].Count == 0) {
			// With no started worker the action completes at once, unless a busy hold defers it
			// until SetBusy(false).
			completeDelegateCall();
		}
		// Returns false if the action already completed synchronously (nowAction was reset to
		// None), and true while completion is still pending.
		return nowAction != Transition.Action.None;
	}
	
	private void transitionLeaderEventCall(ITransitionEventArgs args) {
		// Sends the Start or Complete timing to every component on this GameObject that has an
		// onTransitionLeaderEventCall method; having no receiver is not an error.
		gameObject.SendMessage("onTransitionLeaderEventCall", args, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// 全てのキャンバスグループのインタラクティブを切り替える
	/// </summary>
	/// <param name="enable"></param>
	private void setAllCanvasGroupInteractable(bool enable)
	{
		if (enable) {
			// Each disable adds a lock and each enable removes one, so the groups become
			// interactable only once every lock is released. For example, two disables followed by
			// one enable leave the count at 1 and the groups still locked.
			if (canvasGroupInactiveCount > 0) {
				--canvasGroupInactiveCount;
			} else {
				Debug.LogError("TransitionLeader's canvasGroupInactiveCount is negative value!!");
			}
		}else{
			++canvasGroupInactiveCount;
		}
		bool interactable = enable && (canvasGroupInactiveCount == 0);
		foreach (CanvasGroup group in CanvasGroupList) {
			// 一度切り替えてgroupのインタラクティブの更新メソッドが動くようにする
			group.interactable = !(group.interactable);
			// 改めて設定をする
			group.interactable = interactable;
		}
	}

	/// <summary>
	/// シーン遷移前に呼ばれる処理
	/// </summary>
	/// <param name="sceneName">シーン名</param>
	/// <param name="callback">実行側で値をフックする際に使う</param>
	public static IEnumerator ExecBeforeChangeScene(string sceneName, System.Action<bool> callback)
	{
		bool isExecEnd = false;
		bool isChangeScene = true;

		// Without a hook the scene change goes ahead with true immediately. With a hook, the
		// coroutine waits until the hook calls its continuation and then passes that flag on, so a
		// hook that never calls the continuation keeps this coroutine waiting.
		if (callbackExecBeforeChangeScene != null) {
			callbackExecBeforeChangeScene(
				sceneName,
				(bool flag) => {
					isChangeScene = flag;
					isExecEnd = true;
				}
			);

			yield return new WaitWhile(() => {
				return !isExecEnd;
			});
		}

		callback(isChangeScene);
		yield break;
	}

	#region インターフェイスメソッド

	/// <summary>
	/// インタラクティブの有効無効
	/// 画面遷移が可能かどうかを指定する場合等に使用。
	/// </summary>
	/// <param name="enable">true:遷移可</param>
	public void SetInteractable(bool enable) {
		// Uses the same lock counter, so SetInteractable(true) unlocks the groups only after every
		// earlier false has been matched.
		setAllCanvasGroupInteractable(enable);
	}

	/// <summary>
	/// Takes a lock on the canvas groups that a completed appear later releases, and puts each
	/// target's transition into its pre-appear state without starting it.
	/// </summary>
	public void InitAppear()
	{
		if (!enabled) {
			return;
		}
		// インタラクティブを不可にする
		setAllCanvasGroupInteractable(false);
		// トランジション制御リストに入っている全てのトランジションの登場を初期化する
		foreach(GameObject gameObj in TargetList) {
			if (gameObject.Equals(gameObj)) {
				Debug.LogError("TransitionLeaderの制御対象GameObjectに自分自身が登録されている");
				continue;
			}
			ITransition[] transitionArray = gameObj.GetComponents<ITransition>();
			if (transitionArray.Length > 1) {
				Debug.LogError("一つのGameObjectに対して複数個のITransitionコンポーネントが登録されている");
				continue;
			}
			ITransition worker = transitionArray[0];
			worker.InitAppear();
		}
	}
	/// <summary>
	/// 登場トランジション開始
	/// </summary>
	public bool StartAppear()
	{
		return StartAppear(null);
	}
	/// <summary>
	/// 登場トランジション開始
	/// </summary>
	public bool StartAppear(System.EventHandler<ITransitionEventArgs> ev)
	{
		return startAction(Transition.Action.Appear, ev);
	}
	
	/// <summary>
	/// 退場トランジション開始
	/// </summary>
	public bool StartDisappear()
	{
		return StartDisappear(null);
	}
	
	/// <summary>
	/// 退場トランジション開始
	/// </summary>
	public bool StartDisappear(System.EventHandler<ITransitionEventArgs> ev) {
		return startAction(Transition.Action.Disappear, ev);
	}

	/// <summary>
	/// 登場トランジションを途中切り上げ
	/// </summary>
	public void SkipAppear() {}
	
	/// <summary>
	/// 退場トランジションを途中切り上げ
	/// </summary>
	public void SkipDisappear() {}
	#endregion
}
