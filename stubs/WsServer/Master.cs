// Stand-in for the game server: master data, read from the same table files the client loads
// (002_Ws/Assets/ws/masterdata/<name>/<Name>.json: {"columns":[...], "data":[{"l":[...]}]}, one row per id).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WsServer
{
	public sealed class Master
	{
		public sealed class Table
		{
			public readonly Dictionary<string, int> Columns = new Dictionary<string, int>();
			public readonly SortedDictionary<int, List<string>> Rows = new SortedDictionary<int, List<string>>();

			public string Get(int id, string column)
			{
				return Rows[id][Columns[column]];
			}
		}

		private readonly string _root;
		private readonly Dictionary<string, Table> _tables = new Dictionary<string, Table>();

		private Master(string root)
		{
			_root = root;
		}

		/// <summary>The assets folder: WS_ASSETS, else the first 002_Ws/Assets found walking up from here (as the client looks)</summary>
		public static string FindAssets()
		{
			string env = Environment.GetEnvironmentVariable("WS_ASSETS");
			if (!string.IsNullOrEmpty(env))
			{
				return env;
			}
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string candidate = Path.Combine(Path.Combine(d.FullName, "002_Ws"), "Assets");
					if (Directory.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return "Assets";
		}

		public static Master Load(string root)
		{
			return new Master(root);
		}

		/// <summary>The table (empty if the client ships none)</summary>
		public Table this[string name]
		{
			get
			{
				Table table;
				if (!_tables.TryGetValue(name, out table))
				{
					table = new Table();
					string file = Path.Combine(Path.Combine(Path.Combine(_root, "ws/masterdata"), name.ToLowerInvariant()), name + ".json");
					if (File.Exists(file))
					{
						Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(file));
						List<string> columns = ((List<object>)json["columns"]).Cast<string>().ToList();
						for (int i = 0; i < columns.Count; i++)
						{
							table.Columns[columns[i]] = i;
						}
						foreach (Dictionary<string, object> row in (List<object>)json["data"])
						{
							List<string> cells = ((List<object>)row["l"]).Cast<string>().ToList();
							table.Rows.Add(int.Parse(cells[columns.IndexOf("id")]), cells);
						}
					}
					_tables[name] = table;
				}
				return table;
			}
		}
	}
}
