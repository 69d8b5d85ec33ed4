/*
 * Formation screen controller that opens the formation view on Start, reports FORMATION as its
 * name and does nothing on change.
 */
using UnityEngine;

namespace match_viewer
{
    public class FormationViewController : ViewControllerBase
    {
        void Start()
        {
            Views.ChangeView(Views.ViewName.FORMATION_VIEW);
        }

        protected override void OnChange()
        {

        }

        public override Views.ControllerName GetControllerName() { return Views.ControllerName.FORMATION; }
    }
}
