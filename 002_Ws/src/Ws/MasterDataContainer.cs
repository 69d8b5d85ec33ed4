/*
 * Wraps a read-only map from master table name to MasterDataDic and serves typed reads of single
 * cells by table name, row id and column name. Each getter first checks presence with Exists, logs
 * an error and returns the caller's default when the table, row or column is missing, and
 * otherwise reads the cell text through MasterDataDic.Get and converts it. A container is never
 * changed after construction; combining is done by building a new container from two existing
 * ones, which is how MasterDataManager layers newly loaded tables over earlier ones.
 * GetStrByStringMaster adds a second lookup, treating the cell as a reference into the string
 * tables.
 */
using UnityEngine;

namespace Ws
{
	public class MasterDataContainer
	{
		/// <summary>
		/// The merge constructor puts the same MasterDataDic objects into the new container, so two
		/// containers can hold one table object.
		/// </summary>
		private readonly ReadOnlyDictionary<string, MasterDataDic> _masterDataDics;

		/// <summary>
		/// Only this exact text reads as false in GetBool; every other cell text, such as "1" or
		/// "false", reads as true.
		/// </summary>
		private static readonly string _zeroBoolStr = "0";

		public MasterDataContainer(System.Collections.Generic.Dictionary<string, MasterDataDic> dic)
		{
			_masterDataDics = new ReadOnlyDictionary<string, MasterDataDic>(dic);
		}

		/// <summary>
		/// Either argument may be null. Entries of addContainer are written second, so they win on
		/// a shared name: org {A, B} plus add {B, C} gives A from org, and B and C from add.
		/// </summary>
		public MasterDataContainer(MasterDataContainer orgContainer, MasterDataContainer addContainer)
		{
			System.Collections.Generic.Dictionary<string, MasterDataDic> dictionary = new System.Collections.Generic.Dictionary<string, MasterDataDic>();
			if (orgContainer != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<string, MasterDataDic> masterDataDic in orgContainer._masterDataDics)
				{
					dictionary[masterDataDic.Key] = masterDataDic.Value;
				}
			}
			if (addContainer != null)
			{
				foreach (System.Collections.Generic.KeyValuePair<string, MasterDataDic> masterDataDic2 in addContainer._masterDataDics)
				{
					dictionary[masterDataDic2.Key] = masterDataDic2.Value;
				}
			}
			_masterDataDics = new ReadOnlyDictionary<string, MasterDataDic>(dictionary);
		}

		/// <summary>
		/// Returns an empty list rather than null for an unknown table, so callers can iterate
		/// without a check; row order follows the table dictionary's enumeration.
		/// </summary>
		public System.Collections.Generic.List<int> GetKeys(string masterDataName)
		{
			if (!Exists(masterDataName))
			{
				Debug.LogErrorFormat("MasterData.GetKeys failed (name:{0})", masterDataName);
				return new System.Collections.Generic.List<int>();
			}
			return _masterDataDics[masterDataName].GetKeys();
		}

