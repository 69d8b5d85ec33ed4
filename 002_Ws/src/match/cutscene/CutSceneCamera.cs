/*
 * Builds cut-scene camera controllers from config assets by naming convention, passing the config
 * as the sole constructor argument through Activator. Each config type's lookup, including one
 * that failed, is cached in a static dictionary. Returns null for a null config, a name breaking
 * the convention, an unresolved type or a type not implementing ICutSceneCamera.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace match.cutscene {
	internal static class CutSceneCamera {
		static Dictionary<Type, Type> g_cameras = new Dictionary<Type, Type>();

		private static ICutSceneCamera CreateCamera(Type cameraType, CutSceneCameraConfig config) {
			if (cameraType == null) {
				return null;
			}
			object[] args = {config};
			var camera = Activator.CreateInstance(cameraType, args) as ICutSceneCamera;
			if (camera == null) {
				return null;
			}
			return camera;
		}

		public static ICutSceneCamera CreateCamera(CutSceneCameraConfig config) {
			if (config == null) {
				return null;
			}

			Type cameraType;
			if (g_cameras.TryGetValue(config.GetType(), out cameraType)) {
				return CreateCamera(cameraType, config);
			}

			string prefix = "CutScene";
			string suffix = "Config";
			var name = config.GetType().Name;
			if (!name.StartsWith(prefix) || !name.EndsWith(suffix)) {
				// 名前規則違反
				return null;
			}

			// CutSceneLookAroundCameraConfig gives "LookAroundCamera", resolved as
			// match.cutscene.LookAroundCamera.
			var className = name.Substring(prefix.Length, name.Length - (prefix.Length + suffix.Length));
			cameraType = Type.GetType("match.cutscene." + className);
			// A null result is cached too, so later calls for this config type return null without
			// a new lookup.
			g_cameras[config.GetType()] = cameraType;
			return CreateCamera(cameraType, config);
		}

		[System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
		private static void ERROR(string fmt, params object[] args) {
		}
	}
}
