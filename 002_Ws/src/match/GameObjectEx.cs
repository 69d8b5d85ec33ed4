/*
 * Sets a layer on a game object and then, depth first, on every descendant under its transform.
 */
using UnityEngine;

namespace match
{
	static class GameObjectEx
	{
		public static void SetLayerRecurcively(this GameObject obj, int layer)
		{
			obj.layer = layer;
			foreach (Transform c in obj.transform)
			{
				SetLayerRecurcively(c.gameObject, layer);
			}
		}
	}
}
