namespace Ws
{
	/// <summary>
	/// シーン終了時の処理をオブジェクトで実施する場合に実装するインターフェース.
	/// 本インターフェースをポーズメニューのブール戻り値を返すメソッド(SampleMenuObject::Finish 等)に登録すれば、
	/// カットイン表示等の演出処理を行う場合に使用可能.
	/// </summary>
	public interface IScenePreEnd
	{
		/// <summary>
		/// 終了処理を実行中の判定.
		/// 本メソッドはポーズメニューメソッドが終了判定を返した際に待機判定を行われるので
		/// 終了処理中の場合は true を返し、ポーズメニユーを待機させる.
		/// </summary>
		/// <returns>true：終了処理中</returns>
		bool IsBusy();

		/// <summary>
		/// 終了処理を呼び出す.
		/// 本メソッドはポーズメニューメソッドが終了判定を返した際に実行し、必要があれば終了演出処理
		/// 用のメソッドを実行する.
		/// </summary>
		/// <returns>true：シーン終了、false：まだ終了していない</returns>
		bool Exec();
	}
}
