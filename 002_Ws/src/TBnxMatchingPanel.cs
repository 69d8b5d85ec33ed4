/*
 * Runs the matchmaking overlay: a mask and window plus two LWF animations, an earth and up to
 * MAX_RUNNER runner slots whose lit count follows RunnerNum. Open and Close each start a coroutine
 * and are ignored while _coroutineBusy, so calls can't overlap; IsExec turns true only after the
 * window finishes opening. Every frame, updateRunner moves runner slots toward RunnerNum, and
 * Close waits until no runner is mid-animation. Cancel, from the button or the back key, fires the
 * callback once until ResetCancel or the next Open.
 */
using static CSDEF;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using System.Linq;

/// <summary>
/// TBnx 対戦マッチング情報
/// </summary>
public class TBnxMatchingPanel : MonoBehaviour, IBackKeyMessage
{
	[SerializeField] private WindowAction _window;
	[SerializeField] private RectTransform _earthRoot;
	[SerializeField] private RectTransform _runnerRoot;
	[SerializeField] private Image _maskPanel;
	[SerializeField] private PopupBase _popup;

	private const int MAX_RUNNER = 11;

	//--------------------------------------------------
	private bool _coroutineBusy;
	private LWFObject _earthLwf;
	private LWFObject _runnerLwf;
	private RunnerState[] _runnerState = new RunnerState[MAX_RUNNER];
	private bool _canceled;
	private System.Action _cancelCallback;

	//----------------
	/// <summary>準備完了フラグ</summary>
	public bool IsActive { get; private set; }
	/// <summary>アクション完了フラグ</summary>
	public bool IsExec { get; private set; }
	/// <summary>走者人数</summary>
	public int RunnerNum { get; set; }

	//--------------------------------------------------

	private void Awake()
	{
		_maskPanel.gameObject.SetActive(false);
		_window.SetActive(false);
		_popup.SetBackKeyMessageTransferObject(gameObject);
	}

	private void Update()
	{
		updateRunner();
	}

	public void Open(System.Action cancelCallback)
	{
		if (!IsActive && !_coroutineBusy)
		{
			RunnerNum = 0;
			_canceled = false;
			_cancelCallback = cancelCallback;
			IsActive = true;
			IsExec = false;
			_coroutineBusy = true;
			StartCoroutine(openProc());
		}
	}

	public void Close()
	{
		if (IsActive && !_coroutineBusy)
		{
			IsExec = false;
			_coroutineBusy = true;
			StartCoroutine(closeProc());
		}
	}

	//----------------

	private void onLoadRunnerLwf(int lwfId, LWFObject obj)
	{
		// Each runner animation raises an event named like "player01End" for slot 0 when it
		// finishes; that event is the only thing that moves a slot from Run to On.
		for (int i = 0; i < MAX_RUNNER; i++)
		{
			var lbl = string.Format("player{0:d2}End", i + 1);
			var li = i;
			obj.lwf.AddEventHandler(lbl, (m, b) =>
			{
				_runnerState[li] = RunnerState.On;
			});
		}
		_runnerLwf = obj;
		for (int i = 0; i < MAX_RUNNER; i++)
		{
			runnerAction(i, RunnerState.Off);
		}
	}

	/// <summary>
	/// Slot 0 with Off plays movie "run1_off" under "_root.run_1"; Run uses "_play" and On uses
	/// "_wait".
	/// </summary>
	private void runnerAction(int runnerId, RunnerState state)
	{
		var movie = "run" + (runnerId + 1).ToString();
		var parent = "_root.run_" + (runnerId + 1).ToString();
		switch (state)
		{
			case RunnerState.Off:
				movie += "_off";
				break;
			case RunnerState.Run:
				movie += "_play";
				break;
			case RunnerState.On:
				movie += "_wait";
				break;
		}
		_runnerState[runnerId] = state;
		_runnerLwf.lwf.GotoAndPlayMovie(parent, movie);
	}

	private bool isRunning()
	{
		return _runnerState.Any(st => st == RunnerState.Run);
	}

	/// <summary>
	/// Assumes lit slots fill from index 0 up. Example: RunnerNum 3 with all slots Off sets slots 0
	/// to 2 to Run, and their end events make them On. If RunnerNum then drops to 1, slots 2 and 1
	/// go Off, highest first.
	/// </summary>
	private void updateRunner()
	{
		// Waits for the runner LWF load callback, because runnerAction uses _runnerLwf.
		if (IsActive && _runnerLwf != null)
		{
			// 走者アクション中は動かさない
			if (isRunning())
			{
				return;
			}

			var cur = _runnerState.Count(st => st == RunnerState.On);
			var trg = Mathf.Clamp(RunnerNum, 0, MAX_RUNNER);
			if (cur < trg)
			{
				for (int i = cur; i < trg; i++)
				{
					runnerAction(i, RunnerState.Run);
				}
			}
			else if (cur > trg)
			{
				for (int i = cur - 1; i >= trg; i--)
				{
					runnerAction(i, RunnerState.Off);
				}
			}
		}
	}

	//--------------------------------------------------

	private IEnumerator openProc()
	{
		_maskPanel.gameObject.SetActive(true);

		// The LWFs are created only on the first open and reused after that, since Close never
		// clears them.
		if (_earthLwf == null)
		{
			LWFLoader.CreateLWF(_earthRoot,
				"ws/menu/match/common/menu_match_common",
				"Match_ani_tour_matching_lwf",
				"Match_ani_tour_matching_info",
				0, null, (id, obj) => { _earthLwf = obj; });
		}
		if (_runnerLwf == null)
		{
			LWFLoader.CreateLWF(_runnerRoot,
				"ws/menu/match/tb/menu_match_tb_eleven_match",
				"Match_eff_vs22_gauge01_lwf",
				"Match_eff_vs22_gauge01_info",
				0, null, onLoadRunnerLwf);
		}

		_window.Open();
		yield return new WaitWhile(() => _window.IsBusy);

		IsExec = true;
		_coroutineBusy = false;
	}

	private IEnumerator closeProc()
	{
		// Lets any running runner animation finish, so no slot is left stuck in Run.
		yield return new WaitWhile(() => isRunning());

		_window.Close();
		yield return new WaitWhile(() => _window.IsBusy);

		_maskPanel.gameObject.SetActive(false);
		IsActive = false;
		_coroutineBusy = false;
	}

	//--------------------------------------------------

	/// <summary>
	/// キャンセルボタン押下
	/// </summary>
	public void OnCancelButtonClicked()
	{
		// Guards against a double tap or a repeated back key invoking the callback twice.
		if (!_canceled)
		{
			USnd.AudioManager.Play(SoundManager.SE_CANCEL);
			_canceled = true;
			_cancelCallback();
		}
	}

	/// <summary>
	/// キャンセルボタンフラグ解除
	/// </summary>
	public void ResetCancel()
	{
		if (_canceled)
		{
			_canceled = false;
		}
	}

	//----------------
	void IBackKeyMessage.OnBackKeyRecieved()
	{
		OnCancelButtonClicked();
	}

	//--------------------------------------------------
	//内部定義

	private enum RunnerState
	{
		Off,
		Run,
		On,
	}
}
