    /*
     * Entry point of the repeater scene: Start creates the shared parameter singleton, initializes
     * every view, registers them with Views and opens user setting, while the click handlers
     * switch views. OnChangeView sets the header text and hides the common view only while the
     * MATCH view is shown.
     */
    using match_repeater;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

namespace match_repeater
{
	[RequireComponent(typeof(TransitionLeader))]
	public class MatchRepeaterController : MonoBehaviour, ISceneInfo.BackKey
	{
		[SerializeField]
		List<ViewBase> mViewList;
		[SerializeField]
		Text mHeaderLabel;
		[SerializeField]
		GameObject mCommonView;
		MatchRepeaterParam mSharedParam;
		ConfigRepeaterSetupper mSetupper;
		/// <summary>
		/// The back key is turned off for this scene.
		/// </summary>
		bool ISceneInfo.BackKey.Enable()
		{
			return false;
		}

		void Start()
		{
			// Must run before any view reads MatchRepeaterParam.Instance, which stays null until
			// Init.
			MatchRepeaterParam.Init();
			mSharedParam = MatchRepeaterParam.Instance;

			mSetupper = new ConfigRepeaterSetupper();
			mSetupper.Create(18);

			foreach (var view in mViewList)
			{
				view.Init();
			}
			// View
			Views.Init(OnChangeView);
			foreach (var view in mViewList)
			{
				Views.Register(view);
			}
			Views.ChangeView(Views.ViewName.USER_SETTING);
		}

		void OnChangeView(ViewBase view)
		{
			mHeaderLabel.text = view.GetHeaderText();
			if (view.GetViewName() == Views.ViewName.MATCH)
			{
				mCommonView.SetActive(false);
			}
			else
			{
				mCommonView.SetActive(true);
			}
		}

		public void OnClickGameStart()
		{
			//継続フラグ削除
			if (PlayerPrefs.HasKey(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY))
			{
				// Removing the saved log makes MatchBeforeView start a fresh run instead of
				// resuming.
				PlayerPrefs.DeleteKey(MatchRepeaterParam.MATCHVIEWER_MATCHLOG_KEY);
			}

			// 試合格納フォルダの名称用に日付設定
			var now = DateTime.Now;
			// The year is followed by month, day, hour, minute and second, each zero-padded to two
			// digits and joined by hyphens; this names the run's folder under BasePath.
			mSharedParam.mMatchDate = String.Format("{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
			Views.ChangeView(Views.ViewName.MATCH_BEFORE);
		}

		public void OnClickBack()
		{
			foreach (var view in mViewList)
			{
				// Every view whose name matches the top of the history gets OnBack.
				if (view.GetViewName() == Views.PeekHistory())
				{
					view.OnBack();
				}
			}
		}

		public void OnClickUserSetting()
		{
			Views.ChangeView(Views.ViewName.USER_SETTING);
		}
		public void OnClickDetail()
		{
			Views.ChangeView(Views.ViewName.MATCH_SETTING);
		}
		public void OnClickUserExport()
		{
			Views.ChangeView(Views.ViewName.USER_EXPORT);
		}
	}
}
