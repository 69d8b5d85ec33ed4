/*
 * Stores a snapshot of the 22 Unity RenderSettings values declared below as an asset: ambient
 * lighting, reflections, fog, flares, halo and skybox. Record copies those values from the current
 * RenderSettings into the fields, and Apply writes the same set back. Recording in one scene and
 * applying later therefore restores that lighting. SceneLightingComponent calls Apply from its
 * Start.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace model3d
{
	/// <summary>
	/// シーンライト
	/// </summary>
	[CreateAssetMenu (fileName = "new - SceneLightConfig", menuName = "Wscs/Model3D/設定/シーンライト")]
	sealed class SceneLightingConfig : ScriptableObject
	{
		public Color			AmbientEquatorColor;
		public Color			AmbientGroundColor;
		public float			AmbientIntensity;
		public Color			AmbientLight;
		public AmbientMode		AmbientMode;
		public SphericalHarmonicsL2	AmbientProbe;
		public Color			AmbientSkyColor;
		public Cubemap			CustomReflection;
		public DefaultReflectionMode	DefaultReflectionMode;
		public int			DefaultReflectionResolution;
		public float			FlareFadeSpeed;
		public float			FlareStrength;
		public bool			Fog;
		public Color			FogColor;
		public float			FogDensity;
		public float			FogEndDistance;
		public FogMode			FogMode;
		public float			FogStartDistance;
		public float			HaloStrength;
		public int			ReflectionBounces;
		public float			ReflectionIntensity;
		public Material 		Skybox;

		/// <summary>
		/// 適用する
		/// </summary>
		public void Apply ()
		{
			// Every assignment changes the global lighting of the active scene. No values are
			// checked, so a null Skybox or CustomReflection is written as it stands. Which of the
			// ambient colors, intensity or probe are actually used depends on the AmbientMode
			// written alongside them.
			RenderSettings.ambientEquatorColor = AmbientEquatorColor;
			RenderSettings.ambientGroundColor = AmbientGroundColor;
			RenderSettings.ambientIntensity = AmbientIntensity;
			RenderSettings.ambientLight = AmbientLight;
			RenderSettings.ambientMode = AmbientMode;
			RenderSettings.ambientProbe = AmbientProbe;
			RenderSettings.ambientSkyColor = AmbientSkyColor;
			RenderSettings.customReflection = CustomReflection;
			RenderSettings.defaultReflectionMode = DefaultReflectionMode;
			RenderSettings.defaultReflectionResolution = DefaultReflectionResolution;
			RenderSettings.flareFadeSpeed = FlareFadeSpeed;
			RenderSettings.flareStrength = FlareStrength;
			RenderSettings.fog = Fog;
			RenderSettings.fogColor = FogColor;
			RenderSettings.fogDensity = FogDensity;
			RenderSettings.fogEndDistance = FogEndDistance;
			RenderSettings.fogMode = FogMode;
			RenderSettings.fogStartDistance = FogStartDistance;
			RenderSettings.haloStrength = HaloStrength;
			RenderSettings.reflectionBounces = ReflectionBounces;
			RenderSettings.reflectionIntensity = ReflectionIntensity;
			RenderSettings.skybox = Skybox;
		}

		/// <summary>
		/// 現在の設定を記録する
		/// </summary>
		public void Record ()
		{
			// Reads the same 22 values back from RenderSettings and overwrites this
			// ScriptableObject instance in memory. Calling Record and then Apply on the same
			// instance leaves the scene unchanged.
			AmbientEquatorColor = RenderSettings.ambientEquatorColor;
			AmbientGroundColor = RenderSettings.ambientGroundColor;
			AmbientIntensity = RenderSettings.ambientIntensity;
			AmbientLight = RenderSettings.ambientLight;
			AmbientMode = RenderSettings.ambientMode;
			AmbientProbe = RenderSettings.ambientProbe;
			AmbientSkyColor = RenderSettings.ambientSkyColor;
			CustomReflection = RenderSettings.customReflection;
			DefaultReflectionMode = RenderSettings.defaultReflectionMode;
			DefaultReflectionResolution = RenderSettings.defaultReflectionResolution;
			FlareFadeSpeed = RenderSettings.flareFadeSpeed;
			FlareStrength = RenderSettings.flareStrength;
			Fog = RenderSettings.fog;
			FogColor = RenderSettings.fogColor;
			FogDensity = RenderSettings.fogDensity;
			FogEndDistance = RenderSettings.fogEndDistance;
			FogMode = RenderSettings.fogMode;
			FogStartDistance = RenderSettings.fogStartDistance;
			HaloStrength = RenderSettings.haloStrength;
			ReflectionBounces = RenderSettings.reflectionBounces;
			ReflectionIntensity = RenderSettings.reflectionIntensity;
			Skybox = RenderSettings.skybox;
		}
	}
}
