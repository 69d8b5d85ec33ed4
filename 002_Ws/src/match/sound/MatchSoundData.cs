/*
 * Holds the lookup tables for match chants and crowd cheers, plus the integer ID structs used as
 * their keys. Each data class keeps a public array and a private dictionary from ID to array
 * index. Optimize rebuilds that dictionary from the array and must run after the array is filled,
 * because the getters consult only the dictionary. A missing ID yields a new struct with an empty
 * Label rather than an exception. The static Data properties expose one built-in instance per
 * class, and the ID structs compare and hash on their single int.
 */
using System.Collections.Generic;
using Ws;
using UnityEngine;

namespace match.sound
{
	/// <summary>試合音声BGMデータ</summary>
	class MatchBGMData
	{
		/// <summary>
		/// Four BGM_TYPE slots held as plain public fields; nothing in this class chooses among
		/// them.
		/// </summary>
		public SoundManager.BGM_TYPE MatchBGMType;
		public SoundManager.BGM_TYPE ReplayBGMType;
		public SoundManager.BGM_TYPE HalfTimeBGMType;
		public SoundManager.BGM_TYPE WinBGMType;
	}

	/// <summary>選手チャントデータ参照クラス</summary>
	class MatchChantData
	{
		/// <summary>選手チャントデータ配列</summary>
		public MatchChant[] Chants;
		/// <summary>SEチャントの一覧</summary>
		public MatchChant[] SEChants;

		/// <summary>チャントIDをキーにしたチャントのインデックス参照テーブル</summary>
		private Dictionary<MatchChantID, int> m_chants;
		/// <summary>SEチャントIDをキーにしたチャントのインデックス参照テーブル</summary>
		private Dictionary<MatchChantID, int> m_seChants;

		/// <summary>再生SEチャントの数</summary>
		public const int SEChantCount = 3;

		/// <summary>コンストラクタ</summary>
		public MatchChantData()
		{
			// Both tables start empty, so GetChant finds nothing until Optimize has run.
			m_chants = new Dictionary<MatchChantID, int>();
			m_seChants = new Dictionary<MatchChantID, int>();

			// Every instance shares the one static SE chant array by reference. The g_seChants
			// initializer must stay above g_data in the source, because static field initializers
			// run in textual order and constructing g_data reads it here.
			SEChants = g_seChants;
		}

		/// <summary>最適化</summary>
		public void Optimize()
		{
			m_chants.Clear();
			// Reads this.Chants.Length, so Chants must be set first; when IDs repeat, the later
			// index overwrites the earlier one.
			for (int i = 0; i < this.Chants.Length; ++i) {
				m_chants[this.Chants[i].ID] = i;
			}

			m_seChants.Clear();
			for (int i = 0; i < this.SEChants.Length; ++i) {
				m_seChants[this.SEChants[i].ID] = i;
			}
		}

		/// <summary>チャントを取得</summary>
		/// <param name="id">チャントID</param>
		/// <returns>選手チャント構造体</returns>
		public MatchChant GetChant(MatchChantID id)
		{
			int idx;
			// Regular chants are checked first, so an ID present in both tables resolves to
			// Chants. The built-in SE chant IDs are negative (-3 to -1), so none of them equals
			// the default ID 0.
			if (m_chants.TryGetValue(id, out idx)) {
				return (this.Chants[idx]);
			}
			if (m_seChants.TryGetValue(id, out idx)) {
				return (this.SEChants[idx]);
			}
			// An unknown ID returns a fresh chant with an empty label, so callers always receive a
			// struct and never null or an exception.
			return (new MatchChant { Label = string.Empty });
		}

		/// <summary>データのインスタンスそのもの</summary>
		public static MatchChantData Data
		{
			get { return (MatchChantData.g_data); }
		}

		// テストデータ


		/// <summary>SEチャントの構造体配列</summary>
		private static MatchChant[] g_seChants = {
			new MatchChant { Label = "se_chant_01", ID = new MatchChantID { ID = -3, }, StartDelayTime = 0 },
			new MatchChant { Label = "se_chant_02", ID = new MatchChantID { ID = -2, }, StartDelayTime = 0 },
			new MatchChant { Label = "se_chant_03", ID = new MatchChantID { ID = -1, }, StartDelayTime = 0 },
		};

		/// <summary>試合チャントデータ</summary>
		private static MatchChantData g_data = new MatchChantData
		{
			Chants = new MatchChant[]
			{
			}
		};
	}

	/// <summary>選手チャントデータ配列ID</summary>
	struct MatchChantID : System.IEquatable<MatchChantID>, IEqualityComparer<MatchChantID>
	{
		/// <summary>
		/// Equality, both hash codes and ToString depend only on this int, and the hash is the ID
		/// itself. Also implementing IEqualityComparer lets a default instance act as the comparer
		/// for collections keyed by this type.
		/// </summary>
		public int ID;

		public static bool operator ==(MatchChantID l, MatchChantID r)
		{
			return (l.ID == r.ID);
		}

		public static bool operator !=(MatchChantID l, MatchChantID r)
		{
			return (l.ID != r.ID);
		}

		public override int GetHashCode()
		{
			return (this.ID);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is MatchChantID)) { return (false); }

