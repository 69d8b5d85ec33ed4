/*
 * Tracks whether match stamps can be used, which needs XmppPlugin to be both connected and joined
 * to its room, and keeps a set of user ids whose stamps are not shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ws
{
	/// <summary>
	/// 試合中のスタンプ管理.
	/// スタンプはチャット(XmppPlugin)の部屋でやり取りする. 部屋に入れていればスタンプを使える.
	/// 表示しない相手(AddDisappear)を試合ごとに持つ.
	/// </summary>
	public class MatchStampManager : SingletonMonoBehaviour<MatchStampManager>
	{
		const float CONNECT_TIMEOUT_SEC = 10f;

		HashSet<ulong> _disappearUserIds = new HashSet<ulong>();

		void Awake()
		{
			if( !SetupUniqueComponent() )
			{
				return;
			}
		}

		/// <summary>
		/// スタンプを表示しない相手を加える.
		/// </summary>
		public void AddDisappear( ulong userId )
		{
			_disappearUserIds.Add( userId );
		}

		/// <summary>
		/// チャットの部屋に入るのを待つ(時間切れならスタンプは使えない).
		/// </summary>
		public IEnumerator Connect()
		{
			// The countdown lives in the closure, so each Connect gets its own 10 second budget;
			// it ends the same way on success or timeout, so IsEnable must be checked afterwards
			// to tell which.
			float sec = CONNECT_TIMEOUT_SEC;
			yield return new WaitUntil( () => {
				sec -= Time.deltaTime;
				return IsEnable() || sec <= 0f;
			} );
		}

		public bool IsEnable()
		{
			return XmppPlugin.isConnected() && XmppPlugin.isJoined();
		}
	}
}
