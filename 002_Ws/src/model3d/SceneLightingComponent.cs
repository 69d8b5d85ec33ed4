/*
 * On Start, writes the assigned lighting config into the scene's global RenderSettings.
 */
using UnityEngine;

namespace model3d
{
	/// <summary>
	/// シーンのライティング調整
	/// </summary>
	sealed class SceneLightingComponent : Model3DMonoBehaviour
	{
		public SceneLightingConfig	Config;

		void Start ()
		{
			Config.Apply ();
		}
	}
}
