/*
 * On start, switches to the AI_DUMP view and waits one frame. Its change hook does nothing, and it
 * reports the AI controller name.
 */
namespace match_viewer
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class AIViewController : ViewControllerBase
	{
		public AIViewController()
        {

        }

		private IEnumerator Start()
		{
			Views.ChangeView( Views.ViewName.AI_DUMP );

			yield return null;
		}

		protected override void OnChange()
		{

		}

		public override Views.ControllerName GetControllerName()
		{
			return Views.ControllerName.AI;
		}
	}
}
