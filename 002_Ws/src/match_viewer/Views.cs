/*
 * Keeps a static registry of view controllers and switches which one is active, with a short
 * back-navigation history. ChangeView and ChangeController turn on one controller (or each one
 * that holds the view) and turn the rest off, push the shown view onto the history and highlight
 * that controller's link label. BackView and ReloadView replay entries from the history.
 * Controllers must be registered before switching, and their list position is treated as their
 * ControllerName.
 */
namespace match_viewer
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// 各View
	/// </summary>
	public class Views
	{
		public enum ControllerName
		{
			AI,
			FORMATION,
			MATCH
			// 必要ならここにコントローラー追加していく
		}

		public enum ViewName
		{
			INVALID = -1,

			AI_DUMP,
			FORMATION_VIEW,
			FORMATION_PLAYER,
			FORMATION_PLAN,
			FORMATION_ROLE,
			MATCH
			// 必要なViewを追加していく
		}

		/// <summary>
		/// Pushing an eleventh entry drops the oldest one, so BackView can only step back through
		/// the last ten views.
		/// </summary>
		private static readonly int HISTORY_MAX = 10;

		private static List< ViewControllerBase > mControllers = new List< ViewControllerBase >();

		private static List< ViewName > mHistory = new List< ViewName >();

		private static Dictionary< ControllerName, Text > mLinkLabels = new Dictionary< ControllerName, Text >();

		/// <summary>
		/// コントローラー登録
		/// </summary>
		public static void Register( ViewControllerBase controller, Text linkLabel = null )
		{
			// A controller that is already registered is ignored, so its label is not replaced on
			// a second call.
			if( mControllers.Contains( controller ) ) return;

			mControllers.Add( controller );
			
			if( linkLabel != null )
			{
				// The label is keyed by the controller's own name, and a later controller with the
				// same name overwrites it.
				mLinkLabels[ controller.GetControllerName() ] = linkLabel;
			}
		}

		/// <summary>
		/// Resets the controllers, history and labels together, so Register must be called again
		/// before any switching.
		/// </summary>
		public static void Clear()
		{
			mControllers.Clear();
			mHistory.Clear();
			mLinkLabels.Clear();
		}

		/// <summary>
		/// ビュー切り替え
		/// </summary>
		public static void ChangeView( ViewName viewName )
		{
			// 全部のコントローラーを見て、対象のビューをもっていたらアクティブに
			for( int i = 0; i < mControllers.Count; ++i )
			{
				var controller = mControllers[ i ];

				// Every controller holding the view is activated, and each match pushes its own
				// history entry.
				if( controller.ContainsView( viewName ) )
				{
					PushHistory( viewName );
					controller.gameObject.SetActive( true );
					controller.OnChange( viewName );

					// The label is chosen by casting the list position to ControllerName, so the
					// registration order must follow the enum order for the right label to turn
					// red.
					EnableLinkLabel( (ControllerName)i );
				}
				else
				{
					controller.gameObject.SetActive( false );
				}
			}
		}

		/// <summary>
		/// コントローラー切り替え
		/// どのViewが選ばれているかは履歴のcurrentに従う
		/// </summary>
		public static void ChangeController( ControllerName index )
		{
			for( int i = 0; i < mControllers.Count; ++i )
			{
				var controller = mControllers[ i ];

				// The controller is chosen by list position, and the view comes from that
				// controller's CurrentView rather than from the history.
				if( i == (int)index )
				{
					PushHistory( controller.CurrentView.GetViewName() );
					controller.gameObject.SetActive( true );
					controller.OnChange( controller.CurrentView.GetViewName() );

					EnableLinkLabel( index );
				}
				else
				{
					controller.gameObject.SetActive( false );
				}
			}
		}

		/// <summary>
		/// バックボタン
		/// </summary>
		public static void BackView()
		{
			// Needs at least two entries. With history [A, B, C], the first pop leaves [A, B], B
			// is read and popped to leave [A], and ChangeView(B) pushes B again, giving [A, B].
			if( BeforePeekHistory() == ViewName.INVALID ){ return; }

			PopHistory();
			var prevView = PeekHistory();
			PopHistory();
			ChangeView( prevView );
		}

		/// <summary>
		/// 再読み込み
		/// </summary>
		public static void ReloadView()
		{
			// Unlike ChangeView, this pushes nothing, so reloading leaves the history unchanged.
			var currentView = PeekHistory();

			// 全部のコントローラーを見て、対象のビューをもっていたらアクティブに
			foreach( var controller in mControllers )
			{
				if( controller.ContainsView( currentView ) )
				{
					controller.gameObject.SetActive( true );
					controller.OnChange( currentView );
				}
				else
				{
					controller.gameObject.SetActive( false );
				}	
			}
		}

		public static void PushHistory( ViewName viewName )
		{
			mHistory.Add( viewName );

			if( mHistory.Count > HISTORY_MAX )
			{
				mHistory.RemoveAt( 0 );
			}
		}
		public static void PopHistory()
		{
			// On an empty history PeekHistory returns INVALID, so popping does nothing.
			if( PeekHistory() == ViewName.INVALID ){ return; }

			mHistory.RemoveAt( mHistory.Count - 1 );
		}
		public static ViewName PeekHistory()
		{
			if( mHistory.Count == 0 ){ return ViewName.INVALID; }

			return mHistory[ mHistory.Count - 1 ];
		}
		public static ViewName BeforePeekHistory()
		{
			// With fewer than two entries there is no earlier view to return to.
			if( mHistory.Count <= 1 ){ return ViewName.INVALID; }

			return mHistory[ mHistory.Count - 2 ];
		}

		private static void EnableLinkLabel( ControllerName active )
		{
			// 全部白くする
			foreach (var label in mLinkLabels.Values) 
			{
				// Every label is reset first. If the active controller has no label, all labels
				// stay white.
				label.color = Color.white;
			}

			// 選択されているコントローラーだけアクティブにする
			if( mLinkLabels.ContainsKey( active ) )
			{
				mLinkLabels[ active ].color = Color.red;	
			}
		}
	}
}
