/*
 * Keeps open popups in registration order and sends back-key presses to the one registered last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Ws
{
	public class PopupManager : SingletonMonoBehaviour<PopupManager>
	{
		private List<PopupBase> mPopupList = new List<PopupBase>();		//常駐させる必要は無いが、PopupManagerが先に在るのでこのままにしておく

		private void Awake()
		{
			if( !SetupUniqueComponent() ) 
			{
				return;
			}
		}

		public void Entry( PopupBase popup )
		{
			mPopupList.Add( popup );
		}

		public void Remove( PopupBase popup )
		{
			// Removes only the first occurrence; a popup that isn't registered is ignored.
			int index = mPopupList.IndexOf( popup );
			if( index >= 0 )
			{
				mPopupList.RemoveAt( index );
			}
		}

		/// <summary>
		/// Returns true whenever any popup is registered, even if the top popup has no back-key
		/// handler, so the caller treats the key as handled.
		/// </summary>
		public bool SendActivePopupBackKeyMessage()
		{
			if (mPopupList.Count > 0)
			{
				PopupBase popup = mPopupList[mPopupList.Count - 1];

				if (ExecuteEvents.CanHandleEvent<IBackKeyMessage>(popup.gameObject))
				{
					ExecuteEvents.Execute<IBackKeyMessage>(popup.gameObject, null,
						(target, callbackData) => target.OnBackKeyRecieved());
				}

				return true;
			}

			return false;
		}
	}
}
