/*
 * Holds the loaded voice list and, once Optimize runs, two lookups built from it: label to array
 * index, and group ID to member indices with per-side summed call rates. GetVoice,
 * GetTotalVoiceRate and GetVoices read only those lookups, so until Optimize is called after
 * Voices is filled they act as if no voice exists. One shared instance is exposed through Data.
 */
using System.Collections.Generic;
using match.defines;

namespace match.sound
{
	/// <summary>
	/// ボイスの管理
	/// </summary>
	class MatchVoiceData
	{
		public MatchVoice[] Voices;
		public string Variant;
		public const string DefaultVariant = "announcer01_jpn";

		/// <summary>
		/// Finished form of a group: indices into Voices, and summed call rates with the home total
		/// at index 0 and the away total at index 1.
		/// </summary>
		struct Group
		{
			public int[] Voices;
			public int[]  TotalRate;
		}

		/// <summary>
		/// Shared instance returned by Data; it starts with no voices, so every lookup misses until
		/// Voices is assigned and Optimize runs.
		/// </summary>
		static MatchVoiceData g_data = new MatchVoiceData()
		{
			Variant = "announcer01_jpn",
			Voices = new MatchVoice[0]
		};

		Dictionary<MatchVoiceGroupID, Group> m_groups;
		Dictionary<string, int> m_voices;

		public MatchVoiceData()
		{
			Voices = new MatchVoice[0];
			Variant = DefaultVariant;

			m_groups = new Dictionary<MatchVoiceGroupID, Group>();
			m_voices = new Dictionary<string, int>();
		}

		class GroupConstructor
		{
			public int HomeTotalRate = 0;
			public int AwayTotalRate = 0;
			public List<int> Voices = new List<int>();
		}

		public const int GroupCategoryMemberChange = 16;	// MATCHVOICEIDより

		/// <summary>
		/// ボイスの読み込みが終わった時に一回だけ呼ぶとやたら早くなる
		/// </summary>
		public void Optimize()
		{
			Dictionary<MatchVoiceGroupID, GroupConstructor> groupMap = new Dictionary<MatchVoiceGroupID, GroupConstructor>();
			// Single pass that records each label's index and adds the voice to its group's list
			// and rate totals; a repeated label ends up mapped to its last index.
			for (int no = 0; no < Voices.Length; ++no)
			{
				m_voices[Voices[no].Label] = no;

				GroupConstructor gorupData;
				if (!groupMap.TryGetValue(Voices[no].Group, out gorupData))
				{
					gorupData = new GroupConstructor();
					groupMap[Voices[no].Group] = gorupData;
				}

				gorupData.Voices.Add(no);

				switch (Voices[no].Tendency)
				{
				default:
				case MatchVoice.Flag.Nothing:
					// どっちでもよろしい
					gorupData.HomeTotalRate += Voices[no].CallRate;
					gorupData.AwayTotalRate += Voices[no].CallRate;
					break;
				// Home-flagged voices count toward whichever side our team plays on; e.g. CallRate
				// 3 with our team Away adds 3 to AwayTotalRate only.
				case MatchVoice.Flag.Home:
					// ホームのみ
					if (TeamTarget.Our.GetSide() == Side.Home)
					{
						gorupData.HomeTotalRate += Voices[no].CallRate;
					}
					else
					{
						gorupData.AwayTotalRate += Voices[no].CallRate;
					}
					break;
				// Mirrors the Home case, using the opposing team's side.
				case MatchVoice.Flag.Away:
					// アウェイのみ
					if (TeamTarget.Their.GetSide() == Side.Home)
					{
						gorupData.HomeTotalRate += Voices[no].CallRate;
					}
					else
					{
						gorupData.AwayTotalRate += Voices[no].CallRate;
					}
					break;
				}
			}

			foreach (KeyValuePair<MatchVoiceGroupID, GroupConstructor> kv in groupMap)
			{
				m_groups[kv.Key] = new Group()
				{
					Voices = kv.Value.Voices.ToArray(),
					TotalRate = new int[] { kv.Value.HomeTotalRate, kv.Value.AwayTotalRate }
				};
			}

			for (int no = 0; no < Voices.Length; ++no)
			{
				// 優先度判定

				if (Voices[no].Priority == 30 || (Voices[no].Priority % 10) == 5)
				{
					Voices[no].AllowInterrupt = true;
				}
				else
				{
					Voices[no].AllowInterrupt = false;
				}

				if (Voices[no].Priority == 30)
				{
					Voices[no].AllowDrop = true;
				}
				else
				{
					Voices[no].AllowDrop = false;
				}
			}
		}

