// Stand-in for the Unity engine (UnityEngine.dll): JsonUtility by Unity's rules: the public and [SerializeField] fields of
// [Serializable] classes and structs (and of MonoBehaviours/ScriptableObjects); enums as numbers; no properties,
// dictionaries or nested arrays; a null string is written "", a null list [], a null nested class as its blank value;
// engine objects are referenced as {"instanceID":n} and not read back. Keys missing from the JSON leave fields as they are;
// a new nested object is made as Unity makes it (its parameterless constructor run if it has one, none needed).
// An object that is an ISerializationCallbackReceiver gets OnAfterDeserialize once its fields are read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private const int MaxDepth = 10;

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj, prettyPrint, 0);
			return sb.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			}
			object obj = Activator.CreateInstance(type, true);
			Fill(obj, Parse(json), 0);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (!string.IsNullOrEmpty(json))
			{
				Fill(objectToOverwrite, Parse(json), 0);
			}
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (EngineLoop.IsSerializedField(f))
					{
						yield return f;
					}
				}
			}
		}

		// ---- writing ----

		private static void NewLine(StringBuilder sb, bool pretty, int indent)
		{
			if (pretty)
			{
				sb.Append('\n').Append(' ', indent * 4);
			}
		}

		private static void WriteObject(StringBuilder sb, object obj, bool pretty, int indent)
		{
			// Unity calls OnBeforeSerialize on an ISerializationCallbackReceiver before writing
			// it, but this stub never does. Fields that such an object fills only in that callback
			// are written as they stand.
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (indent >= MaxDepth && IsComposite(f.FieldType))
				{
					continue;
				}
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				NewLine(sb, pretty, indent + 1);
				WriteString(sb, f.Name);
				sb.Append(pretty ? ": " : ":");
				WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, indent + 1);
			}
			if (!first)
			{
				NewLine(sb, pretty, indent);
			}
			sb.Append('}');
		}

		private static bool IsComposite(Type t)
		{
			return !(t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t));
		}

		private static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int indent)
		{
			if (type == typeof(string))
			{
				WriteString(sb, (string)value ?? "");
			}
			else if (type == typeof(bool))
			{
				sb.Append((bool)value ? "true" : "false");
			}
			else if (type == typeof(float))
			{
				sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (type == typeof(double))
			{
				sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (type.IsEnum)
			{
				sb.Append(System.Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
			}
			else if (type == typeof(char))
			{
				sb.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture));
			}
			else if (type.IsPrimitive)
			{
				sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = value as Object;
				sb.Append("{\"instanceID\":").Append(o ? o.GetInstanceID() : 0).Append('}');
			}
			else if (value is IList || type.IsArray || typeof(IList).IsAssignableFrom(type))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = value as IList;
				sb.Append('[');
				for (int i = 0; list != null && i < list.Count; i++)
				{
					if (i > 0)
					{
						sb.Append(',');
					}
					NewLine(sb, pretty, indent + 1);
					WriteValue(sb, list[i], element, pretty, indent + 1);
				}
				if (list != null && list.Count > 0)
				{
					NewLine(sb, pretty, indent);
				}
				sb.Append(']');
			}
			else
			{
				WriteObject(sb, value ?? Activator.CreateInstance(type, true), pretty, indent);
			}
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < 0x20)
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}

		// ---- reading ----

		// 数値は文字列のまま持つ (Number)
		private sealed class Number
		{
			public string text;
		}

		internal static void Fill(object target, object parsed, int depth)
		{
			Dictionary<string, object> values = parsed as Dictionary<string, object>;
			if (values == null)
			{
				throw new ArgumentException("JSON must represent an object type.");
			}
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object v;
				if (values.TryGetValue(f.Name, out v) && !typeof(Object).IsAssignableFrom(f.FieldType))
				{
					f.SetValue(target, Convert(v, f.FieldType, f.GetValue(target), depth));
				}
			}
			// Unity の直列化と同じく、読み込んだ後に知らせる
			ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
			if (receiver != null)
			{
				receiver.OnAfterDeserialize();
			}
		}

		private static object Convert(object v, Type type, object current, int depth)
		{
			Number n = v as Number;
			if (typeof(Object).IsAssignableFrom(type))
			{
				// エンジンのオブジェクトの参照は読み戻さない (配列の要素も)
				return current;
			}
			if (type == typeof(string))
			{
				return v as string ?? (n != null ? n.text : "");
			}
			if (type == typeof(bool))
			{
				return v is bool ? v : (n != null && n.text != "0");
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, n == null ? 0L : long.Parse(n.text, CultureInfo.InvariantCulture));
			}
			if (type == typeof(char))
			{
				return (char)(n == null ? 0 : int.Parse(n.text, CultureInfo.InvariantCulture));
			}
			if (type.IsPrimitive)
			{
				if (n == null)
				{
					return Activator.CreateInstance(type);
				}
				if (type == typeof(float) || type == typeof(double))
				{
					return System.Convert.ChangeType(double.Parse(n.text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
				}
				return System.Convert.ChangeType(decimal.Parse(n.text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<object> items = v as List<object> ?? new List<object>();
				IList list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					object item = Convert(items[i], element, null, depth + 1);
					if (type.IsArray)
					{
						list[i] = item;
					}
					else
					{
						list.Add(item);
					}
				}
				return list;
			}
			if (depth >= MaxDepth || !(v is Dictionary<string, object>))
			{
				return current;
			}
			object obj = current ?? EngineLoop.NewInstance(type);
			Fill(obj, v, depth + 1);
			return obj;
		}

		internal static object Parse(string json)
		{
			int pos = 0;
			object value = ParseValue(json, ref pos);
			return value;
		}

		private static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos]))
			{
				pos++;
			}
		}

		private static object ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length)
			{
				throw new ArgumentException("JSON parse error: unexpected end.");
			}
			char c = s[pos];
			if (c == '{')
			{
				Dictionary<string, object> obj = new Dictionary<string, object>();
				pos++;
				SkipSpace(s, ref pos);
				// Input that ends right after '{' or '[', or inside a list of members or elements,
				// makes this indexing run past the end. It then throws IndexOutOfRangeException,
				// where Unity reports malformed JSON as an ArgumentException.
				if (s[pos] == '}')
				{
					pos++;
					return obj;
				}
				while (true)
				{
					SkipSpace(s, ref pos);
					string key = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					Expect(s, ref pos, ':');
					obj[key] = ParseValue(s, ref pos);
					SkipSpace(s, ref pos);
					if (s[pos] == ',')
					{
						pos++;
						continue;
					}
					Expect(s, ref pos, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				List<object> list = new List<object>();
				pos++;
				SkipSpace(s, ref pos);
				if (s[pos] == ']')
				{
					pos++;
					return list;
				}
				while (true)
				{
					list.Add(ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (s[pos] == ',')
					{
						pos++;
						continue;
					}
					Expect(s, ref pos, ']');
					return list;
				}
			}
			if (c == '"')
			{
				return ParseString(s, ref pos);
			}
			int start = pos;
			while (pos < s.Length && ",}] \t\r\n".IndexOf(s[pos]) < 0)
			{
				pos++;
			}
			string word = s.Substring(start, pos - start);
			switch (word)
			{
				case "true": return true;
				case "false": return false;
				case "null": return null;
			}
			return new Number { text = word };
		}

		private static void Expect(string s, ref int pos, char c)
		{
			if (pos >= s.Length || s[pos] != c)
			{
				throw new ArgumentException("JSON parse error: '" + c + "' expected at " + pos + ".");
			}
			pos++;
		}

		private static string ParseString(string s, ref int pos)
		{
			Expect(s, ref pos, '"');
			StringBuilder sb = new StringBuilder();
			// An unterminated string likewise throws IndexOutOfRangeException here, rather than
			// the ArgumentException Unity gives.
			while (s[pos] != '"')
			{
				char c = s[pos++];
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				char e = s[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber)); pos += 4; break;
					default: sb.Append(e); break;
				}
			}
			pos++;
			return sb.ToString();
		}
	}
}
