/*
 * Composes an edited uniform texture by blending color-tinted layer images into one AsyncImage2D,
 * and loads the name and number font textures alongside it. CreateAsync copies the config and runs
 * createAsync as a task. That task waits on a static semaphore and mounts a shared dependency
 * bundle. It then starts every layer load through loadAsync, adds the finished textures as layers,
 * and applies the image while the font loads complete. Image and the font fields stay unset until
 * that task finishes. Dispose tears down the task, the image and the fonts, and quits the mount
 * and task managers that the constructor started.
 */
namespace model3d
{
	using System.Collections.Generic;
	using UnityEngine;
	using resident_man;
	using mount_man;
	using waitable_task;

	internal class EditUniform : BaseClass
	{
		#region Lock Guard
		/// <summary>
		/// This semaphore is shared by every instance and has one slot. Only one uniform build at a
		/// time runs the guarded section of createAsync; the others wait at Task.Wait(g_lock).
		/// </summary>
		static TaskSemaphore g_lock = new TaskSemaphore(MaxWorkerCount);
		#endregion

		#region private member variables
		AsyncImage2D m_image;
		Task m_task;
		Task<Object> m_prefetchTextureAsset;
		#endregion

		#region const
		const int MaxWorkerCount = 1;
		const int TextureWidth = 256;
		const int TextureHeight = 384;
		const string BaseDir = "Assets/BundleData/3d/uniform/edit/";
		#endregion

		#region creator
		/// <summary>
		/// Starts the task and mount managers that Dispose later quits. It also tags the font and
		/// layer image folders with TAG_FONT and TAG_IMAGE in the resident resource manager.
		/// </summary>
		EditUniform()
		{
			TaskManComponent.Init();
			MountMan.Init();

			ResidentResourceMan.SetTag(
				"Assets/BundleData/3d/uniform/edit/font/image/",
				EditUniform.TAG_FONT
			);
			ResidentResourceMan.SetTag(
				"Assets/BundleData/3d/uniform/edit/uni/image/",
				EditUniform.TAG_IMAGE
			);
		}
		#endregion

		#region public accessor
		public AsyncImage2D Image
		{
			get { return m_image; }
		}
		#endregion

		#region dispose
		public override void Dispose()
		{
			Util.Dispose(ref m_task);
			Util.Dispose(ref m_image);
			Util.Dispose(ref m_prefetchTextureAsset);
			Resources.UnloadAsset(NameFont);
			Resources.UnloadAsset(BackNumberFont);
			Resources.UnloadAsset(ChestNumberFont);
			Resources.UnloadAsset(LegNumberFont);
			MountMan.Quit();
			TaskManComponent.Quit();
			base.Dispose();
		}
		#endregion

		#region static accessor
		public static EditUniform Create()
		{
			EditUniform ret = new EditUniform();
			return ret;
		}
		#endregion

		#region asynchronous task interface
		public Task CreateAsync(EditUniformConfig config, Priority priority = Priority.Normal,
			bool prefetchOnly = false)
		{
			// The task works on its own copy of the config, so the caller's asset can change in
			// the meantime. The copy is disposed when the task continues after completion.
			config = UnityEngine.Object.Instantiate(config);
			m_task = Task.Run(this, createAsync(config, priority, prefetchOnly));
			m_task.ContinueWith(delegate {
				Util.Dispose(ref config);
			});
			return m_task;
		}

