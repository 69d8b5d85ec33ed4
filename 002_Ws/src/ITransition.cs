/// <summary>
/// トランジション(登場/退場演出)を行うコンポーネントのインターフェース.
/// 完了は渡したイベントハンドラで通知する.
/// </summary>
public interface ITransition
{
	/// <summary>
	/// 登場前の状態にする.
	/// </summary>
	void InitAppear();

	/// <summary>
	/// 登場トランジション開始. 開始できなければ false.
	/// </summary>
	bool StartAppear(System.EventHandler<ITransitionEventArgs> ev);

	/// <summary>
	/// 退場トランジション開始. 開始できなければ false.
	/// </summary>
	bool StartDisappear(System.EventHandler<ITransitionEventArgs> ev);
}
