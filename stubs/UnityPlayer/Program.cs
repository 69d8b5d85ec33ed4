// Stand-in for the Unity player (the host's part): loads the game's assembly (Assembly-CSharp), builds the boot scene
// (the main camera, the canvases CanvasManager finds, the object holding CommonController) and runs the frame loop of the
// engine stand-in. Input and screen are text, one command a line, from a script file (first argument) or standard input:
//   click <GameObject name or path>          a tap on the object, as the EventSystem gives it ("<name or path>#n":
//                                            the n-th active object of that name, in the order they were made)
//   call <Component>.<Method> [argument]     the method on the active component of that type (what a button
//                                            wired in a prefab would call; private too: a listener the code wires to
//                                            the prefab's buttons, e.g. BasicMessageDialog.onButtonClicked 1);
//                                            "<Component>#n.<Method>" on the n-th active one (numbered as for click)
//                                            An explicit interface method is called by its short name; a method taking
//                                            one object (e.g. the GameObject a touch came from) gets none when no
//                                            argument is given (a string gets "", as an empty field hands over); one
//                                            taking a component gets that component of the
//                                            object named by the argument (name or path, "#n" as for click)
//   drag <from> <to>                         a finger dragging the object <from> onto the object <to> (names or paths):
//                                            pressed, held half a second (a long press lifts what it lifts), moved onto
//                                            <to> and lifted there; the EventSystem's enter, exit, down, up, begin-drag,
//                                            drag, drop and end-drag handlers run in Unity's order (16 frames run)
//   open <url>                               the app opened again by a link (the page it sent the player to returns
//                                            with it): it pauses, the link becomes the launch URL (IntentPlugin), and it
//                                            resumes (OnApplicationPause false)
//   type <InputField name or path> <text>    the text typed into the field (or into the Text that shows it)
//   select <Dropdown name or path> <option>  the option picked from the dropdown's list (the list is the prefab's, not
//                                            written: an option it lacks is added); a handler wired to the pick is a call
//   select <Slider name or path> <value>     the slider moved to the value as a finger's drag moves it (its value, its
//                                            onValueChanged)
//   gui <name>                               a click on the OnGUI button or toggle of that name ("label/text" for the
//                                            one after that label), taken by the next frame's OnGUI pass (one frame runs)
//   gui <name> = <text>                      the text typed into the OnGUI text field after the label <name> (one frame)
//   frames <n>                               runs n frames (1/30 s each)
//   wait <GameObject name or path> [seconds] runs frames until the object (looked up as "#n" looks; "#n" too) is active,
//                                            as a player waits for a screen: what the match thread and the server's polling
//                                            bring comes by the machine's clock, not by a count of frames (a child missing
//                                            under a placeholder is waited for, not made). After the seconds of
//                                            that clock (120 if none are given) it says so and goes on
//   screen                                   the current scene, the texts of the active objects, the values of the
//                                            active sliders, the cards the active card views show and the controls
//                                            the last OnGUI pass drew
//   quit
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
	public static class Program
	{
		private static readonly string[] Canvases = { "CvBack", "CvMenu", "CvFade", "CvOverlap", "CvOverlap2", "CvFore", "CvDebug", "CvDebugDisp" };

		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			Boot(Assembly.Load("Assembly-CSharp"));
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				if (line == "quit")
				{
					break;
				}
				Console.WriteLine("> " + line);
				try
				{
					Run(line);
				}
				catch (Exception e)
				{
					// a handler run by "call" throws inside Invoke: its own exception is the one to show, with its stack
					Console.WriteLine(e is TargetInvocationException && e.InnerException != null ? "error: " + e.InnerException : "error: " + e.Message);
				}
			}
			// the app quits as a whole, as the OS ends it, whatever a match engine thread is doing: not Environment.Exit,
			// whose stop of each other thread can deadlock in Mono with a thread just taking a contended lock (the match
			// AI in AIMessageQueue), nor a return, which waits for that thread
			Console.Out.Flush();
			_exit(0);
			return 0;
		}

		[DllImport("libc")]
		private static extern void _exit(int status);

		/// <summary>The boot scene: canvases first, so that the managers CommonController makes in its Awake find them</summary>
		public static void Boot(Assembly game)
		{
			EngineLoop.GameAssembly = game;
			EngineLoop.Reset();
			GameObject camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			new GameObject("EventSystem", typeof(EventSystem));
			foreach (string name in Canvases)
			{
				new GameObject(name, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
			}
			// A debug build's boot scene holds the log viewer (LogCallback, its children Inspector/LogCallback.json) on its own
			// object and canvas, not under CvDebug or CvDebugDisp, which CommonController hides at the start.
			GameObject log = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("LogCallback"));
			log.name = "LogCallback";
			log.AddComponent<Canvas>();
			log.AddComponent<CanvasScaler>();
			log.AddComponent<GraphicRaycaster>();
			// The boot scene's CommonController holds the debug settings prefab (a placeholder holding DebugSetting, whose
			// GUI skin is blank art), set before its Awake as a scene's serialized fields are.
			GameObject common = new GameObject("CommonController");
			common.SetActive(false);
			Component controller = common.AddComponent(game.GetType("CommonController", true));
			GameObject debugSetting = Resources.Load<GameObject>("DebugSetting");
			Component setting = debugSetting.GetComponent(game.GetType("DebugSetting", true));
			setting.GetType().GetField("customSkin", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(setting, Resources.Load<GUISkin>("DebugSettingSkin"));
			controller.GetType().GetField("mDebugSettingPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, debugSetting);
			common.SetActive(true);
		}

		public static void Run(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2);
			string rest = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "click":
					if (!EventSystem.SimulateClick(Find(rest)))
					{
						Console.WriteLine("nothing took the click on " + rest);
					}
					break;
				case "call":
					Call(rest);
					break;
				case "drag":
					string[] ends = rest.Split(new[] { ' ' }, 2);
					if (ends.Length < 2 || !EventSystem.SimulateDrag(Find(ends[0]), Find(ends[1].Trim())))
					{
						Console.WriteLine("nothing took the drop on " + (ends.Length < 2 ? "" : ends[1].Trim()));
					}
					break;
				case "open":
					// the app comes back to the front by the link, as a device hands it over: it was away (paused), the
					// intent plug-in keeps the link, and the game is told it is back
					SendToAll("OnApplicationPause", true);
					IntentPlugin.Instance.OpenedBy(rest);
					SendToAll("OnApplicationPause", false);
					break;
				case "type":
					string[] field = rest.Split(new[] { ' ' }, 2);
					GameObject go = Find(field[0]);
					InputField input = go.GetComponents<InputField>().FirstOrDefault();
					Text shown = go.GetComponents<Text>().FirstOrDefault();
					if (input == null && shown != null)
					{
						// a Text that shows what is typed (the InputField around it stands in the unwritten prefab)
						shown.text = field.Length > 1 ? field[1] : "";
						break;
					}
					input = input ?? go.GetComponent<InputField>();
					if (input == null)
					{
						throw new ArgumentException(field[0] + " has no InputField");
					}
					input.SimulateTyping(field.Length > 1 ? field[1] : "");
					break;
				case "select":
					string[] pick = rest.Split(new[] { ' ' }, 2);
					Slider slider = Find(pick[0]).GetComponents<Slider>().FirstOrDefault();
					if (slider != null)
					{
						// a finger's drag: the value set (clamped to the range), its onValueChanged
						slider.value = float.Parse(pick[1], CultureInfo.InvariantCulture);
						break;
					}
					Dropdown dropdown = Find(pick[0]).GetComponent<Dropdown>();
					if (dropdown.options.All(o => o.text != pick[1]))
					{
						dropdown.options.Add(new Dropdown.OptionData(pick[1]));
					}
					dropdown.value = dropdown.options.FindIndex(o => o.text == pick[1]);
					dropdown.RefreshShownValue();
					break;
				case "gui":
					int eq = rest.IndexOf(" = ", StringComparison.Ordinal);
					if (eq < 0)
					{
						GUIInput.Press(rest);
					}
					else
					{
						GUIInput.Enter(rest.Substring(0, eq), rest.Substring(eq + 3));
					}
					EngineLoop.Frame();
					if (GUIInput.Untaken())
					{
						Console.WriteLine("no OnGUI control took " + rest);
					}
					break;
				case "frames":
					EngineLoop.Frames(int.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "wait":
					Wait(rest);
					break;
				case "screen":
					Console.Write(Screen());
					break;
				default:
					throw new ArgumentException("unknown command " + parts[0]);
			}
		}

		/// <summary>A message with one value to every active object, as the player sends OnApplicationPause</summary>
		private static void SendToAll(string message, object value)
		{
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct().ToArray())
			{
				if (go != null && go.activeInHierarchy)
				{
					go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		/// <summary>wait name [seconds]: frames until the object is active, within that many seconds of the machine's clock</summary>
		private static void Wait(string text)
		{
			int space = text.LastIndexOf(' ');
			double seconds;
			if (space < 0 || !double.TryParse(text.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				seconds = 120;
				space = text.Length;
			}
			string name = text.Substring(0, space);
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			while (Found(name, false) == null)
			{
				if (clock.Elapsed.TotalSeconds >= seconds)
				{
					Console.WriteLine("wait: " + name + " not active after " + seconds.ToString(CultureInfo.InvariantCulture) + " s");
					return;
				}
				EngineLoop.Frame();
			}
		}

		/// <summary>The active object of that name or path (as GameObject.Find); "name#n" the n-th of those, in the order they were made</summary>
		private static GameObject Find(string nameOrPath)
		{
			GameObject go = Found(nameOrPath);
			if (go == null)
			{
				throw new ArgumentException("no active object " + nameOrPath);
			}
			return go;
		}

		// grow: false looks a plain name up as "#1" does, where GameObject.Find would make a missing child under a placeholder
		private static GameObject Found(string nameOrPath, bool grow = true)
		{
			int hash = nameOrPath.LastIndexOf('#');
			int nth;
			return hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth)
				? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => Matches(t, nameOrPath.Substring(0, hash))).Select(t => t.gameObject).Skip(nth - 1).FirstOrDefault()
				: grow ? GameObject.Find(nameOrPath) : Found(nameOrPath + "#1");
		}

		private static bool Matches(Transform t, string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			{
				if (t == null || t.name != parts[i])
				{
					return false;
				}
			}
			return !path.StartsWith("/") || t == null;
		}

		/// <summary>call Component.Method [argument]: the argument is converted to the method's one parameter</summary>
		private static void Call(string text)
		{
			string[] parts = text.Split(new[] { ' ' }, 2);
			int dot = parts[0].LastIndexOf('.');
			string typeName = parts[0].Substring(0, dot);
			string methodName = parts[0].Substring(dot + 1);
			// "<Component>#n": the n-th active one, numbered as click numbers objects (in the order they were made)
			int hash = typeName.LastIndexOf('#');
			int nth = 1;
			if (hash > 0 && int.TryParse(typeName.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth))
			{
				typeName = typeName.Substring(0, hash);
			}
			Type type = EngineLoop.GameAssembly.GetTypes().FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(Component).IsAssignableFrom(t));
			if (type == null)
			{
				throw new ArgumentException("no component type " + typeName);
			}
			MonoBehaviour target = UnityEngine.Object.FindObjectsOfType(type).OfType<MonoBehaviour>().Where(c => c.isActiveAndEnabled).Skip(nth - 1).FirstOrDefault();
			if (target == null)
			{
				throw new ArgumentException("no active " + typeName + (nth > 1 ? " #" + nth : ""));
			}
			MethodInfo[] named = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == methodName || m.Name.EndsWith("." + methodName, StringComparison.Ordinal)).ToArray();
			MethodInfo method = named.FirstOrDefault(m => m.GetParameters().Length == (parts.Length > 1 ? 1 : 0))
				?? (parts.Length > 1 ? null : named.FirstOrDefault(m => m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsValueType));
			// no argument: a string parameter gets "" (what an empty field hands over), another object none
			object[] arguments = method != null && method.GetParameters().Length == 1 ? new object[] { method.GetParameters()[0].ParameterType == typeof(string) ? "" : null } : null;
			if (method == null)
			{
				throw new ArgumentException("no method " + typeName + "." + methodName);
			}
			if (parts.Length > 1)
			{
				Type p = method.GetParameters()[0].ParameterType;
				// a component argument (the object a wired handler passes, e.g. the list's item) is that component of the named object
				arguments = new[] { typeof(Component).IsAssignableFrom(p) ? Find(parts[1]).GetComponent(p) : p.IsEnum ? Enum.Parse(p, parts[1]) : Convert.ChangeType(parts[1], p, CultureInfo.InvariantCulture) };
			}
			IEnumerator routine = method.Invoke(target, arguments) as IEnumerator;
			if (routine != null)
			{
				target.StartCoroutine(routine);
			}
		}

		/// <summary>The current scene (the game's SceneManager's, else the engine's active scene) and the texts of the active objects</summary>
		public static string Screen()
		{
			string scene = null;
			Type manager = EngineLoop.GameAssembly.GetType("Ws.SceneManager");
			MethodInfo now = manager == null ? null : manager.GetMethod("GetNowScene", Type.EmptyTypes);
			UnityEngine.Object instance = manager == null ? null : UnityEngine.Object.FindObjectOfType(manager);
			if (now != null && instance != null)
			{
				scene = (string)now.Invoke(instance, null);
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendLine("scene: " + (scene ?? UnityEngine.SceneManagement.SceneManager.GetActiveScene().name));
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
				{
					sb.AppendLine("  " + PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
				}
			}
			foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>())
			{
				if (s.isActiveAndEnabled)
				{
					sb.AppendLine("  slider " + PathOf(s.transform) + ": " + s.value.ToString(CultureInfo.InvariantCulture));
				}
			}
			// the card that each active card view of the game shows (its image: art that no text names)
			Type cardView = EngineLoop.GameAssembly.GetType("CardView");
			foreach (Behaviour view in cardView == null ? new Behaviour[0] : UnityEngine.Object.FindObjectsOfType(cardView).Cast<Behaviour>())
			{
				uint cardId = (uint)cardView.GetProperty("CardId").GetValue(view, null);
				if (view.isActiveAndEnabled && cardId != 0 && cardId != uint.MaxValue)
				{
					sb.AppendLine("  card " + PathOf(view.transform) + ": " + cardId);
				}
			}
			foreach (string control in GUIInput.Drawn)
			{
				sb.AppendLine("  gui " + control);
			}
			return sb.ToString();
		}

		private static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}
	}
}
