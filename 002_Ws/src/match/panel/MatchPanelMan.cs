/*
 * Runs the match UI as a reference-counted singleton. Init creates or shares the instance and Quit
 * releases it. Setup then instantiates the configured canvases and builds one child transform per
 * panel layer, and this must happen before panels or UI objects are added. Each frame, UpdateDelta
 * ticks the per-layer panel lists, shows queued info objects one at a time, animates a black wipe
 * image for fades and retires a single timed cut-in. A pixel-to-UI-camera coordinate map is
 * recomputed whenever the screen size changes, and per-layer Events let active layers consume a
 * back action in layer index order.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using static match.MatchCommon;
using Stage = match.defines.Stage;

namespace match.panel {
	internal class MatchPanelMan : IDisposable {
		/// <summary>
		/// Holds the back handlers for one panel layer; a handler returns true to say it consumed
		/// the back action.
		/// </summary>
		public class Events {
			public delegate bool OnBackHandler();
			public event OnBackHandler OnBack;

			/// <summary>
			/// Calls handlers in subscription order and stops at the first that returns true; with
			/// no handlers, or none returning true, the result is false.
			/// </summary>
			public bool InvokeOnBack() {
				if (OnBack != null) {
					var list = OnBack.GetInvocationList();
					foreach (var item in list) {
						if ((item as OnBackHandler)()) {
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Size of the per-layer arrays; the three layer groups below add up to 19 + 5 + 1 = 25
		/// entries.
		/// </summary>
		private const int LayerCount = 25;

		/// <summary>
		/// Layers created on the main canvas in this order; later entries become later siblings and
		/// so draw above earlier ones.
		/// </summary>
		private static PanelLayer[] g_panelLayers1 = new PanelLayer[] {
			PanelLayer.Filter,
			PanelLayer.ExcitementPointPlayerLabel,
			PanelLayer.PlayerLabel,
			PanelLayer.PanCtrl,
			PanelLayer.SwitchCamera,
			PanelLayer.HUD,
			PanelLayer.PenaltyShootoutScore,
			PanelLayer.Challenge,
			PanelLayer.Radar,
			PanelLayer.ExcitementPointPanel,
			PanelLayer.ExcitementPointPanelAnchor,
			PanelLayer.Score,
			PanelLayer.ExcitementPointCardLabel,
			PanelLayer.OverlayedHUD,
			PanelLayer.Panel,
			PanelLayer.MatchUpPanel,
			PanelLayer.CutIn,
			PanelLayer.Fade,
			PanelLayer.LiveIcon,
		};
		/// <summary>
		/// Placed on the front canvas when one is configured, otherwise appended to the main canvas
		/// after the first group.
		/// </summary>
		private static PanelLayer[] g_panelLayers2 = new PanelLayer[] {
			PanelLayer.Stamp,
			PanelLayer.SpeedCtrl,
			PanelLayer.StampSender,
			PanelLayer.OptionMenu,
			PanelLayer.ChallengeDialog,
		};
		/// <summary>
		/// Created only when an overlap canvas is configured; otherwise this layer's transform
		/// stays null.
		/// </summary>
		private static PanelLayer[] g_panelLayers3 = new PanelLayer[] {
			PanelLayer.ChallengeClearAnimation,
		};

		private List<IPanel>[] m_panels;
		private Transform[] m_layers;
		private Events[] m_events;
		private ValueBinder m_valueBinder;

		private GameObject m_canvas;
		private GameObject m_frontCanvas;
		private GameObject m_overlapCanvas;
		private RawImage m_wipeImage;
		private Camera m_camera;
		/// <summary>
		/// Linear map from pixels to UI camera units, ui = pixel * A + B per axis; identity (A 1, B
		/// 0) when there is no canvas camera.
		/// </summary>
		private float m_worldScreen2UIScreenXA;
		private float m_worldScreen2UIScreenXB;
		private float m_worldScreen2UIScreenYA;
		private float m_worldScreen2UIScreenYB;
		private float m_fadeTime;
		private float m_fadeDeltaTime;
		private Fade m_fadeType;
		/// <summary>
		/// Current wipe alpha, carried between fades so a new fade continues from the present
		/// darkness instead of jumping.
		/// </summary>
		private float m_fadeRate;

		private IPanel m_cutIn;
		private float m_cutInDeltaTime;
		private float m_cutInBeforeTime;
		private float m_cutInEndTime;
		/// <summary>
		/// Info objects waiting to be shown; only the head is active, and the rest stay hidden
		/// until it is destroyed.
		/// </summary>
		private Queue<GameObject> m_infos;

		private static MatchPanelMan g_instance;
		/// <summary>
		/// Count of Init calls not yet matched by Quit; the instance is disposed when it returns to
		/// zero.
		/// </summary>
		private static int g_ref = 0;

		#region property
		public static ValueBinder ValueBinder {
			get { return getInstance().m_valueBinder; }
		}

		public static bool IsTapped { get; set; }

		#endregion

		#region constructor
		/// <summary>
		/// m_camera is still null here, so the coordinate map starts as identity until setup
		/// assigns the canvas camera and recomputes it.
		/// </summary>
		private MatchPanelMan() {
			m_panels = new List<IPanel>[LayerCount];
			for (var i = 0; i < m_panels.Length; i++) {
				m_panels[i] = new List<IPanel>();
			}

			m_valueBinder = new ValueBinder();
			m_fadeType = Fade.None;
			m_fadeRate = 1.0f;

			m_infos = new Queue<GameObject>();

			updateScreenCoordinateParameters(Util.ScreenSize);
			var e = MatchEventMan.GetInstance();
			e.OnScreenSizeChanged += onScreenSizeChanged;
		}

		private static MatchPanelMan getInstance() {
			return g_instance;
		}

		/// <summary>
		/// Clears the shared instance first, so DelPanel, SetVisible and GetEvents return early
		/// afterwards; the other static accessors need a live instance.
		/// </summary>
		public void Dispose() {
			g_instance = null;

			var e = MatchEventMan.GetInstance();
			e.OnScreenSizeChanged -= onScreenSizeChanged;

			UnityEngine.Object.Destroy(m_canvas);
			UnityEngine.Object.Destroy(m_frontCanvas);
			if (m_overlapCanvas != null) {
				UnityEngine.Object.Destroy(m_overlapCanvas);
			}

			Util.Dispose(ref m_valueBinder);
		}

		public void Quit() {
			g_ref--;
			if (g_ref == 0) {
				Util.Dispose(ref g_instance);
			}
		}

		/// <summary>
		/// Each call adds a reference that a matching Quit must release; the first call creates the
		/// instance and later calls return the same one.
		/// </summary>
		public static MatchPanelMan Init() {
			g_ref++;
			var inst = g_instance;
			if (inst == null) {
				inst = new MatchPanelMan();
				g_instance = inst;
			}

			return inst;
		}

		public static void Setup(MatchPanelManConfig config) {
			getInstance().setup(config);
		}

		/// <summary>
		/// Must run after Init and before panels are added, because it creates m_layers and
		/// m_events. The wipe image is taken from the front canvas when one exists, otherwise from
		/// the main canvas.
		/// </summary>
		private void setup(MatchPanelManConfig config) {
			m_canvas = UnityEngine.Object.Instantiate(config.Canvas);
			m_canvas.name = Stage.UIName;
			m_canvas.transform.SetParent(Common.RootTransform);

			var canvas = m_canvas.GetComponent<Canvas>();
			if (canvas == null) {
				m_camera = null;
			} else {
				m_camera = canvas.worldCamera;
			}
			// Recomputed here because the canvas camera is only known now.
			updateScreenCoordinateParameters(Util.ScreenSize);

			Transform wipe = null;
			if (config.FrontCanvas == null) {
				wipe = m_canvas.transform.FindChildDFS(Stage.WipeName);
			} else {
				m_frontCanvas = UnityEngine.Object.Instantiate(config.FrontCanvas);
				m_frontCanvas.name = Stage.UIName;
				m_frontCanvas.transform.SetParent(Common.RootTransform);
				wipe = m_frontCanvas.transform.FindChildDFS(Stage.WipeName);
			}

			if (config.OverlapCanvas != null) {
				m_overlapCanvas = UnityEngine.Object.Instantiate(config.OverlapCanvas);
				m_overlapCanvas.name = Stage.UIName;
				m_overlapCanvas.transform.SetParent(Common.RootTransform);
			}

			m_fadeType = Fade.None;
			m_fadeRate = 1.0f;
			if (wipe != null) {
				m_wipeImage = wipe.gameObject.GetComponent<RawImage>();
				m_wipeImage.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
				m_wipeImage.enabled = false;
			}

			m_layers = new Transform[LayerCount];
			// Existing children of the canvas are counted so that created layers are named from 0
			// upward.
			var offset = m_canvas.transform.childCount;
			createLayers(m_layers, g_panelLayers1, m_canvas, offset);

			// When the second group shares the main canvas, offset is kept, so its layers are
			// named 19 to 23 after the first group's 0 to 18; a front canvas resets the count so
			// they start at 0.
			GameObject canvas2;
			if (m_frontCanvas == null) {
				canvas2 = m_canvas;
			} else {
				canvas2 = m_frontCanvas;
				offset  = canvas2.transform.childCount;
			}
			createLayers(m_layers, g_panelLayers2, canvas2, offset);

			if (m_overlapCanvas != null) {
				var canvas3 = m_overlapCanvas;
				offset = canvas3.transform.childCount;
				createLayers(m_layers, g_panelLayers3, canvas3, offset);
			}

			m_events = new Events[LayerCount];
			for (var i = 0; i < m_events.Length; i++) {
				m_events[i] = new Events();
			}
		}

		/// <summary>
		/// For each entry, adds a full-stretch RectTransform child on the canvas's Unity layer,
		/// names it by its position among the new children, and stores it at the enum value's
		/// index.
		/// </summary>
		private void createLayers(Transform[] layers, PanelLayer[] panelLayers, GameObject canvas, int offset) {
			foreach (var panelLayer in panelLayers) {
				var name = (canvas.transform.childCount - offset).ToString();
				GameObject layer = new GameObject(name);
				layer.SetLayerRecurcively(canvas.layer);
				var rectTransform = layer.AddComponent<RectTransform>();
				layer.AddComponent<CanvasRenderer>();
				rectTransform.anchorMin = new Vector2(0, 0);
				rectTransform.anchorMax = new Vector2(1, 1);
				rectTransform.sizeDelta = new Vector2(0, 0);
				layer.transform.SetParent(canvas.transform, false);
				layer.transform.SetSiblingIndex(canvas.transform.childCount - 1);

				layers[(int)panelLayer] = rectTransform;
			}
		}

		#endregion

		#region update
		/// <summary>
		/// Ticks enabled panels layer by layer in index order, then reveals the next info object,
		/// advances the fade, and retires the cut-in once its end time is reached.
		/// </summary>
		public void UpdateDelta(float deltaTime) {
			foreach (var panels in m_panels) {
				foreach (var panel in panels) {
					if (panel.Enable) {
						// An exception from one panel is caught and discarded, and the loop goes
						// on with the following panels.
						try {
							panel.UpdateDelta(deltaTime);
						} catch (Exception) {
						}
					}
				}
			}

			// Destroyed entries compare equal to null in Unity and are dropped. The first live
			// entry is activated and left at the head, so the next one waits until it is
			// destroyed.
			while (m_infos.Count > 0) {
				var info = m_infos.Peek();
				if (info == null) {
					m_infos.Dequeue();
					continue;
				}

				info.SetActive(true);
				break;
			}

			updateFade(deltaTime);

			if (m_cutIn != null) {
				m_cutInDeltaTime += deltaTime;
				// Example: with EndTime 2 and steps of 0.5, the cut-in is removed and disposed on
				// the fourth update.
				if (m_cutInDeltaTime >= m_cutInEndTime) {
					DelPanel(PanelLayer.CutIn, m_cutIn);
					Util.Dispose(ref m_cutIn);
				}
			}
		}
		#endregion

		#region panel/UI
		/// <summary>
		/// Returns silently when no instance exists; removing a panel that is not in the list,
		/// including null, leaves the list unchanged.
		/// </summary>
		public static void DelPanel(PanelLayer layer, IPanel panel) {
			var inst = MatchPanelMan.getInstance();
			if (inst == null) {
				return;
			}

			inst.m_panels[(int)layer].Remove(panel);
		}

		/// <summary>
		/// Only registers the panel for updates, hide notifications and DelPanel; its GameObject is
		/// attached through AddUI or AddInfo.
		/// </summary>
		public static void AddPanel(PanelLayer layer, IPanel panel) {
			var panels = getInstance().m_panels[(int)layer];
			panels.Add(panel);
		}

		/// <summary>
		/// UI要素を追加
		/// </summary>
		/// <param name="obj">UIのGameOjbect</param>
		public static void AddUI(PanelLayer layer, IPanel panel, GameObject obj) {
			getInstance().addUI(layer, panel, obj);
		}

		/// <summary>
		/// The object first takes the main canvas's Unity layer, then, once parented, the layer
		/// transform's own, which matches the canvas that panel layer was created on.
		/// </summary>
		private void addUI(PanelLayer layer, IPanel panel, GameObject obj) {
			obj.SetLayerRecurcively(m_canvas.gameObject.layer);
			obj.transform.SetParent(m_layers[(int)layer], false);
			obj.SetLayerRecurcively(m_layers[(int)layer].gameObject.layer);
		}

		public static void AddInfo(PanelLayer layer, IPanel panel, GameObject obj) {
			getInstance().addInfo(layer, panel, obj);
		}

		/// <summary>
		/// Attached like any UI object but hidden and queued; UpdateDelta activates it when it
		/// reaches the head of the queue.
		/// </summary>
		private void addInfo(PanelLayer layer, IPanel panel, GameObject obj) {
			addUI(layer, panel, obj);
			m_infos.Enqueue(obj);
			obj.SetActive(false);
		}

		public static void SetVisible(PanelLayer layer, bool visible) {
			if (getInstance() == null) {
				return;
			}

			getInstance().setVisible(layer, visible);
		}

		/// <summary>
		/// Hiding calls OnBeforeDisable on each of the layer's panels before deactivating, and does
		/// nothing if the layer is already inactive; showing activates without notifying. A layer
		/// whose transform was never created is ignored.
		/// </summary>
		private void setVisible(PanelLayer layer, bool visible) {
			var index = (int)layer;
			if (m_layers[index] == null) {
				return;
			}

			var obj = m_layers[index].gameObject;
			if (visible) {
				obj.SetActive(true);
			} else {
				if (!obj.activeSelf) {
					return;
				}

				foreach (var panel in m_panels[index]) {
					panel.OnBeforeDisable();
				}
				obj.SetActive(false);
			}
		}

		private void onScreenSizeChanged(Vector2 size) {
			updateScreenCoordinateParameters(size);
		}

		/// <summary>
		/// Maps pixels onto the orthographic view centred at 0. Example: orthographicSize 5, aspect
		/// 16/9 and a 1920x1080 screen give XA ≈ 0.00926, XB ≈ -8.89, YA ≈ 0.00926 and YB = -5, so
		/// pixel (960, 540) maps to (0, 0) and (1920, 1080) maps to about (8.89, 5).
		/// </summary>
		private void updateScreenCoordinateParameters(Vector2 screenSize) {
			var cam = m_camera;
			if (cam == null) {
				m_worldScreen2UIScreenXA = 1.0f;
				m_worldScreen2UIScreenXB = 0.0f;
				m_worldScreen2UIScreenYA = 1.0f;
				m_worldScreen2UIScreenYB = 0.0f;
				return;
			}

			var h = cam.orthographicSize;
			var asp = cam.aspect;
			m_worldScreen2UIScreenXA = 2.0f * h * asp / screenSize.x;
			m_worldScreen2UIScreenXB = -h * asp;
			m_worldScreen2UIScreenYA = 2.0f * h / screenSize.y;
			m_worldScreen2UIScreenYB = -h;
		}
		#endregion

		#region 座標変換
		/// <summary>
		/// Projects with Common.Camera into pixels, then into the UI camera's space; z passes
		/// through unchanged.
		/// </summary>
		public static Vector3 WorldToUIScreenPoint(Vector3 worldPos) {
			var screenPos = Common.Camera.WorldToScreenPoint(worldPos);
			return ScreenPointToUIScreenPoint(screenPos);
		}

		public static Vector3 ScreenPointToUIScreenPoint(Vector3 screenPos) {
			var inst = getInstance();
			screenPos.x = screenPos.x * inst.m_worldScreen2UIScreenXA + inst.m_worldScreen2UIScreenXB;
			screenPos.y = screenPos.y * inst.m_worldScreen2UIScreenYA + inst.m_worldScreen2UIScreenYB;
			return screenPos;
		}

		/// <summary>
		/// Only the scale factors apply, because a size is a difference between points and the
		/// offsets cancel.
		/// </summary>
		public static Vector2 ScreenSizeToUIScreenSize(Vector2 size) {
			var inst = getInstance();
			size.x *= inst.m_worldScreen2UIScreenXA;
			size.y *= inst.m_worldScreen2UIScreenYA;
			return size;
		}

		#endregion

		#region フェード
		public static void FadeOut(float time) {
			getInstance().fadeOut(time);
		}

		/// <summary>
		/// Restarts the elapsed time; the starting alpha comes from m_fadeRate, so an interrupted
		/// fade in continues from its current darkness.
		/// </summary>
		private void fadeOut(float time) {
			m_fadeTime = time;
			m_fadeDeltaTime = 0.0f;
			m_fadeType = Fade.FadeOut;
		}

		public static void FadeIn(float time) {
			getInstance().fadeIn(time);
		}

		private void fadeIn(float time) {
			m_fadeTime  = time;
			m_fadeDeltaTime = 0.0f;
			m_fadeType = Fade.FadeIn;
		}

		public static bool IsFadeIn() {
			return getInstance().isFadeIn();
		}

		private bool isFadeIn() {
			return m_fadeType == Fade.FadeIn;
		}

		public static bool IsFadeOut() {
			return getInstance().isFadeOut();
		}

		private bool isFadeOut() {
			return m_fadeType == Fade.FadeOut;
		}

		public static bool IsFadeOutFinished() {
			return getInstance().isFadeOutFinished();
		}

		/// <summary>
		/// updateFade(0) first completes any fade whose time has already elapsed, such as one with
		/// time 0. The result is true only when no fade is running and the wipe is shown fully
		/// opaque, which a completed fade out leaves and a completed fade in does not.
		/// </summary>
		private bool isFadeOutFinished() {
			updateFade(0.0f);

			var wipe = m_wipeImage;
			if (wipe == null) {
				return false;
			}
			if (m_fadeType != Fade.None) {
				return false;
			}

			return wipe.enabled && wipe.color.a >= 1.0f;
		}

		/// <summary>
		/// Fade out: alpha is elapsed/time but never below the current m_fadeRate. Example: with
		/// time 1 from alpha 0.6, the ratio 0.2 after 0.2 s is raised to 0.6, after 0.8 s alpha is
		/// 0.8, and at 1 s alpha is 1 and the fade ends. Because m_fadeRate starts at 1, a fade out
		/// before any fade in is fully black from its first update.
		/// </summary>
		private void updateFade(float deltaTime) {
			switch (m_fadeType) {
			case Fade.None:
				return;
			case Fade.FadeOut:
				m_fadeDeltaTime += deltaTime;
				float rate;
				if (m_fadeDeltaTime >= m_fadeTime) {
					rate = 1.0f;
					m_fadeType = Fade.None;
				} else {
					rate = m_fadeDeltaTime / m_fadeTime;
					if (rate < m_fadeRate) {
						rate = m_fadeRate;
					}
				}
				if (m_wipeImage != null) {
					m_wipeImage.color = new Color(0.0f, 0.0f, 0.0f, rate);
					m_wipeImage.enabled = true;
				}
				m_fadeRate = rate;
				break;
			// Fade in: inRate is elapsed/time but at least 1 - m_fadeRate, and alpha is 1 -
			// inRate. Example: with time 0.5 after a full fade out, alpha is 0.5 after 0.25 s; on
			// completion the wipe is hidden and m_fadeRate becomes 0.
			case Fade.FadeIn:
				m_fadeDeltaTime += deltaTime;
				if (m_fadeDeltaTime >= m_fadeTime) {
					m_fadeType = Fade.None;
					if (m_wipeImage != null) {
						m_wipeImage.enabled = false;
					}
					m_fadeRate = 0.0f;
				} else {
					var inRate = m_fadeDeltaTime / m_fadeTime;
					if (inRate < 1.0f - m_fadeRate) {
						inRate = 1.0f - m_fadeRate;
					}
					if (m_wipeImage != null) {
						m_wipeImage.color = new Color(0.0f, 0.0f, 0.0f, 1 - inRate);
						m_wipeImage.enabled = true;
					}
					m_fadeRate = 1.0f - inRate;
				}
				break;
			}
		}

		#endregion

		#region カットイン
		public static void ShowCutIn(PanelID panel) {
			getInstance().showCutIn(panel);
		}

		/// <summary>
		/// Does nothing when the panel's config is not a MatchPanelCutInConfig or the panel cannot
		/// be created; timing restarts from 0 with the config's BeforeTime and EndTime.
		/// </summary>
		private void showCutIn(PanelID panel) {
			var config = Common.PanelDB[panel.ID] as MatchPanelCutInConfig;
			if (config == null) {
				return;
			}

			var cutIn = MatchPanel.CreatePanel(panel);
			if (cutIn == null) {
				return;
			}

			// Replaces any running cut-in; the old one is removed from the CutIn layer list and
			// disposed here.
			DelPanel(PanelLayer.CutIn, m_cutIn);
			Util.Dispose(ref m_cutIn);
			AddPanel(PanelLayer.CutIn, cutIn);
			m_cutIn = cutIn;
			m_cutInDeltaTime = 0.0f;
			m_cutInBeforeTime = config.BeforeTime;
			m_cutInEndTime = config.EndTime;
		}

		public static bool IsCutInTransitionTime() {
			return getInstance().isCutInTransitionTime();
		}

		/// <summary>
		/// Before any cut-in both values are 0, so this returns true; after a cut-in ends, the last
		/// elapsed value is kept.
		/// </summary>
		private bool isCutInTransitionTime() {
			return m_cutInDeltaTime >= m_cutInBeforeTime;
		}
		#endregion

		#region Layout
		public static void UpdateUILayout() {
			getInstance().updateUILayout();
		}

		/// <summary>
		/// Rebuilds layout immediately on each existing canvas root instead of waiting for the next
		/// layout pass.
		/// </summary>
		private void updateUILayout() {
			LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)m_canvas.transform);
			if (m_frontCanvas != null) {
				LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)m_frontCanvas.transform);
			}
			if (m_overlapCanvas != null) {
				LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)m_overlapCanvas.transform);
			}
		}
		#endregion

		#region
		/// <summary>
		/// Returns null when no instance exists; callers subscribe to the returned object to handle
		/// back on that layer.
		/// </summary>
		public static Events GetEvents(PanelLayer layer) {
			var inst = getInstance();
			if (inst == null) {
				return null;
			}

			return inst.m_events[(int)layer];
		}

		/// <summary>
		/// Asks each layer in index order, skipping those with no transform or an inactive one, and
		/// returns true at the first layer whose handlers consume the back action; an exception is
		/// caught and reported as false.
		/// </summary>
		public bool InvokeOnBack() {
			try {
				for (var m = 0; m < m_events.Length; m++) {
					var tr = m_layers[m];
					if (tr == null || !tr.gameObject.activeSelf) {
						continue;
					}
					if (m_events[m].InvokeOnBack()) {
						return true;
					}
				}
			} catch (Exception) {
			}

			return false;
		}
		#endregion

		#region inner class
		private enum Fade {
			None,
			FadeOut,
			FadeIn,
		}
		#endregion
	}
}

namespace match.panel {
	/// <summary>
	/// setup requires Canvas. Leaving FrontCanvas empty moves the second layer group onto the main
	/// canvas, and leaving OverlapCanvas empty omits the third.
	/// </summary>
	[CreateAssetMenu(fileName = "new - MatchPanelManConfig", menuName = "Wscs/Match/パネルの設定/パネルマネジャ")]
	internal class MatchPanelManConfig : ScriptableObject {
		public GameObject Canvas;
		public GameObject FrontCanvas;
		public GameObject OverlapCanvas;
	}
}
