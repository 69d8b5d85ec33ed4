/*
 * Shows the spinner together with the download view. The view is the simple one unless a
 * progress-bar view was reserved, and a reservation is used by exactly one Show and then cleared.
 * Hide stops both.
 */
namespace Ws
{
	/// <summary>
	/// 読み込み中表示.
	/// くるくるを出し、アセットバンドルのダウンロードがあればダウンロード表示も出す.
	/// ダウンロード表示は通常は簡易表示で、予約があれば次の 1 回だけ進捗バー付きにする.
	/// </summary>
	public class LoadIndicator
	{
		public static readonly LoadIndicator Instance = new LoadIndicator();

		int _complexRoughCount = 0;		// 0 なら簡易表示

		/// <summary>
		/// 次のダウンロード表示を進捗バー付きにする. roughCount はおおよその読み込み数(バーの最大値).
		/// </summary>
		public void ReserveNextDownloadingIsComplex( int roughCount )
		{
			_complexRoughCount = roughCount;
		}

		public void Show( SpinnerManager.PosType pos )
		{
			SpinnerManager.Instance.StartSpinner( pos, true );
			DownloadingViewController view = DownloadingViewManager.Instance.View;
			if( _complexRoughCount > 0 )
			{
				view.ShowComplex( _complexRoughCount );
				// Cleared so the next Show falls back to the simple view; reserving zero or below
				// also means the simple view.
				_complexRoughCount = 0;
			}
			else
			{
				view.ShowSimple();
			}
		}

		public void Hide()
		{
			SpinnerManager.Instance.StopSpinner();
			DownloadingViewManager.Instance.View.Hide();
		}
	}
}
