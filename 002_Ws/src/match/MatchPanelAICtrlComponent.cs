/*
 * Debug component that only holds a scroll view content transform and a menu item object
 * reference.
 */
using UnityEngine.UI;
using UnityEngine;

namespace match
{
    namespace panel
    {
		namespace debugcomponent
		{
		    internal class MatchPanelAICtrlComponent : MonoBehaviour
		    {
		        public RectTransform ScrollViewContent;
		        public GameObject MenuItem;

		    }
		}
    }
}
