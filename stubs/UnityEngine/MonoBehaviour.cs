// Stand-in for the Unity engine (UnityEngine.dll): MonoBehaviour, coroutines and the things a coroutine can wait on.
// The engine calls Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by name (EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// メッセージの状態 (EngineLoop が使う)
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_enableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = EngineLoop.CallMessage(this, methodName, value) as IEnumerator;
			return routine == null ? null : EngineLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.m_root == routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_methodName == methodName); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		// 待っているもの (null は次のフレーム)
		internal object m_wait;
		internal int m_yieldFrame;
		internal float m_resumeTime;
		internal bool m_done;
		internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_waitUntil;

		public WaitForSecondsRealtime(float time) { m_waitUntil = Time.realtimeSinceStartup + time; }

		/// <summary>
		/// Time.realtimeSinceStartup in this stub counts frames of 1/30 s each, so this wait runs
		/// on frames, unlike Unity, where it follows the machine's real clock.
		/// </summary>
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_waitUntil; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	// 非同期処理: 完了するフレームで isDone になる
	public class AsyncOperation : YieldInstruction
	{
		internal Action m_finish;
		private bool m_isDone;

		public bool isDone { get { return m_isDone; } }

		internal void Complete()
		{
			if (m_isDone)
			{
				return;
			}
			if (m_finish != null)
			{
				m_finish();
			}
			m_isDone = true;
		}
	}
}
