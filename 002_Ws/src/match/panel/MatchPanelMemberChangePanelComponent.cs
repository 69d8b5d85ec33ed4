/*
 * Queues player events and shows them one at a time as team name, player name, uniform number and
 * an icon, each for ShowTime seconds of match time. Each PushInfo overload turns a source list
 * into queued entries; a substitution becomes an Out entry followed by an In entry. An enumerator
 * started in Start and stepped once per Update takes the next entry, fills the texts, waits, and
 * destroys the object when the queue is empty. Entries must be pushed before Start runs, because
 * an empty queue at the first step destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using match.stats;

namespace match.panel
{
	/// <summary>
	/// 選手交替パネルコンポーネント
	/// </summary>
	internal class MatchPanelMemberChangePanelComponent : MonoBehaviour
	{
		/// <summary>
		/// アイコン構造
		/// </summary>
		[System.Serializable]
		public struct Icon
		{
			/// <summary>文字</summary>
			public string Char;

			/// <summary>色</summary>
			public Color Color;
		}

		/// <summary>
		/// 情報タイプ
		/// </summary>
		private enum Type
		{
			/// <summary>
			/// Unknown shows an empty icon string in a transparent colour.
			/// </summary>
			Unknown,
			Out,
			In,
			YellowCard,
			YellowCard2,
			RedCard,
			Injury,
		}

		/// <summary>
		/// 情報
		/// </summary>
		private class Info
		{
			/// <summary>選手ID</summary>
			public PlayerID PlayerID;

			/// <summary>タイプ</summary>
			public Type Type;
		}

		/// <summary>チーム名テキスト</summary>
		public Text TeamNameText;

		/// <summary>選手番号テキスト</summary>
		public Text PlayerNumberText;

		/// <summary>選手名テキスト</summary>
		public Text PlayerNameText;

		/// <summary>アイコンテキスト</summary>
		public Text IconText;

		/// <summary>IN時のアイコン</summary>
		public Icon InIcon;

		/// <summary>OUT時のアイコン</summary>
		public Icon OutIcon;

		/// <summary>YELLOWMAN時のアイコン</summary>
		public Icon YellowCardIcon;

		/// <summary>YELLOWMAN(2枚目)時のアイコン</summary>
		public Icon YellowCard2Icon;

		/// <summary>REDMAN時のアイコン</summary>
		public Icon RedCardIcon;

		/// <summary>負傷時のアイコン</summary>
		public Icon InjuryIcon;

		/// <summary>表示時間</summary>
		public float ShowTime;

		/// <summary>
		/// 情報を追加する
		/// </summary>
		public void PushInfo(List<MatchMemberChange> infos)
		{
			// For each change, the outgoing player is queued before the incoming one.
			foreach (var i in infos)
			{
				this.push(new Info()
				{
					PlayerID = new PlayerID(i.Side, i.OutPlayerNo),
					Type = Type.Out,
				});
				this.push(new Info()
				{
					PlayerID = new PlayerID(i.Side, i.InPlayerNo),
					Type = Type.In,
				});
			}
		}

		/// <summary>
		/// 情報を追加する
		/// </summary>
		public void PushInfo(List<MatchFoulCard> infos)
		{
			foreach (var i in infos)
			{
				Type type;

				switch (i.CardType)
				{
					// NONE and any other warning map to Unknown, so they show no icon.
					default:
						type = Type.Unknown;
						break;
					case CSDEF.PLAYER.WARNING.RED:
						type = Type.RedCard;
						break;
					case CSDEF.PLAYER.WARNING.YELLOW:
						type = Type.YellowCard;
						break;
					case CSDEF.PLAYER.WARNING.YELLOW2:
						type = Type.YellowCard2;
						break;
				}

				this.push(new Info()
				{
					PlayerID = i.PlayerID,
					Type = type,
				});
			}
		}

		/// <summary>
		/// 情報を追加する
		/// </summary>
		public void PushInfo(List<MatchInjury> infos)
		{
			foreach (var i in infos)
			{
				Type type;
				switch (i.Level)
				{
					// Only HEAVY and LIGHT get the injury icon; any other level shows no icon.
					default:
						type = Type.Unknown;
						break;
					case CSDEF.PLAYER.INJURY.HEAVY:
					case CSDEF.PLAYER.INJURY.LIGHT:
						type = Type.Injury;
						break;
				}

				this.push(new Info()
				{
					PlayerID = i.PlayerID,
					Type = type,
				});
			}
		}

		private void OnDestroy()
		{
			// Releases the enumerator if the object is destroyed while an entry is still waiting.
			Util.Dispose(ref m_update);
		}

		private void Start()
		{
			// The first step runs right away, so the first entry appears in Start's frame.
			m_update = this.update();
			m_update.MoveNext();
		}


		private void Update()
		{
			// Each frame advances one step, which either re-checks the wait or shows the next
			// entry.
			m_update.MoveNext();
		}

		private IEnumerator<object> update()
		{
			for (; ; )
			{
				// 情報がなくなったら破棄
				if (m_queue == null
					||m_queue.Count <= 0)
				{
					Destroy(this.gameObject);
					yield break;
				}

				var info = m_queue.Dequeue();
				Icon icon;
				switch (info.Type)
				{
					// Both fields are set because the struct must be fully assigned before it is
					// read below.
					default:
						icon.Char = string.Empty;
						icon.Color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
						break;
					case Type.Out:
						icon = this.OutIcon;
						break;
					case Type.In:
						icon = this.InIcon;
						break;
					case Type.YellowCard:
						icon = this.YellowCardIcon;
						break;
					case Type.YellowCard2:
						icon = this.YellowCard2Icon;
						break;
					case Type.RedCard:
						icon = this.RedCardIcon;
						break;
					case Type.Injury:
						icon = this.InjuryIcon;
						break;
				}

				var matchData = MatchCommon.Common.Data;
				var playerData = matchData.GetPlayerData(info.PlayerID);
				var cardData = playerData.CardData;

				// 表示更新
				this.TeamNameText.text = matchData.TeamsData[(int)info.PlayerID.Side].TeamName;
				this.PlayerNameText.text = cardData.PlayerName;
				this.PlayerNumberText.text = cardData.UniformNumber.ToString();
				this.IconText.text = icon.Char;
				this.IconText.color = icon.Color;

				// 表示時間経過まで待機
				float stime = stage.MatchStageMan.PlayingTime;
				// The wait counts match playing time, so while that clock stands still the current
				// entry stays on screen.
				while (stage.MatchStageMan.PlayingTime - stime < this.ShowTime)
					yield return null;
			}
		}

		/// <summary>
		/// 情報をプッシュする
		/// </summary>
		private void push(Info info)
		{
			// The queue is created on the first push; if nothing is pushed it stays null, which
			// the enumerator treats as empty.
			if (m_queue == null)
			{
				m_queue = new Queue<Info>();
			}
			m_queue.Enqueue(info);
		}

		private Queue<Info> m_queue;
		private IEnumerator<object> m_update;
	}
}
