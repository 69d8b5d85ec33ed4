/*
 * Entry point for the match simulator scene. On start it gives each serialized view getters for
 * one shared SharedParam and the loading object, registers the views with Views and opens SETTING.
 * Views calls OnChangeView on every switch, which retitles the header and highlights the current
 * view's button. The back button defers to the current view's OnBack.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace match_simulator
{
	[RequireComponent(typeof(TransitionLeader))]
	public class MatchSimulatorController : MonoBehaviour, Ws.ISceneInfo.BackKey
	{
		//-------------------------------------------------------------------
		// UI
		 
		[SerializeField]
		private Text header = null;
		[SerializeField]
		private List<ViewBase> viewList = new List<ViewBase>();

		[SerializeField]
		private List<Text> sceneButtonTexts = null;

		//--------------------------------------------------------------------
		// ロード中表示

		[SerializeField]
		private GameObject loading = null;

		SharedParam shared = new SharedParam();

		/// <summary>
		/// バックキーの設定を行います。
		/// </summary>
		/// <returns>true: バックキー制御を行わない / false : バックキー制御を行う</returns>
		bool Ws.ISceneInfo.BackKey.Enable()
		{
			return false;
		}

		private void Start()
		{
			Views.Init( OnChangeView );
			viewList.ForEach( (ViewBase view )=>
			{
				view.Init( () => { return shared; }, () => { return loading; } );
				Views.Register(view);
			});
			Views.ChangeView( Views.ViewName.SETTING );
		}

		/// <summary>
		/// 現在のビューが変更された.
		/// </summary>
		private void OnChangeView()
		{
			sceneButtonTexts.ForEach( (Text t)=>
			{
				if ( t != null )
				{
					t.color = Color.white;
				}
			});

			foreach ( ViewBase view in viewList )
			{
				// Views invokes this callback after pushing the new name, so PeekHistory here
				// returns the view just shown.
				if ( view.GetViewName() == Views.PeekHistory() )
				{
					header.text = view.GetHeaderText();
					// The enum value picks the button, so SETTING, MATCH and RESULT highlight
					// texts 0, 1 and 2. Indexes past the list and null slots are skipped.
					int index = (int)view.GetViewName();

					if ( index >= sceneButtonTexts.Count ) continue;
					if( sceneButtonTexts[index] == null ) continue;

					sceneButtonTexts[index].color = Color.red;
				}
			}
		}

		public void OnClickSetting()
		{
			Views.ChangeView( Views.ViewName.SETTING );
		}

		public void OnClickResult()
		{
			Views.ChangeView( Views.ViewName.RESULT );
		}

		public void OnClickBack()
		{
			foreach ( ViewBase view in viewList )
			{
				if ( view.GetViewName() == Views.PeekHistory() )
				{
					view.OnBack();
				}
			}
		}
	}
}
