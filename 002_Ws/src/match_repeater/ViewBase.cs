/*
 * Base for the repeater's screens: each view gives its ViewName and header text, and Back by
 * default clears Views and resets to the "Initial" scene.
 */
using UnityEngine;

namespace match_repeater
{
	public abstract class ViewBase : MonoBehaviour
	{
		public void Init()
		{

		}

		public abstract void OnChange();
		public abstract Views.ViewName GetViewName();
		public virtual void OnBack()
		{
			Views.Clear();
			Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "Initial");
		}

		public virtual string GetHeaderText()
		{
			return "MatchRepeater";
		}
	}
}
