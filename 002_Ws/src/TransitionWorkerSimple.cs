/*
 * Animates its own GameObject in and out with iTween across up to three channels: a position
 * offset from the captured base position, a scale relative to the captured base scale, and
 * CanvasGroup alpha. Each channel has an ITwInfo holding one parameter set for appearing
 * (values[0]) and one for disappearing (values[1]). A start call launches one value tween per
 * enabled channel with a positive duration, running 0 to 1 for an appear or 1 to 0 for a
 * disappear, and counts these tweens in iTweenExecCount. Per-frame callbacks map each tween value
 * through updateParam, and the completion handler fires once the count drops back to zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シンプルトランジションワーカークラス
/// </summary>
public class TransitionWorkerSimple : MonoBehaviour,ITransition
{
	// === class,struct,enum =====================================
	#region // class,struct,enum
    public enum TargetType {
		Trans = 0, 	//トランスフォーム
		Scale = 1,	//スケール
		Alpha,		//アルファ
	};

	/// <summary>
	/// Matches the three TargetType members.
	/// </summary>
	public const int TARGET_TYPE_NUM = 3;

	/// <summary>
	/// Settings for one channel in one direction: value is the starting offset or scale for an
	/// appear, or the ending one for a disappear; sec is the tween length, and a value of 0 or less
	/// skips the channel in that direction.
	/// </summary>
	[System.Serializable]
	public sealed class ITwParam
	{
		[SerializeField]
		public Vector2 value;
		public float sec = DEFAULT_SEC;
		public iTween.EaseType ease = DEFAULT_EASE;
		public ITwParam(Vector2 initValue)
		{
			value = initValue;
		}
	}

	/// <summary>
	/// Per-channel settings: enable switches the channel on, values[0] applies to appearing and
	/// values[1] applies to disappearing.
	/// </summary>
	[System.Serializable]
	public sealed class ITwInfo
	{
		public string name;
		public bool enable;

		[SerializeField]
		public ITwParam[] values = new ITwParam[2];

		public ITwInfo(string initName) {
			name = initName;
			values[0] = new ITwParam(Vector2.zero);
			values[1] = new ITwParam(Vector2.zero);
		}

		public ITwInfo(string initName,Vector2 initValue) {
			name = initName;
			values[0] = new ITwParam(initValue);
			values[1] = new ITwParam(initValue);
		}
	}
	#endregion

	// === 定数 =============
	#region // 定数
	private const float DEFAULT_SEC					= 1.0f;
	private const iTween.EaseType DEFAULT_EASE		= iTween.EaseType.linear;
	#endregion

	// --------------------------------------------------------------
	// インスペクタ上から設定する変数
	// --------------------------------------------------------------
	#region // インスペクタから設定する変数
	[SerializeField]
	private bool autoInit = false;
	
	/// <summary>
	/// Position offsets default to zero and scale endpoints default to one; the alpha channel
	/// ignores its values and uses the tween value directly.
	/// </summary>
	[SerializeField]
	private ITwInfo transInfo = new ITwInfo("Trans",Vector2.zero);
	[SerializeField]
	private ITwInfo scaleInfo = new ITwInfo("Scale",Vector2.one);
	[SerializeField]
	private ITwInfo alphaInfo = new ITwInfo("Alpha");

	#endregion

	// --------------------------------------------------------------
	// 通常メンバ変数
	// --------------------------------------------------------------
	#region // 通常メンバ変数
	private bool		initSetup = false;

	/// <summary>
	/// The base pose, captured once; position offsets and scales are applied relative to it.
	/// </summary>
	private Vector2		initLocalPos;
	private Vector2		initLocalScale;

	private Transition.Action	nowAction = Transition.Action.None;

	/// <summary>
	/// Number of channel tweens started but not yet completed; while it is nonzero, both start
	/// methods refuse.
	/// </summary>
	private int			iTweenExecCount = 0;
	#endregion

	// --------------------------------------------------------------
	// unityイベント
	// --------------------------------------------------------------
	#region // unityイベント
	void Start() {
		// 初期パラメータを取っておく
		setupInitParam();

		// auto初期化モードならパラメータ更新しておく
		if (autoInit) {
			// Places the object in the starting pose of an appear (rate 0) before any transition
			// is started.
			updateParam(0.0f,true);
		}
	}	
	#endregion

	// === 通常パブリックメソッド ==============================

	/// <summary>
	/// TransitionのTargetType情報取得
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <returns>成功した場合、指定したTargetTypeの情報。失敗した場合はnull。</returns>
	public ITwInfo GetTargetTypeInfo(TargetType type) {
		switch(type) {
			case TargetType.Trans	: return transInfo;
			case TargetType.Scale	: return scaleInfo;
			case TargetType.Alpha	: return alphaInfo;
		}
		return null;
	}
	
	// === 通常プライベートメソッド ==============================
	/// <summary>
	/// 初期パラメータ設定
	/// </summary>
	private void setupInitParam()
	{
		// 既に設定していればしない
		if (initSetup) {
			// Capturing the base pose only once keeps it from absorbing an offset or scale that a
			// transition has already applied.
			return;
		}
		initSetup = true;
		// トランスフォームを取得!
		RectTransform rect2D = GetComponent<RectTransform>();
		if (rect2D != null) {
			initLocalPos	= rect2D.localPosition;
			initLocalScale	= rect2D.localScale;
		}else{
			initLocalPos	= transform.localPosition;
			initLocalScale	= transform.localScale;
		}
	}

	private void updateParam(float rate,bool isAppear)
	{
		updateParam(TargetType.Trans,rate,isAppear);
		updateParam(TargetType.Scale,rate,isAppear);
		updateParam(TargetType.Alpha,rate,isAppear);
	}

	/// <summary>
	/// 指定したTargetTypeのパラメータを指定したレートで更新する
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="rate">レート</param>
	private void updateParam(TargetType type,float rate,bool isAppear)
	{
		setupInitParam();
		// Disappear tweens run their value from 1 down to 0, so 1 - rate converts that value into
		// progress from 0 to 1 for the lerps below.
		float appearRate = Mathf.Clamp01(1.0f - rate);

		// 設定情報を取得する
        ITwInfo info = GetTargetTypeInfo(type);
		if (info == null || !info.enable) {
			return;
		}
		switch(type) {
			case TargetType.Trans	: {
			    // An appear moves the offset from values[0] to zero as rate rises, and a disappear
			    // moves it from zero to values[1] as progress rises. For example, a disappear with
			    // values[1] = (0, 100) and rate 0.25 gives progress 0.75 and an offset of (0, 75)
			    // from the base position.
			    Vector2 posLow		= (isAppear) ? info.values[0].value : Vector2.zero;
			    Vector2 posHigh		= (isAppear) ? Vector2.zero         : info.values[1].value;
			    float posRate		= (isAppear) ? rate                 : appearRate;
				Vector2 newPos		= Vector2.Lerp(posLow,posHigh,posRate);
				// 座標更新!
				RectTransform rect2D = GetComponent<RectTransform>();
				if (rect2D != null) {
					rect2D.localPosition = initLocalPos + newPos;
				}else{
					transform.localPosition = initLocalPos + newPos;
				}
				break;
			} case TargetType.Scale	: {
                // Scale follows the same scheme, with the captured base scale in place of the zero
                // offset; z is always set to 1.
                Vector2 scaleLow	= (isAppear) ? info.values[0].value : initLocalScale;
			    Vector2 scaleHigh	= (isAppear) ? initLocalScale       : info.values[1].value;
			    float scaleRate		= (isAppear) ? rate                 : appearRate;
				Vector2 newScale	= Vector2.Lerp(scaleLow,scaleHigh,scaleRate);
				// スケール更新!
				RectTransform rect2D = GetComponent<RectTransform>();
				if (rect2D != null) {
					rect2D.localScale = new Vector3(newScale.x,newScale.y,1.0f);
				}else{
					transform.localScale = new Vector3(newScale.x,newScale.y,1.0f);
				}
				break;
			} case TargetType.Alpha	: {
				CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
				if (canvasGroup != null) {
					// Alpha follows the raw rate in both directions, so an appear fades from 0 to
					// 1 and a disappear from 1 to 0; without a CanvasGroup this channel does
					// nothing.
					canvasGroup.alpha = rate;
				}
				break;
			}
		}
	}

	/// <summary>
	/// TargetTypeのiTween用のセットアップを行う
	/// </summary>
	/// <param name="isAppear">true:登場</param>
	private void setupTween(TargetType type,bool isAppear)
	{
		// 設定情報を取得
        ITwInfo info = GetTargetTypeInfo(type);
		if (info == null || !info.enable) {
			return;
		}

		int targetIndex;
		float from,to;
		string actName;
		if (isAppear) {
			targetIndex = 0; from = 0.0f; to = 1.0f; actName = "Appear";
		}else{
			targetIndex = 1; from = 1.0f; to = 0.0f; actName = "Disappear";
		}
		// A zero or negative duration leaves this channel out of the transition in that direction,
		// and it is not counted.
		if (info.values[targetIndex].sec <= 0) {
			return;
		}
		
		++iTweenExecCount;
		// iTween calls these methods by name on this GameObject, so the names must match the
		// private callbacks below, such as onUpdateAppearTrans and onCompleteAppear.
		string updateMethodName		= "onUpdate"+ actName + type.ToString();
		string onCompleteFunc		= "onComplete"+ actName;
		float sec					= info.values[targetIndex].sec;
		Hashtable hashTable = iTween.Hash(	"from", from,
											"to", to,
											"time", sec,
											"onupdate", updateMethodName,
											"oncomplete", onCompleteFunc,
											"easetype", info.values[targetIndex].ease.ToString());
		iTween.ValueTo(gameObject,hashTable);
		// Snaps the channel to the tween's starting value at once, so the object does not keep its
		// old pose before the first update.
		updateParam(type,from,isAppear);
	}

	/// <summary>
	/// トランジションのiTween用のセットアップを行う
	/// </summary>
	/// <param name="isAppear">true:登場</param>
	private bool setupTween(bool isAppear)
	{
		setupTween(TargetType.Trans,isAppear);
		setupTween(TargetType.Scale,isAppear);
		setupTween(TargetType.Alpha,isAppear);
		// True if at least one channel tween was started; the start methods call this only when
		// the count was zero beforehand.
		return (iTweenExecCount != 0);
	}

	#region // iTween用のコールバック
	private void onUpdateAppearTrans(float rate)	{ updateParam(TargetType.Trans,rate,true);	}
	private void onUpdateDisappearTrans(float rate)	{ updateParam(TargetType.Trans,rate,false);	}
	private void onUpdateAppearScale(float rate)	{ updateParam(TargetType.Scale,rate,true);	}
	private void onUpdateDisappearScale(float rate)	{ updateParam(TargetType.Scale,rate,false);	}
	private void onUpdateAppearAlpha(float rate)	{ updateParam(TargetType.Alpha,rate,true);	}
	private void onUpdateDisappearAlpha(float rate)	{ updateParam(TargetType.Alpha,rate,false);	}

	/// <summary>
	/// 登場終了
	/// </summary>
	private void completeAction(bool isAppear)
	{
		// Each channel tween reports here once; the handler fires only for the last one, after
		// which nowAction and the handler are cleared.
		--iTweenExecCount;
		// 最後のiTweenが完了した時のみコールバック!
		if (iTweenExecCount == 0 && onCompleteEventHandler != null) {
			ITransitionEventArgs args = new ITransitionEventArgs();
			args.Action = nowAction;
			// イベント呼び出し
			onCompleteEventHandler(this,args);
			// フェードが終了したので、リスナをクリア
			nowAction = Transition.Action.None;
			onCompleteEventHandler = null;
		}
	}

	/// <summary>
	/// 登場終了
	/// </summary>
	private void onCompleteAppear()
	{
		completeAction(true);
	}

	/// <summary>
	/// 退場終了
	/// </summary>
	private void onCompleteDisappear()
	{
		completeAction(false);
	}
	#endregion

	#region // ITransitionインターフェイスメソッド
	// === ITransition用プロパティ&パブリックメソッド ==============
	public event System.EventHandler<ITransitionEventArgs> onCompleteEventHandler;

	public bool Enabled {
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>
	/// 登場遷移初期化
	/// </summary>
	public void InitAppear()
	{
		// Applies the starting pose of an appear without starting any tweens.
		updateParam(0.0f,true);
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
		// Refuses while any tween from an earlier start is still running, or while the component
		// is disabled.
		if (iTweenExecCount != 0 || !enabled) {
			return false;
		}
		// Clearing the handler and action first means a start that finds no channel to tween
		// leaves none behind and returns false, and TransitionLeader then does not wait for this
		// worker.
		onCompleteEventHandler = null;
		nowAction = Transition.Action.None;
		if (setupTween(true)) {
			onCompleteEventHandler = ev;
			nowAction = Transition.Action.Appear;
			return true;
		}
		return false;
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
		if (iTweenExecCount != 0 || !enabled) {
			return false;
		}
		onCompleteEventHandler = null;
		nowAction = Transition.Action.None;
		if (setupTween(false)) {
			onCompleteEventHandler = ev;
			nowAction = Transition.Action.Disappear;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 登場トランジションを途中切り上げ
	/// </summary>
	public void SkipAppear() {
		// Jumps straight to the final appear pose (rate 1).
		updateParam(1.0f,true);
	}
	
	/// <summary>
	/// 退場トランジションを途中切り上げ
	/// </summary>
	public void SkipDisappear() {
		// Rate 0 with isAppear false is the end of a disappear: the full values[1] offset and
		// scale, and alpha 0.
		updateParam(0.0f,false);
	}
	#endregion
}
