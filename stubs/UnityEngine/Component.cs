// Stand-in for the Unity engine (UnityEngine.dll): Component and Behaviour; lookups go to the owning GameObject.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Component passes its lookups, tag access and messages on to the owning GameObject, and
	/// Behaviour reports each actual change of enabled to the engine loop.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return (object)m_gameObject == null ? null : m_gameObject.m_transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		/// <summary>
		/// An undefined tag simply compares unequal here and gives false, without the error Unity
		/// raises for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_gameObject.tag == tag; }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return m_gameObject.GetComponentInParent<T>(includeInactive); }
		public T[] GetComponentsInParent<T>() { return m_gameObject.GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					EngineLoop.EnabledChanged(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && (object)m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}
}