			var id = (MatchChantID)obj;
			return (this.ID == id.ID);
		}

		public bool Equals(MatchChantID v)
		{
			return (this.ID == v.ID);
		}

		public bool Equals(MatchChantID l, MatchChantID r)
		{
			return (l.ID == r.ID);
		}

		public int GetHashCode(MatchChantID v)
		{
			return (v.ID);
		}

		public override string ToString()
		{
			return (this.ID.ToString());
		}
	}

	/// <summary>試合応援データ参照クラス</summary>
	class MatchCheerData
	{
		/// <summary>応援データ配列</summary>
		public MatchCheer[] Cheers;

		/// <summary>応援IDをキーにした応援のインデックス参照テーブル</summary>
		private Dictionary<MatchCheerID, int> m_cheers;

		/// <summary>コンストラクタ</summary>
		public MatchCheerData()
		{
			// Filled only by Optimize; until then GetCheer misses every ID.
			m_cheers = new Dictionary<MatchCheerID, int>();
		}

		/// <summary>最適化</summary>
		public void Optimize()
		{
			m_cheers.Clear();
			// Maps each cheer ID to its array slot; for g_data this maps IDs 1 through 15 to
			// indices 0 through 14.
			for (int i = 0; i < this.Cheers.Length; ++i) {
				m_cheers[this.Cheers[i].ID] = i;
			}
		}

		/// <summary>応援を取得</summary>
		/// <param name="id">応援ID</param>
		/// <returns>応援構造体</returns>
		public MatchCheer GetCheer(MatchCheerID id)
		{
			int idx;
			if (m_cheers.TryGetValue(id, out idx))
			{
				return (this.Cheers[idx]);
			}
			// A miss returns a new cheer whose label is empty.
			return (new MatchCheer { Label = string.Empty });
		}

		/// <summary>データのインスタンスそのもの</summary>
		public static MatchCheerData Data
		{
			// Returns the single static instance; its lookup table stays empty until Optimize is
			// called on it.
			get { return (MatchCheerData.g_data); }
		}

		// テストデータ

		/// <summary>試合応援データ</summary>
		private static MatchCheerData g_data = new MatchCheerData
		{
			Cheers = new match.sound.MatchCheer[]
			{
				new match.sound.MatchCheer { Label = "se_cheer_excite_01", ID = new MatchCheerID { ID = 1, }},
				new match.sound.MatchCheer { Label = "se_cheer_base_01", ID = new MatchCheerID { ID = 2, }},
				new match.sound.MatchCheer { Label = "se_cheer_goal_01", ID = new MatchCheerID { ID = 3, }},
				new match.sound.MatchCheer { Label = "se_cheer_goal_02", ID = new MatchCheerID { ID = 4, }},
				new match.sound.MatchCheer { Label = "se_cheer_victory_01", ID = new MatchCheerID { ID = 5, }},
				new match.sound.MatchCheer { Label = "se_cheer_boo_01", ID = new MatchCheerID { ID = 6, }},
				new match.sound.MatchCheer { Label = "se_cheer_boo_02", ID = new MatchCheerID { ID = 7, }},
				new match.sound.MatchCheer { Label = "se_cheer_disappoint_01", ID = new MatchCheerID { ID = 8, }},
				new match.sound.MatchCheer { Label = "se_cheer_disappoint_02", ID = new MatchCheerID { ID = 9, }},
				new match.sound.MatchCheer { Label = "se_cheer_clap_01", ID = new MatchCheerID { ID = 10, }},
				new match.sound.MatchCheer { Label = "se_cheer_joy_01", ID = new MatchCheerID { ID = 11, }},
				new match.sound.MatchCheer { Label = "se_cheer_disappoint_03", ID = new MatchCheerID { ID = 12, }},
				new match.sound.MatchCheer { Label = "se_cheer_excite_02", ID = new MatchCheerID { ID = 13, }},
				new match.sound.MatchCheer { Label = "se_cheer_excite_03", ID = new MatchCheerID { ID = 14, }},
				new match.sound.MatchCheer { Label = "se_s_cheer_01_lp", ID = new MatchCheerID { ID = 15, }},
			},
		};
	}

	/// <summary>試合応援データID</summary>
	struct MatchCheerID : System.IEquatable<MatchCheerID>, IEqualityComparer<MatchCheerID>
	{
		public int ID;

		public static MatchCheerID InvalidID
		{
			// Builds a new value on each access. -1 lies outside the IDs 1 to 15 given in g_data,
			// so it matches none of those cheers.
			get { return new MatchCheerID { ID = -1 }; }
		}

		public static bool operator ==(MatchCheerID l, MatchCheerID r)
		{
			return (l.ID == r.ID);
		}

		public static bool operator !=(MatchCheerID l, MatchCheerID r)
		{
			return (l.ID != r.ID);
		}

		public override int GetHashCode()
		{
			return (this.ID);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is MatchCheerID)) { return (false); }

			var id = (MatchCheerID)obj;
			return (this.ID == id.ID);
		}

		public bool Equals(MatchCheerID v)
		{
			return (this.ID == v.ID);
		}

		public bool Equals(MatchCheerID l, MatchCheerID r)
		{
			return (l.ID == r.ID);
		}

		public int GetHashCode(MatchCheerID v)
		{
			return (v.ID);
		}

		public override string ToString()
		{
			return (this.ID.ToString());
		}
	}
}
