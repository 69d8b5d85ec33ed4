/*
 * Empty MonoBehaviour base; the half-time anchor component finds the gauge bar under the match
 * root by this type.
 */
namespace match.panel
{
    using UnityEngine;

    class MatchPanelExcitementPointBarComponentBase : MonoBehaviour
    {
    }
}
