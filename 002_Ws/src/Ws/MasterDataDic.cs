/*
 * Holds one master table as a Unity ScriptableObject. At run time the table lives in dic, which
 * maps a row id to that row's cell texts, and in cols, which maps a column name to its position in
 * those rows. Unity does not serialize dictionaries, so the serialization callbacks convert
 * between these maps and the stored fields each time the asset is saved or loaded. Without
 * useEncription the rows and column names are stored as lists. With it, the table is flattened to
 * one delimited UTF-8 string, XORed with a key from GetKey and stored as bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using UnityEngine;

namespace Ws
{
	public class MasterDataDic : UnityEngine.ScriptableObject, ISerializationCallbackReceiver
	{
		/// <summary>
		/// One stored row, with its cells wrapped in a list so that Unity can serialize a list of
		/// rows.
		/// </summary>
		[Serializable]
		public class MasterData
		{
			[SerializeField]
			public List<string> l;
		}

		[SerializeField]
		private bool useEncription;

		[SerializeField]
		private List<string> columns = new List<string>();

		[SerializeField]
		private List<MasterData> data = new List<MasterData>();

		[SerializeField]
		private byte[] encryptedData = new byte[0];

		[SerializeField]
		private string md5 = string.Empty;

		public Dictionary<string, int> cols = new Dictionary<string, int>();

		public Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();

		private static readonly int key = 1289;

		public string MD5 => md5;

		public void OnAfterDeserialize()
		{
			if (useEncription)
			{
				OnAfterDeserializeWithEncryption();
				return;
			}
			// Fresh maps replace any from an earlier load, so Add does not collide with old
			// entries.
			dic = new Dictionary<int, List<string>>();
			cols = new Dictionary<string, int>();
			// Each row is keyed by parsing its cell in the column named "id", so the columns must
			// include "id" and its cells must be integers; a duplicate id makes Add throw. This
			// step reads columns, so it must come before columns.Clear.
			data.ForEach(delegate(MasterData d)
			{
				dic.Add(int.Parse(d.l[columns.IndexOf("id")]), d.l);
			});
			// The stored lists are emptied once their contents live in dic and cols.
			data.Clear();
			// A column's index is the count before it is added, which equals its list position:
			// columns [id, name] give id→0 and name→1.
			columns.ForEach(delegate(string c)
			{
				cols.Add(c, cols.Count);
			});
			columns.Clear();
			encryptedData = new byte[0];
		}

		/// <summary>
		/// Rebuilds the stored lists from the run-time maps just before Unity writes the asset;
		/// each row list is put in as it is.
		/// </summary>
		public void OnBeforeSerialize()
		{
			if (useEncription)
			{
				OnBeforeSerializeWithEncryption();
				return;
			}
			data = new List<MasterData>();
			columns = new List<string>();
			foreach (KeyValuePair<int, List<string>> d2 in dic)
			{
				MasterData masterData = new MasterData();
				masterData.l = d2.Value;
				data.Add(masterData);
			}
			columns = cols.Keys.ToList();
		}

		/// <summary>
		/// Throws for an unknown id or column, so callers such as MasterDataContainer check first.
		/// </summary>
		public string Get(int id, string colName)
		{
			return dic[id][cols[colName]];
		}

		public List<int> GetKeys()
		{
			return dic.Keys.ToList();
		}

		/// <summary>
		/// Decryption works in place, so encryptedData briefly holds the plain text. deserialize
		/// then adds its entries to cols and dic.
		/// </summary>
		public void OnAfterDeserializeWithEncryption()
		{
			decrypt(encryptedData, GetKey());
			deserialize(encryptedData);
			encryptedData = new byte[0];
			data.Clear();
			columns.Clear();
		}

		public void OnBeforeSerializeWithEncryption()
		{
			encryptedData = getSerializedData();
			encrypt(encryptedData, GetKey());
			data = new List<MasterData>();
			columns = new List<string>();
		}

		/// <summary>
		/// The result is the sum of this class's key and MasterDataManager.key, plus a count of the
		/// digits 0 to 5 in a string built from both. Changing either constant changes the XOR key,
		/// and assets saved under the old key no longer decode.
		/// </summary>
		private int GetKey()
		{
			int num = (from c in (MasterDataManager.key % key * 100).ToString().ToArray()
			select c << 1).Sum();
			int num2 = ((num << 2) + key) >> 1;
			int num3 = ((num % num2) | key) & MasterDataManager.key;
			int count = Regex.Matches((key + num).ToString() + (MasterDataManager.key + num2).ToString(), "[0-5]").Count;
			int result = key + MasterDataManager.key + count;
			return result;
		}

		/// <summary>
		/// XORs each byte in place with the four bytes of key, in BitConverter's byte order,
		/// cycling through them; applying the same loop twice restores the input, which is all
		/// decrypt does.
		/// </summary>
		private void encrypt(byte[] bytes, int key)
		{
			byte[] bytes2 = BitConverter.GetBytes(key);
			int num = 0;
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= bytes2[num];
				num++;
				if (num >= bytes2.Length)
				{
					num = 0;
				}
			}
		}

		private void decrypt(byte[] bytes, int key)
		{
			byte[] bytes2 = BitConverter.GetBytes(key);
			int num = 0;
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= bytes2[num];
				num++;
				if (num >= bytes2.Length)
				{
					num = 0;
				}
			}
		}

		/// <summary>
		/// The first loop reads column name and index pairs into cols until the `~| that ends the
		/// last pair, and the second loop reads rows. For "id`~0`~name`~1`~|5`~5`~abc`~|" it gives
		/// id→0, name→1 and 5→["5","abc"]. Cell text must not contain `~, the separator.
		/// </summary>
		private void deserialize(byte[] bytes)
		{
			string @string = Encoding.GetEncoding("UTF-8").GetString(bytes);
			int i = 0;
			// A true flag means the key part is being read (a column name or a row id); false
			// means the value part.
			bool flag = true;
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder stringBuilder2 = new StringBuilder();
			List<string> list = new List<string>();
			while (i < @string.Length)
			{
				if (@string[i] == '`' && @string[i + 1] == '~')
				{
					if (@string[i + 2] == '|')
					{
						// Leaves i just past the '|' and exits before the loop's own increment.
						i += 3;
						cols.Add(stringBuilder.ToString(), int.Parse(stringBuilder2.ToString()));
						stringBuilder.Length = 0;
						stringBuilder2.Length = 0;
						break;
					}
					if (flag)
					{
						i++;
						flag = false;
					}
					else
					{
						i++;
						flag = true;
						cols.Add(stringBuilder.ToString(), int.Parse(stringBuilder2.ToString()));
						stringBuilder.Length = 0;
						stringBuilder2.Length = 0;
					}
				}
				else if (flag)
				{
					stringBuilder.Append(@string[i]);
				}
				else
				{
					stringBuilder2.Append(@string[i]);
				}
				int num = i + 1;
				i = num;
			}
			flag = true;
			while (i < @string.Length)
			{
				if (@string[i] == '`' && @string[i + 1] == '~')
				{
					if (@string[i + 2] == '|')
					{
						// Two here plus the loop's step of one skip the whole `~| row terminator.
						i += 2;
						flag = true;
						list.Add(stringBuilder2.ToString());
						dic.Add(int.Parse(stringBuilder.ToString()), list);
						stringBuilder.Length = 0;
						stringBuilder2.Length = 0;
						list = new List<string>();
					}
					else if (flag)
					{
						i++;
						flag = false;
					}
					else
					{
						i++;
						list.Add(stringBuilder2.ToString());
						stringBuilder2.Length = 0;
					}
				}
				else if (flag)
				{
					stringBuilder.Append(@string[i]);
				}
				else
				{
					stringBuilder2.Append(@string[i]);
				}
				int num = i + 1;
				i = num;
			}
		}

		/// <summary>
		/// Writes each column as name`~index`~, a '|' after the last column, and then each row as
		/// its id and its cells, joined and followed by `~, ending with '|'. Because the row list
		/// includes the id cell, the id appears twice.
		/// </summary>
		private byte[] getSerializedData()
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (KeyValuePair<string, int> col in cols)
			{
				stringBuilder.AppendFormat("{0}`~{1}`~", col.Key, col.Value);
			}
			stringBuilder.AppendFormat("|");
			foreach (KeyValuePair<int, List<string>> d in dic)
			{
				stringBuilder.AppendFormat("{0}`~{1}`~|", d.Key, string.Join("`~", d.Value.ToArray()));
			}
			return Encoding.GetEncoding("UTF-8").GetBytes(stringBuilder.ToString());
		}

		/// <summary>
		/// Returns the MD5 hash as 32 lowercase hex digits with no dashes.
		/// </summary>
		private string toMd5(byte[] bs)
		{
			System.Security.Cryptography.MD5 mD = System.Security.Cryptography.MD5.Create();
			byte[] array = mD.ComputeHash(bs);
			mD.Clear();
			return BitConverter.ToString(array).ToLower().Replace("-", string.Empty);
		}
	}
}
