/*
 * Relays pointer down, pointer up, begin drag and drag events from this object to a configured
 * list of other objects. Each event is passed to the matching handler on every target that is
 * active in the hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

namespace UI
{
	public class EventTransfer : MonoBehaviour, IPointerDownHandler,IPointerUpHandler, IBeginDragHandler, IDragHandler
	{
		[SerializeField]
		private List<GameObject> _ObjTargets = new List<GameObject>();

		void Awake() {
			// An empty list is only logged. The component keeps receiving events and forwards them
			// nowhere.
			if( _ObjTargets.Count <= 0) {
				Debug.LogError( "[UI.EventTransfer] _ObjTargets is empty" );
				return;
			}
		}

		/// <summary>
		/// Inactive targets are skipped. GetComponent returns one component, so at most one handler
		/// per target receives each event, and targets without one are passed over.
		/// </summary>
		private void TransEvent<T>( Action<T> callback ) where T : IEventSystemHandler {
			foreach( GameObject _obj in _ObjTargets ) {
				if( !_obj.activeInHierarchy ) {
					continue;
				}
				T handler = _obj.GetComponent<T>();
				if( handler != null ) {
					callback(handler);
				}
			}
		}


		public void OnPointerDown(PointerEventData data) {
			TransEvent<IPointerDownHandler>(handler => handler.OnPointerDown((PointerEventData)data));
		}
		public void OnPointerUp(PointerEventData data) {
			TransEvent<IPointerUpHandler>(handler => handler.OnPointerUp((PointerEventData)data));
		}

		public void OnBeginDrag(PointerEventData data) {
			TransEvent<IBeginDragHandler>(handler => handler.OnBeginDrag((PointerEventData)data));
		}
		public void OnDrag(PointerEventData data) {
			TransEvent<IDragHandler>(handler => handler.OnDrag((PointerEventData)data));
		}
	}
}
