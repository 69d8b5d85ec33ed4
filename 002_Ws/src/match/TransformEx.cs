using UnityEngine;

namespace match
{
	/// <summary>
	/// Transform extension
	/// </summary>
	static class TransformEx
	{
		/// <summary>
		/// Find by depth priority method.
		/// </summary>
		/// <param name="parent">Parent transform</param>
		/// <param name="name">the child's name</param>
		/// <returns>Hit the transform that is a child</returns>
		public static Transform FindChildDFS(this Transform parent, string name)
		{
			// Depth first: a match deep inside an earlier child wins over a shallower match in a
			// later child. Returns null when nothing matches.
			foreach(Transform child in parent)
			{
				if (child.name == name) { return child; }
				Transform desc = FindChildDFS(child, name);
				if (desc != null) { return desc; }
			}
			return null;
		}

		/// <summary>
		/// Places the transform at the bottom-left world corner of the UI rect, seen through the
		/// canvas camera, at depth z from the given camera.
		/// </summary>
		public static void AttachTo(this Transform transform, Canvas canvas, RectTransform ui, Camera camera, float z)
		{
			Vector3[] corners = new Vector3[4];
			ui.GetWorldCorners(corners);
			// canvas.worldCamera must be set, which rules out a screen-space overlay canvas here.
			Vector3 pos = canvas.worldCamera.WorldToScreenPoint(corners[0]);
			pos.z = z;
			transform.position = camera.ScreenToWorldPoint(pos);
		}
		public static void AttachTo(this Transform transform, RectTransform ui, Camera camera, float z)
		{
			var canvas = ui.gameObject.GetComponentInParent<Canvas>();
			// If the UI has no parent canvas, the transform is left where it is.
			if (canvas == null) { return; }
			AttachTo(transform, canvas, ui, camera, z);
		}
	}
}
