/*
 * Each LateUpdate copies the Anchor's world position onto this object.
 */
using UnityEngine;

namespace match.panel
{
	class MatchPanelAnchorSyncComponent : MonoBehaviour
	{
		public RectTransform Anchor;

		void LateUpdate()
		{
			transform.position = Anchor.position;
		}
	}
}
