/*
 * A single lazily created TaskMan schedules every started Task. TaskManComponent calls Update once
 * per frame, which bumps UpdateCount and advances the main() loop by one round. That loop steps
 * registered tasks round-robin within a per-update time budget, keeping beside each task the value
 * it last yielded. It skips a task while isBusy reports that value busy and drops tasks that have
 * completed. TaskSemaphore, TaskMutex, TaskBool and TaskNopCond are ITaskCond objects a task can
 * yield to wait on; the semaphore and mutex acquire inside their IsCompleted getter and release
 * through Dispose. Init and Quit keep a reference count, and the last Quit disposes the instance.
 */
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace waitable_task
{
    /// <summary>
    /// IsCompleted is not a pure check: each true result takes one count and records Task.Self as
    /// owner. TaskMan's isBusy therefore acquires the semaphore when the waiting task is next
    /// examined, and each acquire needs one Dispose to give the count back. With maxCount 2, two
    /// tasks pass and a third waits until one of them disposes.
    /// </summary>
    internal class TaskSemaphore : ITaskCond, System.IDisposable
    {
        int m_max;
        int m_current;
        Task m_owner = null;
        /// <summary>
        /// initCount may start below maxCount: with (3, 0), every waiter is blocked until Dispose
        /// has been called at least once. The assertion in Dispose flags a count that would pass
        /// maxCount.
        /// </summary>
        public TaskSemaphore(int maxCount, int initCount)
        {
            m_max = maxCount;
            m_current = initCount;
        }
        public TaskSemaphore(int maxCount)
            : this(maxCount, maxCount)
        {
        }

        public bool IsCompleted
        {
            get
            {
                if (m_current <= 0)
                {
                    return false;
                }
                m_current--;
                m_owner = Task.Self;
                Debug.Assert(m_owner != null);
                return true;
            }
        }

        public void Dispose()
        {
            Debug.Assert((m_current + 1) <= m_max);
            m_current++;
        }
    }

    /// <summary>
    /// Same acquire-on-check pattern with a single owner: the first task whose wait is checked
    /// takes it, and others stay busy until Dispose clears the owner, whichever code calls it.
    /// </summary>
    internal class TaskMutex : ITaskCond, System.IDisposable
    {
        Task m_owner = null;
        public TaskMutex()
        {
        }

        public bool IsCompleted
        {
            get
            {
                if(m_owner != null)
                {
                    return false;
                }
                m_owner = Task.Self;
                Debug.Assert(m_owner != null);
                return true;
            }
        }
        
        public void Dispose()
        {
            Debug.Assert(m_owner != null);
            m_owner = null;
        }
    }

    internal class TaskNopCond : ITaskCond
    {
        public TaskNopCond()
        {
        }

        public bool IsCompleted { get { return true; } }
    }

    /// <summary>
    /// Holds a waiting task until some code sets Value to true.
    /// </summary>
    internal class TaskBool : ITaskCond
    {
        public TaskBool()
        {
        }
        public bool IsCompleted { get { return Value; } }
        public bool Value { get; set; }
    }

    internal class TaskMan : System.IDisposable
    {
        /// <summary>
        /// Pairs a registered task with the value it last yielded, which isBusy checks before the
        /// next step.
        /// </summary>
        private class TaskContext
        {
            public TaskContext()
            {
            }
            public Task Task { get; set; }

            public object Wait { get; set; }
        }

        /// <summary>
        /// Entries in registration order; Dispose sets the list to null.
        /// </summary>
        List<TaskContext> m_taskList = new List<TaskContext>();

        /// <summary>
        /// The main() iterator, advanced once per update.
        /// </summary>
        IEnumerator<object> m_func;

        const int DefaultMaxTaskTime = 5;

		static TaskMan g_instance;

        /// <summary>
        /// Reference count shared by Init and Quit, separate from TaskManComponent's g_ref.
        /// </summary>
        static int m_ref = 0;

        TaskMan()
        {
            MaxTaskTime = DefaultMaxTaskTime;
            m_func = main();
        }

        /// <summary>
        /// Milliseconds of stepping allowed per update; 0 removes the limit.
        /// </summary>
        int MaxTaskTime { get; set; }

        /// <summary>
        /// Incremented before main() runs, so a NextFrameCond created during this update stays busy
        /// until the next one.
        /// </summary>
        int UpdateCount { get; set; }

        void registerTask(Task task)
        {
            TaskContext culScript = new TaskContext();
            culScript.Task = task;
            m_taskList.Add(culScript);
        }

        /// <summary>
        /// Each entry is removed from the list before its task is disposed, which cancels the task
        /// if it is still running.
        /// </summary>
        public void Dispose()
        {
            if (m_taskList != null)
            {
                while (m_taskList.Count > 0)
                {
                    TaskContext context = m_taskList[0];
                    m_taskList.RemoveAt(0);
                    Task task = context.Task;
                    Util.Dispose(ref task);
                }
                m_taskList = null;
            }
            Util.Dispose(ref m_func);
        }

        void update()
        {
            ++UpdateCount;
            m_func.MoveNext();
        }

        /// <summary>
        /// taskIndex persists across updates, so each update resumes where the last one stopped. A
        /// pass ends when taskCount reaches the list size; another pass starts in the same update
        /// only if some task was stepped, otherwise main() yields. Example with a 5 ms budget and
        /// three tasks taking 3 ms each: it steps task 0 (3 ms) and task 1 (6 ms), yields at the
        /// next check, and the next update begins with task 2.
        /// </summary>
        IEnumerator<object> main()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            int taskIndex = 0;
            int taskCount = 0;
            int readyTaskCount = 0;
            int execTaskCount = 0;
            while (true)
            {
                bool doYield = false;
                int maxTaskTime = MaxTaskTime;
                // The budget is checked only before stepping, so one long Step can overrun it.
                if((maxTaskTime != 0) && (sw.ElapsedMilliseconds >= maxTaskTime))
                {
                    doYield = true;
                }
                else if(taskCount >= m_taskList.Count)
                {
                    if((readyTaskCount == 0)||(m_taskList.Count == 0))
                    {
                        doYield = true;
                    }else
                    {
                        taskCount = 0;
                        readyTaskCount = 0;
                    }
                }

                if (doYield)
                {
                    sw.Stop();
                    yield return null;
                    sw.Reset();
                    sw.Start();
                    taskCount = 0;
                    readyTaskCount = 0;
                    execTaskCount = 0;
                    continue;
                }
                // Wraps to the start of the list, including after removals have shrunk it.
                if (taskIndex >= m_taskList.Count)
                {
                    taskIndex = 0;
                }
                TaskContext context = m_taskList[taskIndex];

                taskCount++;
                Task task = context.Task;
                // A task completed elsewhere, such as by Cancel, skips Step and falls through to
                // removal. taskIndex stays put because RemoveAt shifts the next entry into this
                // slot.
                if (!task.IsCompleted)
                {
                    // Self is set before the wait check too, because TaskSemaphore and TaskMutex
                    // record Self as owner inside IsCompleted.
                    Task.Self = task;
                    if (context.Wait != null)
                    {
                        if (isBusy(context.Wait))
                        {
                            //次のタスクへ
                            ++taskIndex;
                            Task.Self = null;
                            continue;
                        }
                        else
                        {
                            // Cleared so the condition is not checked again.
                            context.Wait = null;
                        }
                    }

                    object ret = task.Step();
                    Task.Self = null;
                    // readyTaskCount counts steps in the current pass and decides whether another
                    // pass runs.
                    readyTaskCount++;
                    execTaskCount++;
                    //遷移チェック
                    if (!task.IsCompleted)
                    {
                        //タスクの処理が終わってない
                        context.Wait = ret;
                        ++taskIndex;
                        continue;
                    }
                }
                m_taskList.RemoveAt(taskIndex);
            }
        }

        /// <summary>
        /// Checked in this order; null and any unknown type count as not busy, so such a task is
        /// stepped again on its next visit.
        /// </summary>
        private bool isBusy(object wait)
        {
            if (wait == null)
                return false;
            Task task = wait as Task;
            if (task != null)
                return !task.IsCompleted;
            ITaskCond cond = wait as ITaskCond;
            if (cond != null)
                return !cond.IsCompleted;
            AsyncOperation ao = wait as AsyncOperation;
            if (ao != null)
            {
                return !ao.isDone;
            }
            WWW www = wait as WWW;
            if(www != null)
            {
                return !www.isDone;
            }
            var cyic = wait as CustomYieldInstruction;
            if(cyic != null)
            {
                return cyic.keepWaiting;
            }
            return false;
        }

        /// <summary>
        /// Created on first use, and again after Quit has disposed the previous instance, because
        /// Util.Dispose resets g_instance to null.
        /// </summary>
        private static TaskMan getInstance()
        {
            TaskMan man = g_instance;
            if (man == null)
            {
                man = new TaskMan();
                g_instance = man;
            }
            return man;
        }

        /// <summary>
        /// Disposes the instance only when the count drops to zero or below; Init never creates it.
        /// </summary>
        public static void Quit()
        {
            --m_ref;
            if (m_ref > 0)
                return;
            Util.Dispose(ref g_instance);
        }

        public static void Init()
        {
            ++m_ref;
        }

        public static void Update()
        {
            getInstance().update();
        }

        public static int GetUpdateCount()
        {
            return getInstance().UpdateCount;
        }

        public static void RegisterTask(Task task)
        {
            getInstance().registerTask(task);
        }

        /// <summary>
        /// 処理時間制限を設定
        /// </summary>
        /// <param name="time">ミリ秒指定、0はno_limit</param>
        /// <returns>前回の設定値</returns>
        public static int SetMaxTaskTime(int time)
        {
            TaskMan man = getInstance();
            int prev = man.MaxTaskTime;
            man.MaxTaskTime = time;
            return prev;
        }

        /// <summary>
        /// Empty logging hook; calls to it are removed unless MODEL3D_ENABLE_LOG is defined.
        /// </summary>
        [Conditional("MODEL3D_ENABLE_LOG")]
        static void LOG(string format, params object[] args)
        {
        }
    }
}