		IEnumerator<object> createAsync(EditUniformConfig config, Priority priority,
			bool prefetchOnly)
		{
			// With no layers the task ends at once, leaving Image null and the fonts unset.
			if (config.Layers.Length == 0) {
				yield break;
			}

			yield return Task.Wait(g_lock);
			using (g_lock) {
				int width = TextureWidth;
				int height = TextureHeight;
				// Each LOD step halves both sides: LOD 1 gives 128x192 and LOD 2 gives 64x96. A
				// LOD large enough to shift a side to 0 is clamped to 1.
				width >>= config.LOD;
				height >>= config.LOD;
				if (width <= 0) width = 1;
				if (height <= 0) height = 1;

				var img = AsyncImage2D.Create(width, height, false);

				if (img == null) {
					yield break;
				}

				m_image = img;

				string parent = "ws/3d/3dte";

				// Font numbers are padded to two digits, so NameFont 1 loads name01.png and
				// NumberFont 1 loads nb01a.png and nb01b.png.
				string name_font_path = string.Format("Assets/BundleData/3d/uniform/edit/font/image/name{0:00}.png", config.NameFont);
				string number_font_a_path = string.Format("Assets/BundleData/3d/uniform/edit/font/image/nb{0:00}a.png", config.NumberFont);
				string number_font_b_path = string.Format("Assets/BundleData/3d/uniform/edit/font/image/nb{0:00}b.png", config.NumberFont);

				using (var common_assetbundle = MountMan.MountDependencyAsync("ws/ma/mama", priority))
				using (var name_asset = MountMan.MountAndLoadAssetAsync(parent, name_font_path, priority, prefetchOnly))
				using (var number_a_asset = MountMan.MountAndLoadAssetAsync(parent, number_font_a_path, priority, prefetchOnly))
				using (var number_b_asset = MountMan.MountAndLoadAssetAsync(parent, number_font_b_path, priority, prefetchOnly))
				using (var textures = new UnloadableObjectList()) {
					// The shared dependency bundle is mounted before any layer load is started
					// below.
					yield return Task.Wait(common_assetbundle.MountTask);

					using (var tasks = new DisposableList<Task<Object>>()) {
						// All layer loads start before any is awaited, so they run together. They
						// are then awaited in layer order, which stacks the image layers in config
						// order.
						for (int a = 0; a < config.Layers.Length; ++a) {
							tasks.Add(loadAsync(config, a, priority, prefetchOnly));
						}

						for (int i = 0; i < config.Layers.Length; ++i) {
							var asset = tasks[i];
							if (asset == null) {
								continue;
							}
							yield return Task.Wait(asset);

							// In prefetch mode the assets are only loaded, and nothing is added to
							// the image.
							if (!prefetchOnly) {
								var texture = asset.Result as Texture2D;
								if (texture == null) {
									continue;
								}

								Color32 color = config.Layers[i].EditColor;

								// An all-zero color becomes opaque white. A color whose only zero
								// is alpha keeps its RGB and is made opaque, so (255,0,0,0)
								// becomes (255,0,0,255).
								if (color.a == 0 &&
									color.r == 0 &&
									color.g == 0 &&
									color.b == 0)
								{
									color = new Color32(255, 255, 255, 255);
								}

								if (color.a == 0) {
									color.a = 0xFF;
								}

								// The texture stays in this list until the outer using block ends,
								// which is after the image apply below has been awaited.
								textures.Add(texture);
								img.AddLayer(texture, color);
							}
						}
					}

					// The apply starts before the font results are awaited, so blending overlaps
					// the font loads; the apply itself is awaited last.
					using (var task = img.ApplyAsync()) {
						yield return Task.Wait(name_asset);

						if (!prefetchOnly) {
							Texture2D font = name_asset.Result as Texture2D;
							if (font != null) {
								NameFont = font;
							}
						}

						yield return Task.Wait(number_a_asset);

						if (!prefetchOnly) {
							Texture2D font = number_a_asset.Result as Texture2D;
							if (font != null) {
								BackNumberFont = font;
							}
						}

						yield return Task.Wait(number_b_asset);

						if (!prefetchOnly) {
							Texture2D font = number_b_asset.Result as Texture2D;
							if (font != null) {
								// The chest and leg number fonts share the b texture, while the
								// back number uses the a texture.
								ChestNumberFont = font;
								LegNumberFont = font;
							}
						}

						yield return Task.Wait(task);
					}
				}
			}
		}

		/// <summary>
		/// Returns null for a layer index past the end or for an unknown PartsKind, and the caller
		/// skips those layers. A Shirt layer with PartsNo 7 loads .../uni/image/sh_007.png, while
		/// PartsNo 0 or below loads sh_base.png.
		/// </summary>
		Task<Object> loadAsync(EditUniformConfig config, int layerNo, Priority priority,
			bool prefetchOnly)
		{
			if (layerNo >= config.Layers.Length) {
				return null;
			}

			EditUniformLayerConfig layer = config.Layers[layerNo];

			string partname;
			switch (layer.PartsKind) {
			case EditUniformPartsKind.CaptainMark: partname = "ca"; break;
			case EditUniformPartsKind.Pants: partname = "pa"; break;
			case EditUniformPartsKind.Shirt: partname = "sh"; break;
			case EditUniformPartsKind.Socks: partname = "so"; break;
			case EditUniformPartsKind.UserCustom: partname = "uc"; break;
			default: return null;
			}

			string parent = "ws/3d/3dte";
			string path = string.Format("Assets/BundleData/3d/uniform/edit/uni/image/{0}_{1}.png",
				partname, layer.PartsNo <= 0 ? "base" : string.Format("{0:000}", layer.PartsNo));

			return MountMan.MountAndLoadAssetAsync(parent, path, priority, prefetchOnly);
		}
		#endregion

		#region tag catalog
		public const string TAG_FONT = "edituni/font";
		public const string TAG_IMAGE = "edituni/image";
		#endregion

		#region fonts
		public Texture2D NameFont;
		public Texture2D BackNumberFont;
		public Texture2D ChestNumberFont;
		public Texture2D LegNumberFont;
		#endregion
	}
}
