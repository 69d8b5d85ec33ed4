/*
 * Draws nothing: the mesh is cleared, leaving an invisible Graphic for raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastReciever : Graphic
{
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		base.OnPopulateMesh(vh);

		vh.Clear();
	}
}
