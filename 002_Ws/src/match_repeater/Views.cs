/*
 * Keeps a static registry of views and a capped history of view names, and switches which view's
 * game object is active. ChangeView activates every registered view whose name matches,
 * deactivates the rest and records the name in history; BackView and ReloadView read that history
 * back. Init must run before views register, because it clears the registry, the history and the
 * callback.
 */
namespace match_repeater
{
	using System;
	using System.Collections.Generic;

	public class Views
	{
		public enum ViewName
		{
			INVALID = -1,
			USER_SETTING,
			MATCH_SETTING,
			USER_EXPORT,
			MATCH_BEFORE,
			MATCH,
		}

		/// <summary>
		/// Callback set by Init. ChangeView invokes it with the matching view before pushing
		/// history, so during the call PeekHistory still returns the previous view.
		/// </summary>
		private static System.Action<ViewBase> mOnChangeView;

        public Views()
        {
        }

        public static void	Init( System.Action<ViewBase> onChangeView = null )
		{
			Clear();
			mOnChangeView = onChangeView;
		}

		public static void 	Register( ViewBase view )
		{
			if ( ! mViewList.Contains(view) )
			{
				mViewList.Add(view);
			}
		}

		public static void	Clear()
		{
			mViewList.Clear();
			mHistory.Clear();
			mOnChangeView = null;
		}

		public static void	ChangeView( ViewName viewName )
		{
			foreach ( ViewBase view in mViewList )
			{
				if ( view.GetViewName() == viewName )
				{
					if ( mOnChangeView != null )
					{
						mOnChangeView( view );
					}
					PushHistory( viewName );
					view.gameObject.SetActive( true );
					view.OnChange();
				}
				else
				{
					view.gameObject.SetActive( false );
				}
			}
		}

		public static void	BackView()
		{
			// Needs at least two entries. With history [A, B, C], C is popped, B is read and
			// popped, then ChangeView(B) pushes B back, leaving [A, B].
			if ( BeforePeekHistory() == ViewName.INVALID ) return;

			PopHistory();
			ViewName viewName = PeekHistory();
			PopHistory();
			ChangeView( viewName );
		}

		// 履歴を付けずになんかする場合に
		public static void ReloadView()
		{
			ViewName viewName = PeekHistory();
			foreach ( ViewBase view in mViewList )
			{
				if ( view.GetViewName() == viewName )
				{
					view.gameObject.SetActive( true );
					view.OnChange();
				}
			}
		}

		private static readonly int HISTORY_MAX = 10;
		private static List<ViewBase> mViewList = new List<ViewBase>();
		private static List<ViewName> mHistory = new List<ViewName>();

		public static void	PushHistory( ViewName viewName )
		{
			mHistory.Add( viewName );
			if ( mHistory.Count > HISTORY_MAX )
			{
				mHistory.RemoveAt( 0 ); 
			}
		}

		public static void PopHistory()
		{
            if (PeekHistory() == ViewName.INVALID)
                return;

            mHistory.RemoveAt( mHistory.Count-1 );
		}

		public static ViewName PeekHistory()
		{
			if ( mHistory.Count == 0 )
				return ViewName.INVALID;

			return mHistory[ mHistory.Count-1 ];
		}

		public static ViewName	BeforePeekHistory()
		{
			if ( mHistory.Count <= 1 )
				return ViewName.INVALID;

			return mHistory[ mHistory.Count-2 ];
		}
	}
}
