// Stand-in for the Unity engine (UnityEngine.dll): UnityEngine.Events.
// UnityEvent keeps the listeners added at run time and calls them in order on Invoke.
// Persistent (inspector-wired) listeners live in prefabs, which do not exist here, so there are none.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public enum UnityEventCallState
	{
		Off = 0,
		EditorAndRuntime = 1,
		RuntimeOnly = 2
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> m_Calls = new List<Delegate>();

		public int GetPersistentEventCount()
		{
			return 0;
		}

		public void SetPersistentListenerState(int index, UnityEventCallState state)
		{
			throw new ArgumentOutOfRangeException("index");
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		protected void Add(Delegate call)
		{
			m_Calls.Add(call);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void Invoke()
		{
			foreach (var call in m_Calls.ToArray())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in m_Calls.ToArray())
				((UnityAction<T0>)call)(arg0);
		}
	}
}
