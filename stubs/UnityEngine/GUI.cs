// Stand-in for the Unity engine (UnityEngine.dll): the immediate-mode GUI (GUI, GUILayout) that debug overlays use.
// Nothing is drawn: the controls of each frame's OnGUI pass are kept as data (GUIInput.Drawn), and the host's input
// reaches them by name (GUIInput.Press, GUIInput.Enter) at the next pass, as a click or typing would: a button is
// true once, a toggle flips, a text field returns the text entered; GUI.changed tells of it as in Unity. A control's
// name is its text (a text field's: the label drawn before it); "label/text" names it after the last label drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			normal = new GUIStyleState { textColor = other.normal.textColor };
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		// a new skin holds one custom style, as Unity's does
		public GUIStyle[] customStyles = { new GUIStyle() };
	}

	public sealed class GUILayoutOption { }

	public static class GUIUtility
	{
		// The clipboard; the stand-in keeps it in memory for the run instead of the system's.
		public static string systemCopyBuffer { get; set; } = "";

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			var pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1f))
				* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; set; } = new GUISkin();
		public static bool changed { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static bool Button(Rect position, string text, GUIStyle style) { return GUIInput.Button(text); }

		public static void Label(Rect position, string text, GUIStyle style) { GUIInput.Label(text); }

		/// <summary>Runs the window's contents and leaves the window where it is (it cannot be dragged).</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			func(id);
			return clientRect;
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) { GUIInput.Label(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUIInput.Button(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUIInput.Toggle(value, text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUIInput.TextField(text); }
	}

	/// <summary>The host's and tests' side of the GUI: what the last OnGUI pass drew, and input for the next one.</summary>
	public static class GUIInput
	{
		private static readonly List<string> s_drawn = new List<string>();
		private static int s_frame = -1;
		private static string s_label = "";
		private static string s_target;
		private static string s_text;

		/// <summary>The controls of the last OnGUI pass: "label X", "button X", "toggle [x] X", "field X = value".</summary>
		public static IList<string> Drawn { get { return s_frame == Time.frameCount ? s_drawn.AsReadOnly() : new List<string>().AsReadOnly(); } }

		/// <summary>A click on the button or toggle of that name at the next OnGUI pass.</summary>
		public static void Press(string name)
		{
			s_target = name;
			s_text = null;
		}

		/// <summary>The text typed into the text field of that name at the next OnGUI pass.</summary>
		public static void Enter(string name, string text)
		{
			s_target = name;
			s_text = text;
		}

		/// <summary>Whether input given is still waiting for a control of its name (none was drawn); it is dropped.</summary>
		public static bool Untaken()
		{
			bool untaken = s_target != null;
			s_target = null;
			return untaken;
		}

		// a new frame's pass starts a new list of controls
		private static void Draw(string entry)
		{
			if (Time.frameCount != s_frame)
			{
				s_frame = Time.frameCount;
				s_drawn.Clear();
				s_label = "";
				GUI.changed = false;
			}
			s_drawn.Add(entry);
		}

		private static bool Takes(string name, bool text)
		{
			if (s_target == null || (s_text != null) != text || (s_target != name && s_target != s_label + "/" + name))
			{
				return false;
			}
			s_target = null;
			GUI.changed = true;
			return true;
		}

		internal static void Label(string text)
		{
			Draw("label " + text);
			s_label = text;
		}

		internal static bool Button(string text)
		{
			Draw("button " + text);
			return Takes(text, false);
		}

		internal static bool Toggle(bool value, string text)
		{
			bool result = Takes(text, false) ? !value : value;
			Draw("toggle [" + (result ? "x" : " ") + "] " + text);
			return result;
		}

		internal static string TextField(string text)
		{
			string name = s_label;
			string entered = s_text;
			string result = Takes(name, true) ? entered : text;
			Draw("field " + name + " = " + result);
			return result;
		}
	}
}
