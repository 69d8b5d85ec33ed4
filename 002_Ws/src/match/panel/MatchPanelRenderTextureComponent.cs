/*
 * Renders a separate scene built from prefabs into a RenderTexture shown on this object's
 * RawImage, and provides a two-state toggle button. The scene is placed on one Unity layer, its
 * camera and lights are limited to that layer, and its active state follows the component's. The
 * texture is rebuilt whenever the screen size changes.
 */
using UnityEngine;
using UnityEngine.UI;
using static match.MatchCommon;

namespace match.panel {
	[RequireComponent(typeof(RawImage))]
	internal class MatchPanelRenderTextureComponent : MonoBehaviour {
		public Vector2 Size;
		public float AspectRatio;
		public CameraLayer Layer;
		public GameObject[] Prefabs;
		private RenderTexture m_rt;
		private float m_aspectRatio;
		private GameObject m_scene;
		private Camera m_camera;
		private RawImage m_image;

		#region Behavior
		void OnDestroy() {
			var e = MatchEventMan.GetInstance();
			if (e != null) {
				e.OnScreenSizeChanged -= onScreenSizeChanged;
			}

			Destroy(m_scene);
			Util.Dispose(ref m_rt);
		}

		/// <summary>
		/// Removes only this component when there is no RawImage or no camera among the
		/// instantiated prefabs; the image stays disabled until a texture is assigned.
		/// </summary>
		private void Start() {
			var rawImage = gameObject.GetComponent<RawImage>();
			if (rawImage == null) {
				Destroy(this);
				return;
			}
			m_image = rawImage;
			rawImage.enabled = false;

			var scene = new GameObject("render texture");
			scene.transform.SetParent(Common.RootTransform, false);

			foreach (var prefab in Prefabs) {
				if (prefab == null) {
					continue;
				}

				var instance = Instantiate(prefab);
				instance.transform.SetParent(scene.transform, false);
			}
			scene.SetLayerRecurcively(Layer.LayerIndex);
			m_scene = scene;

			var e = MatchEventMan.GetInstance();
			if (e != null) {
				e.OnScreenSizeChanged += onScreenSizeChanged;
			}

			var camera = scene.GetComponentInChildren<Camera>();
			if (camera == null) {
				Destroy(this);
				return;
			}
			m_camera = camera;
			// Mask with only the configured layer's bit set; for example, layer 8 gives 256.
			camera.cullingMask = 1 << Layer.LayerIndex;

			foreach (var light in scene.GetComponentsInChildren<Light>()) {
				light.cullingMask = 1 << Layer.LayerIndex;
			}

			createRenderTexture(Util.ScreenSize);
		}

		private void OnEnable() {
			if (m_scene != null) {
				m_scene.SetActive(true);
			}
		}

		private void OnDisable() {
			if (m_scene != null) {
				m_scene.SetActive(false);
			}
		}
		#endregion

		#region UI
		/// <summary>
		/// A destroyed component compares equal to null in Unity, so a late event is ignored.
		/// </summary>
		private void onScreenSizeChanged(Vector2 screenSize) {
			if (this == null) {
				return;
			}

			createRenderTexture(screenSize);
		}

		/// <summary>
		/// A non-positive Size dimension falls back to the screen size, and a non-positive
		/// AspectRatio then takes the screen's (1920x1080 gives about 1.78). With an explicit Size
		/// and no AspectRatio, the camera aspect is left as it was.
		/// </summary>
		private void createRenderTexture(Vector2 screenSize) {
			Util.Dispose(ref m_rt);

			m_aspectRatio = AspectRatio;
			var w = (int)Size.x;
			var h = (int)Size.y;
			if (w <= 0 || h <= 0) {
				w = (int)screenSize.x;
				h = (int)screenSize.y;
				if (m_aspectRatio <= 0) {
					m_aspectRatio = w / (float)h;
				}
			}
			m_rt = new RenderTexture(w, h, 32);

			if (m_aspectRatio > 0) {
				m_camera.aspect = m_aspectRatio;
			}

			m_camera.targetTexture = m_rt;
			m_image.texture = m_rt;
			m_image.enabled = true;
		}
		#endregion
	}

	/// <summary>
	/// Shows OnButtonImage when Value is true and OffButtonImage otherwise; each click flips Value.
	/// </summary>
	internal class MatchPanelStatefulButtonComponent : MonoBehaviour {
		[SerializeField]
		private bool m_value;
		public Button Button;
		public Image OnButtonImage;
		public Image OffButtonImage;

		#region property;
		public bool Value {
			get { return m_value; }
			set { m_value = value; updateButtons(); }
		}
		#endregion

		void Start() {
			updateButtons();
			Button.onClick.AddListener(onClick);
		}

		private void onClick() {
			Value = !Value;
			updateButtons();
		}

		private void updateButtons() {
			OnButtonImage.enabled = Value;
			OffButtonImage.enabled = !Value;
		}
	}
}
