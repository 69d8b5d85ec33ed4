/*
 * A minimal IPanel that ignores its config, starts enabled and does nothing on update, before
 * disable or on dispose.
 */
namespace match.panel
{
    class TemplatePanel : IPanel
    {
        public TemplatePanel(MatchPanelTemplateConfig config)
        {
            Enable = true;
        }

        public void Dispose()
        {
        }

        public bool Enable
        {
            get;
            set;
        }

        public void OnBeforeDisable()
        {
            
        }

        public void UpdateDelta(float deltaTime)
        {
        }
    }
}