		/// <summary>
		/// The raw cell text is returned unchanged; defaultValue is used only when the lookup
		/// fails.
		/// </summary>
		public string GetStr(string masterDataName, int id, string columnName, string defaultValue = "")
		{
			if (!Exists(masterDataName, id, columnName))
			{
				Debug.LogErrorFormat("MasterData.GetStr failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
				return defaultValue;
			}
			return _masterDataDics[masterDataName].Get(id, columnName);
		}

		/// <summary>
		/// The cell's string hash code is used as a row key, first in MasterData.PreString and then
		/// in MasterData.String. Each literal backslash-n pair in the found Value becomes a real
		/// newline. If neither table has the key, defaultValue is returned without a log.
		/// </summary>
		public string GetStrByStringMaster(string masterDataName, int id, string columnName, string defaultValue = "")
		{
			if (!Exists(masterDataName, id, columnName))
			{
				Debug.LogErrorFormat("MasterData.GetStrByStringMaster failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
				return defaultValue;
			}
			string s = _masterDataDics[masterDataName].Get(id, columnName);
			int key = s.GetHashCode();
			if (MasterData.PreString.Exists(key))
			{
				return MasterData.PreString[key].Value.Replace("\\n", "\n");
			}
			if (MasterData.String.Exists(key))
			{
				return MasterData.String[key].Value.Replace("\\n", "\n");
			}
			return defaultValue;
		}

		public int GetInt(string masterDataName, int id, string columnName, int defaultValue = 0)
		{
			int result = defaultValue;
			if (!Exists(masterDataName, id, columnName))
			{
				Debug.LogErrorFormat("MasterData.GetInt failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
				return result;
			}
			// On a parse failure TryParse sets result to 0, so result is reset to the caller's
			// defaultValue.
			if (!int.TryParse(_masterDataDics[masterDataName].Get(id, columnName), out result))
			{
				result = defaultValue;
				Debug.LogErrorFormat("MasterData.GetInt parse failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
			}
			return result;
		}

		/// <summary>
		/// uint.TryParse rejects a sign and out-of-range text, so a cell such as "-1" yields
		/// defaultValue and an error log.
		/// </summary>
		public uint GetUint(string masterDataName, int id, string columnName, uint defaultValue = 0u)
		{
			uint result = defaultValue;
			if (!Exists(masterDataName, id, columnName))
			{
				Debug.LogErrorFormat("MasterData.GetUint failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
				return result;
			}
			if (!uint.TryParse(_masterDataDics[masterDataName].Get(id, columnName), out result))
			{
				result = defaultValue;
				Debug.LogErrorFormat("MasterData.GetUint parse failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
			}
			return result;
		}

		public ulong GetUlong(string masterDataName, int id, string columnName, ulong defaultValue = 0uL)
		{
			ulong result = defaultValue;
			if (!Exists(masterDataName, id, columnName))
			{
				Debug.LogErrorFormat("MasterData.GetUlong failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
				return result;
			}
			if (!ulong.TryParse(_masterDataDics[masterDataName].Get(id, columnName), out result))
			{
				result = defaultValue;
				Debug.LogErrorFormat("MasterData.GetUlong parse failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
			}
			return result;
		}

		public bool GetBool(string masterDataName, int id, string columnName, bool defaultValue = false)
		{
			bool result = defaultValue;
			if (!Exists(masterDataName, id, columnName))
			{
				Debug.LogErrorFormat("MasterData.GetBool failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
				return result;
			}
			return _masterDataDics[masterDataName].Get(id, columnName) != _zeroBoolStr;
		}

		/// <summary>
		/// Makes no existence check and has no fallback. A missing table, row or column throws to
		/// the caller, as does text that is neither a member name nor a number of T; the name match
		/// is case-sensitive.
		/// </summary>
		public T GetEnum<T>(string masterDataName, int id, string columnName)
		{
			return (T)System.Enum.Parse(typeof(T), _masterDataDics[masterDataName].Get(id, columnName));
		}

		/// <summary>
		/// The catch covers the lookup as well as the parse. A missing table, row or column also
		/// ends here, returns defaultValue and is logged as a parse failure.
		/// </summary>
		public T GetEnum<T>(string masterDataName, int id, string columnName, T defaultValue)
		{
			try
			{
				return (T)System.Enum.Parse(typeof(T), _masterDataDics[masterDataName].Get(id, columnName));
			}
			catch
			{
				Debug.LogErrorFormat("MasterData.GetEnum parse failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
				return defaultValue;
			}
		}

		/// <summary>
		/// Returns DateTime.MinValue when the cell is missing or no parse succeeds.
		/// </summary>
		public System.DateTime GetDateTime(string masterDataName, int id, string columnName)
		{
			System.DateTime result = System.DateTime.MinValue;
			if (!Exists(masterDataName, id, columnName))
			{
				Debug.LogErrorFormat("MasterData.GetDateTime failed (name:{0}, id:{1}, column:{2})", masterDataName, id, columnName);
				return result;
			}
			string text = _masterDataDics[masterDataName].Get(id, columnName);
			// Text is first parsed as a date in the current culture. Failing that, a plain number
			// is read as an OLE Automation date: the whole part counts days and the fraction is
			// the time of day, so 0.5 is noon of the base day. When both parses fail, result stays
			// MinValue, which TryParse sets on failure.
			if (!System.DateTime.TryParse(text, out result))
			{
				double number;
				if (double.TryParse(text, out number))
				{
					result = System.DateTime.FromOADate(number);
				}
				else
				{
					Debug.LogErrorFormat("MasterData.GetDateTime parse failed (name:{0}, id:{1}, column:{2}) Value:[{3}]", masterDataName, id, columnName, text);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null for an unknown table, so callers must check before MoveNext. The pairs
		/// carry the stored row lists themselves, indexed by the table's cols, so changing a list
		/// changes the table.
		/// </summary>
		public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<string>>> GetEnumerator(string masterDataName)
		{
			if (!Exists(masterDataName))
			{
				Debug.LogErrorFormat("MasterData.GetEnumerator failed (name:{0})", masterDataName);
				return null;
			}
			return _masterDataDics[masterDataName].dic.GetEnumerator();
		}

		/// <summary>
		/// The column name is checked only against the table's column map, not against the length
		/// of the row list.
		/// </summary>
		public bool Exists(string masterDataName, int id, string columnName)
		{
			return _masterDataDics.ContainsKey(masterDataName) && _masterDataDics[masterDataName].dic.ContainsKey(id) && _masterDataDics[masterDataName].cols.ContainsKey(columnName);
		}

		public bool Exists(string masterDataName, int id)
		{
			return _masterDataDics.ContainsKey(masterDataName) && _masterDataDics[masterDataName].dic.ContainsKey(id);
		}

		public bool Exists(string masterDataName)
		{
			return _masterDataDics.ContainsKey(masterDataName);
		}
	}
}
