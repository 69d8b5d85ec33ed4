/*
 * Static registry of the simulator's views, with a history capped at ten names. ChangeView shows
 * every registered view whose name matches, hides the rest and pushes the name. A name that
 * matches no view hides every view and records nothing. Init clears the registry, history and
 * callback, so it must run before Register.
 */
namespace match_simulator
{
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;
	using System;
	using System.Collections.Generic;

	public class Views
	{
		public enum ViewName
		{
			INVALID = -1,

			SETTING,
			MATCH,
			RESULT,
		}

		private static System.Action onChange = null;

        public Views()
        {
        }

        public static void	Init( System.Action onChangeCallback = null )
		{
			Clear();
			onChange = onChangeCallback;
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
			onChange = null;
		}

		public static void	ChangeView( ViewName viewName )
		{


			foreach ( var view in mViewList )
			{
				if ( view.GetViewName() == viewName )
				{
					// The history is pushed and the view activated before the callback runs, so
					// the callback sees the new view through PeekHistory.
					PushHistory( viewName );
					view.gameObject.SetActive( true );

					if ( onChange != null )
					{
						onChange();
					}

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
			// Needs at least two entries. With [SETTING, MATCH, RESULT], it pops RESULT, reads and
			// pops MATCH, and ChangeView pushes MATCH again, leaving [SETTING, MATCH].
			if ( BeforePeekHistory() == ViewName.INVALID ) return;

			PopHistory();

			var name = PeekHistory();
			PopHistory();
			ChangeView(name);
		}

		// 履歴を付けずになんかする場合に
		public static void ReloadView()
		{
			// Reactivates the current view and reruns its OnChange, without pushing history or
			// hiding other views.
			var name = PeekHistory();
			foreach ( var view in mViewList )
			{
				if ( view.GetViewName() == name )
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
			// An eleventh push drops the oldest entry.
			if ( mHistory.Count > HISTORY_MAX )
			{
				mHistory.RemoveAt( 0 );
			}
		}

		public static void PopHistory()
		{
			if ( PeekHistory() == ViewName.INVALID )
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

			if ( mHistory.Count <= 1 ) return ViewName.INVALID;
			return mHistory[ mHistory.Count-2 ];
		}
	}
}
