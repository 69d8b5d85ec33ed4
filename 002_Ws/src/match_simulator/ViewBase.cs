/*
 * Base class for simulator views. Init stores getters for the shared param and the loading object,
 * which GetShared and GetLoading call, so Init must run before either. Subclasses supply the view
 * name, the header text and the change hook. The default back action clears Views and resets to
 * the "Initial" scene.
 */
namespace match_simulator
{
	using UnityEngine;

	public abstract class ViewBase : MonoBehaviour
	{
		private System.Func<SharedParam> paramFunc = null;
		private System.Func<GameObject> loadingFunc = null;

		public void Init( System.Func<SharedParam> getParam, System.Func<GameObject> getLoading )
		{
			paramFunc = getParam;
			loadingFunc = getLoading;
		}

		protected SharedParam GetShared()
		{
			return paramFunc();
		}

		protected GameObject GetLoading()
		{
			return loadingFunc();
		}

		public abstract void OnChange();
		public abstract Views.ViewName GetViewName();

		public abstract string GetHeaderText();

		public virtual void OnBack()
        {
            Views.Clear();
            SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Reset, "Initial", null, false);
		}

		protected virtual void OnDestroy()
		{
			paramFunc = null;
			loadingFunc = null;
		}
	}
}
