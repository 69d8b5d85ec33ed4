/*
 * Shows the live indicator while playback is in application sync mode. In any other mode, SetUp
 * destroys the object. Otherwise SetUp turns the On icon on and subscribes two handlers: a sync
 * failure swaps to the Off icon, and the start of a penalty shootout hides both icons. OnDestroy
 * removes both subscriptions.
 */
using UnityEngine;
using static match.MatchCommon;

namespace match.panel
{
	class MatchPanelLiveIconComponent : MonoBehaviour
	{
		[SerializeField]
		GameObject _ObjIcon;

		[SerializeField]
		GameObject _ObjOn;

		[SerializeField]
		GameObject _ObjOff;

		void OnDestroy()
		{
			var eventMan = MatchEventMan.GetInstance ();
			if (eventMan != null)
			{
				eventMan.OnApplicationSyncFailed -= OnApplicationSyncFailed;
				eventMan.OnPenaltyShootoutStarted -= OnPenaltyShootoutStarted;
			}
		}

		#region Public Method
		public void SetUp ()
		{
			// 同期失敗orPS前からスタートしている場合、アイコンを非表示にする
			var config = MatchCommon.Common.MatchConfig.PlaybackConfig;
			// Only application sync mode continues. The else branch destroys the object and
			// returns before any subscription is made.
			if( config.GetInt(0, "match/playback/SyncMode" ) == (int)Sync.SyncMode.ApplicationSync )
			{
			}
			else
			{
				Destroy( gameObject );
				return;
			}

			SetActive(true);
			
			var eventMan = MatchEventMan.GetInstance ();
			eventMan.OnApplicationSyncFailed += OnApplicationSyncFailed;
			eventMan.OnPenaltyShootoutStarted += OnPenaltyShootoutStarted;
		}
		#endregion

		#region Private Method
		private void OnApplicationSyncFailed()
		{
			SetActive (false);
		}

		private void OnPenaltyShootoutStarted()
		{
			_ObjOn.SetActive ( false );
			_ObjOff.SetActive ( false );
		}
		
		/// <summary>
		/// true shows On and hides Off, and false does the reverse, so exactly one of the two is
		/// active afterwards.
		/// </summary>
		private void SetActive( bool isActive )
		{
			if (isActive)
			{
				_ObjOn.SetActive ( true );
				_ObjOff.SetActive ( false );
			}
			else
			{
				_ObjOn.SetActive ( false );
				_ObjOff.SetActive ( true );
			}
		}
		#endregion
	}
}
