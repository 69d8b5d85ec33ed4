/*
 * Debug component that only holds a public menu prefab reference and has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match
{
    namespace panel
    {
		namespace debugcomponent
		{
		    internal class MatchPanelAICtrlButtonComponent : MonoBehaviour
		    {
		        public GameObject MenuPrefab;

		    }
		}
    }
}
