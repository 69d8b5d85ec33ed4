/*
 * Each LateUpdate matches only the x of this object's world position to the Anchor's.
 */
using UnityEngine;

namespace match.panel
{
	class MatchPanelHorizontalAnchorSyncComponent : MonoBehaviour
	{
		public RectTransform Anchor;

		void LateUpdate()
		{
			var pos = transform.position;
			pos.x = Anchor.position.x;
			transform.position = pos;
		}
	}
}
