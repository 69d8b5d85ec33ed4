/*
 * An empty config type used to construct a TemplatePanel; it adds no settings to MatchPanelConfig.
 */
using UnityEngine;

namespace match.panel
{
    class MatchPanelTemplateConfig: MatchPanelConfig
    {
    }
}