		/// <summary>
		/// Returns 0 for a group with no voices or before Optimize; otherwise (int)side picks index
		/// 0 or 1 of TotalRate.
		/// </summary>
		public int GetTotalVoiceRate(MatchVoiceGroupID id, Side side)
		{
			Group group;
			if (!m_groups.TryGetValue(id, out group))
			{
				return 0;
			}

			return group.TotalRate[(int)side];
		}

		public GroupVoicesEnumerator GetVoices(MatchVoiceGroupID id, Side side)
		{
			return new GroupVoicesEnumerator(this, id, side);
		}

		public struct GroupVoicesEnumerator
		{
			MatchVoiceData m_data;
			MatchVoiceGroupID m_id;
			Side m_side;

			public GroupVoicesEnumerator(MatchVoiceData data, MatchVoiceGroupID id, Side side)
			{
				m_data = data;
				m_id = id;
				m_side = side;
			}

			/// <summary>
			/// Exposes GetEnumerator so foreach works on the struct. It applies the same side
			/// filter Optimize used for the totals, so the CallRates of the yielded voices sum to
			/// GetTotalVoiceRate for that side.
			/// </summary>
			public IEnumerator<MatchVoice> GetEnumerator()
			{
				Group group;
				if (!m_data.m_groups.TryGetValue(m_id, out group))
				{
					yield break;
				}

				foreach (int no in group.Voices)
				{
					bool accept = false;
					switch (m_data.Voices[no].Tendency)
					{
					default:
					case MatchVoice.Flag.Nothing:
						accept = true;
						break;
					case MatchVoice.Flag.Home:
						if (m_side == TeamTarget.Our.GetSide())
						{
							accept = true;
						}
						break;
					case MatchVoice.Flag.Away:
						if (m_side == TeamTarget.Their.GetSide())
						{
							accept = true;
						}
						break;
					}

					if (accept)
					{
						yield return m_data.Voices[no];
					}
				}
			}
		}

		public MatchVoice GetVoice(string label)
		{
			int index;
			if (m_voices.TryGetValue(label, out index))
			{
				return Voices[index];
			}

			// A miss returns a new voice with an empty Label rather than null, so callers test
			// Label.
			return new MatchVoice() { Label = string.Empty };
		}

		public static MatchVoiceData Data { get { return g_data; } }
	}

	struct MatchVoiceGroupID : System.IEquatable<MatchVoiceGroupID>, System.Collections.Generic.IEqualityComparer<MatchVoiceGroupID>
	{
		public int CategoryID;
		public int ConditionID;

		/// <summary>
		/// Only CategoryID decides validity, so any ID with category 0 is invalid whatever its
		/// ConditionID.
		/// </summary>
		public bool IsValid { get { return (CategoryID != 0); } }

		public static MatchVoiceGroupID InvalidID
		{
			get
			{
				return new MatchVoiceGroupID() { CategoryID = 0 };
			}
		}

		public static bool operator ==(MatchVoiceGroupID l, MatchVoiceGroupID r)
		{
			return ((l.CategoryID == r.CategoryID) && (l.ConditionID == r.ConditionID));
		}

		public static bool operator !=(MatchVoiceGroupID l, MatchVoiceGroupID r)
		{
			return ((l.CategoryID != r.CategoryID) || (l.ConditionID != r.ConditionID));
		}

		/// <summary>
		/// Packs the category into the high bits and ORs in the condition; e.g. 2:3 hashes to
		/// 131075. Equal IDs always hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return (CategoryID << 16) | ConditionID;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is MatchVoiceGroupID))
			{
				return false;
			}

			MatchVoiceGroupID t = (MatchVoiceGroupID)obj;
			return ((CategoryID == t.CategoryID) && (ConditionID == t.ConditionID));
		}

		public bool Equals(MatchVoiceGroupID v)
		{
			return ((CategoryID == v.CategoryID) && (ConditionID == v.ConditionID));
		}

		public bool Equals(MatchVoiceGroupID l, MatchVoiceGroupID r)
		{
			return ((l.CategoryID == r.CategoryID) && (l.ConditionID == r.ConditionID));
		}

		public int GetHashCode(MatchVoiceGroupID v)
		{
			return (v.CategoryID << 16) | v.ConditionID;
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", CategoryID, ConditionID);
		}
	}
}
