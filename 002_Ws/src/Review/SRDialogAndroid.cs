/*
 * A review request dialog. Its write-review button records the current JST time as the review date
 * and passes two server URLs to ReviewPlugin. Its close button, also reached by the back key,
 * closes the dialog. _IsClick blocks repeated taps, and both buttons are ignored while a web view
 * is open.
 */
using UnityEngine;
using System.Collections;

namespace Review
{
	/// <summary>
	/// ダイアログメニュー.
	/// 
	/// WEBViewのみのダイアログ
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class SRDialogAndroid : DialogBase
	{
        bool _IsClick;

		/// <summary> 初期化 </summary>
		public override IEnumerator Init()
		{
			yield return base.Init();
		}

		public override void OpenPreProcess()
		{
			this._IsClick = false;

			base.OpenPreProcess();
		}

		/// <summary> 開く処理 </summary>
		public override IEnumerator OpenPostProcess()
		{
			yield return base.OpenPostProcess();
		}

		/// <summary>
		/// プレイストアで評価ボタンタップ
		/// </summary>
		public void OnClickWriteReview()
		{
			if ( this.IsClick() )
			{
				return;
			}
			this._IsClick = true;
			USnd.AudioManager.Play( Ws.SoundManager.SE_OK );

			SRLocalDataManager.GetInstance().UpdateDateReview( Ws.WTTime.GetNowJST() );

			ReviewPlugin.Instance.Review( Ws.Net.ServerUrl.Apl, Ws.Net.ServerUrl.Ggl );
			// The flag is cleared right after Review returns, so a later tap works again while the
			// dialog stays open.
			this._IsClick = false;
		}

		/// <summary>
		/// とじるボタンタップ
		/// </summary>
		public void OnClickClose()
		{
			if ( this.IsClick() )
			{
				return;
			}
			this._IsClick = true;
			USnd.AudioManager.Play( Ws.SoundManager.SE_OK );
			this.StartCoroutine( this.ClickClose() );
		}

		private IEnumerator ClickClose()
		{
			yield return this.Close( true );
		}

		private bool IsClick()
		{
			return this._IsClick || WebViewManager.IsWebViewOpen();
		}

		/// <summary> 戻る処理 </summary>
		protected override void OnBackKey()
		{
			this.OnClickClose();
		}
	}
}
