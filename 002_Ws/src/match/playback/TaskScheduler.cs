/*
 * Runs time-ordered tasks written as IEnumerator<object> iterators. Tasks sit in a linked list
 * sorted by time and then priority, with equal keys kept in insertion order. Update pops each task
 * due by the given time, sets the clock to its time and resumes it. A task that yields is
 * reinserted, and one that finishes is disposed. The last inserted node is remembered as a
 * starting point, so most insertions and cancellations avoid a walk from the head.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace match.playback
{
	class TaskScheduler : BaseClass
	{
		TaskScheduler()
		{
			m_schedule = new LinkedList<SwitchInfo>();
		}


		public static TaskScheduler Create()
		{
			TaskScheduler instance = new TaskScheduler();
			
			return instance;
		}


		public void SetCurrentTime(float time)
		{
			m_currentTime = time;
		}


    int m_ids;


    /// <summary>
    /// 指定時刻までに予定されているタスクを順に実行する。
    /// </summary>
    public void Update(float nextTime)
		{
      while (m_schedule.Count > 0) {
        var first = m_schedule.First;
        var time = first.Value.Time;
        if (time > nextTime) {
          break;
        }
        // Moving the clock to the task's time first means AddTask calls made inside the task are
        // clamped to this time. Such tasks can still run within this same Update.
        m_currentTime = time;
        // The node is removed before the task resumes, so the reinsertion below never leaves two
        // copies.
        subTask(first);
        var enumerator = first.Value.Task;
        if (enumerator.MoveNext()) {
          SwitchInfo task = first.Value;
          // Each yielded value must be a boxed int. YieldIdle gives the task priority
          // int.MaxValue, placing it behind every other task at that time. Any other value keeps
          // the old priority.
          var sleep = (int)first.Value.Task.Current;
          switch (sleep) {
          case YieldIdle:
            task.Priority = YieldIdle;
            break;
          case YieldNormal:
          default:
            break;
          }
          // The task keeps its Time, so this same Update loop resumes it again once the tasks
          // ahead of it at that time have run. It is also given a new node, so the handle returned
          // by AddTask no longer refers to it.
          addTask(task);
        } else {
          Util.Dispose(ref enumerator);
        }
      }

      m_currentTime = nextTime;
		}


    /// <summary>
    /// The action runs on the first MoveNext, not when AddTask is called, and the iterator then
    /// ends, so it is removed after a single run.
    /// </summary>
    static IEnumerator<object> CreateTask(Action task)
    {
      task();
      yield break;
    }


    public LinkedListNode<SwitchInfo> AddTask(float time, int priority, object owner, Action task)
    {
      return AddTask(time, priority, owner, CreateTask(task));
    }


    public const int YieldNormal = 0;
    public const int YieldIdle   = int.MaxValue;


    public struct SwitchInfo {
      public IEnumerator<object> Task;
      public float Time;
      public int Priority;
      public object Owner;
      public int ID;
    }


		public LinkedListNode<SwitchInfo> AddTask(float time, int priority, object owner, IEnumerator<object> task)
		{
			if (task == null) {
				return null;
			}
			// A past time is raised to the current clock, so the task runs on the next Update
			// instead of being lost. IDs count up from 1.
			if (time < m_currentTime) {
				time = m_currentTime;
			}
			return addTask(new SwitchInfo() {
							Time = time,
							Priority = priority,
							Owner = owner,
							Task = task,
              ID = ++m_ids
					});
		}


    /// <summary>
    /// 時刻と優先度の順になるよう、タスクをスケジュールに挿入する。
    /// </summary>
    /// <param name='info'>登録するタスク情報</param>
    /// <returns>挿入されたノード</returns>
    LinkedListNode<SwitchInfo> addTask(SwitchInfo info)
    {
      float time = info.Time;
      int priority = info.Priority;

      // 可能であれば直前の挿入位置を利用して挿入処理を軽くする
      var node = m_lastInsertedScheduleNode;
      // The remembered node can start the search only if it does not sort after the new entry;
      // otherwise the search restarts at the head.
      if (node == null || node.Value.Time > time || (node.Value.Time == time && node.Value.Priority > priority)) {
        node = m_schedule.First;
      }

      for (; node != null; node = node.Next) {
        if (time > node.Value.Time) {
          continue;
        }
        // An equal time with an equal or higher priority is passed over, so the new entry lands
        // after its peers. Example: in (1,p0),(1,p5),(2,p0), a new (1,p0) goes between the first
        // two.
        if (time == node.Value.Time && priority >= node.Value.Priority) {
          continue;
        }
        m_lastInsertedScheduleNode = m_schedule.AddBefore(node, info);
        return m_lastInsertedScheduleNode;
      }

      m_schedule.AddLast(info);
      m_lastInsertedScheduleNode = m_schedule.Last;
      return m_lastInsertedScheduleNode;
    }


    /// <summary>
    /// Removes every task of the given owner, compared by reference, whose time is at or after the
    /// given time. A null owner does nothing.
    /// </summary>
    public void CancelTaskesOnOrAfter(float time, object owner)
    {
      if (owner == null) {
        return;
      }
      var node = m_lastInsertedScheduleNode;
      if (node == null || node.Value.Time >= time) {
        node = m_schedule.First;
      }

      // skip
      for (; node != null; node = node.Next) {
        if (node.Value.Time >= time) {
          break;
        }
      }

      while (node != null) { // slow
        var tmp = node;
        // The next node is read before the current one is removed, so the walk can go on.
        node = node.Next;
        if (tmp.Value.Owner == owner) {
          subTask(tmp);
        }
      }
    }


    void subTask(LinkedListNode<SwitchInfo> node)
    {
      if (m_lastInsertedScheduleNode == node) {
        // Moves the remembered node back to the previous one, null at the head, so it never points
        // at a removed node.
        m_lastInsertedScheduleNode = node.Previous;
      }
      m_schedule.Remove(node);
    }


    public void SubTask(LinkedListNode<SwitchInfo> task)
    {
      // Ignores null and handles whose List is not this schedule; a removed or already reinserted
      // node no longer belongs to it.
      if (task == null || task.List != this.m_schedule) {
        return;
      }
      subTask(task);
    }


		LinkedList<SwitchInfo> m_schedule;
    LinkedListNode<SwitchInfo> m_lastInsertedScheduleNode;
    

		float m_currentTime;


    /// <summary>
    /// These logging helpers have empty bodies, and calls to them are compiled out unless
    /// MATCH_ENABLE_LOG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
    static void LOG(string fmt, params object[] args) 
    {
    }


    [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
    static void WARNING(string fmt, params object[] args)
    {
    }


    [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
    static void ERROR(string fmt, params object[] args)
    {
    }


    [System.Diagnostics.Conditional("MATCH_ENABLE_LOG")]
    static void LOG_ACTION(string fmt, params object[] args)
    {
    }
  } // TaskScheduler
} // match.playback
