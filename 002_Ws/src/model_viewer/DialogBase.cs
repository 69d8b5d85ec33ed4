/*
 * Dialogs show and hide by toggling their GameObject's active state; subclasses may override both.
 */
using UnityEngine;

namespace model_viewer
{
	public abstract class DialogBase : MonoBehaviour
	{
		protected DialogBase()
		{
		}

		public virtual void Open()
		{
            gameObject.SetActive(true);
		}

		public virtual void Close()
		{
            gameObject.SetActive(false);
		}
	}
}
