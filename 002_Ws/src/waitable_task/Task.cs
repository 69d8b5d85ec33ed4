/*
 * Cooperative coroutine tasks driven by TaskMan: a Task wraps an IEnumerator<object>, Start
 * registers it, and TaskMan calls Step repeatedly. TaskMan treats each yielded value as the
 * condition to wait on before the next step. A task moves from Running to RanToCompletion, Faulted
 * or Canceled through Finish, Failed or Cancel, each of which disposes the enumerator and starts
 * every continuation queued by ContinueWith. Task<T> gets a result when its coroutine yields a
 * TaskResult, ActionTask and FuncTask run a plain delegate in a single step, and NopTask is
 * already finished when created. TaskManComponent is the reference-counted MonoBehaviour whose
 * Update drives TaskMan each frame.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace waitable_task
{
    /// <summary>
    /// Wait関数で使えるのはこのクラスのインスタンス
    /// </summary>
	internal class Task :
		IDisposable
	{
		/// <summary>
		/// The coroutine being stepped; Finish, Failed, Cancel and Dispose set it to null, so a
		/// completed task no longer holds it.
		/// </summary>
		protected IEnumerator<object> m_func;
        /// <summary>
        /// Target the task is attached to. When it is a MonoBehaviour, Step cancels the task once
        /// Unity reports the object destroyed, which the overloaded == null detects even though the
        /// reference is still held.
        /// </summary>
        protected object m_object;
        protected bool m_isUnityObject;

        /// <summary>
        /// Continuations waiting for this task; each completion path starts them all and then
        /// clears the list, so each one is started once.
        /// </summary>
        private List<Task> m_nextTasks = new List<Task>();

        /// <summary>
        /// Status is Running from construction, before Start registers the task, so IsCompleted is
        /// false for a task that was created but never started.
        /// </summary>
        protected Task(IEnumerator<object> func, object target)
        {
            Status = TaskStatus.Running;
            m_func = func;
            AttachTo(target);
        }

        public bool IsCompleted
        {
            get
            {
                return Status == TaskStatus.RanToCompletion
                    || Status == TaskStatus.Faulted
                    || Status == TaskStatus.Canceled;
            }
        }
        public bool IsFaulted
        {
            get { return Status == TaskStatus.Faulted; }
        }
        public bool IsCanceled
        {
            get { return Status == TaskStatus.Canceled; }
        }
        public TaskStatus Status { get; protected set; }

        /// <summary>
        /// Set by TaskMan to the task being checked or stepped, and reset to null afterwards.
        /// TaskSemaphore and TaskMutex read it to record their owner, so it only has a value inside
        /// that loop.
        /// </summary>
        public static Task Self { get; set; }

        /// <summary>
        /// The enumerator is disposed first. Cancel then marks a still-running task Canceled and
        /// starts its continuations, and does nothing for a task that already completed.
        /// </summary>
        public void Dispose()
        {
            Util.Dispose(ref m_func);
            Cancel();
        }

        /// <summary>
        /// Calling func here only creates the iterator; C# runs none of its body until the first
        /// MoveNext in Step. func.Target, which is the delegate's instance or null for a static
        /// method, becomes the attached object.
        /// </summary>
        public static Task Create(Func<IEnumerator<object>> func)
        {
            Task t = new Task(func(), func.Target);
            return t;
        }

        public static Task Create<A1>(Func<A1, IEnumerator<object>> func, A1 a1)
        {
            Task t = new Task(func(a1), func.Target);
            return t;
        }

        public static Task Create<A1, A2>(Func<A1, A2, IEnumerator<object>> func, A1 a1, A2 a2)
        {
            Task t = new Task(func(a1, a2), func.Target);
            return t;
        }

        public static Task Create<A1, A2, A3>(Func<A1, A2, A3, IEnumerator<object>> func, A1 a1, A2 a2, A3 a3)
        {
            Task t = new Task(func(a1, a2, a3), func.Target);
            return t;
        }

        public static Task Create<A1, A2, A3, A4>(Func<A1, A2, A3, A4, IEnumerator<object>> func, A1 a1, A2 a2, A3 a3, A4 a4)
        {
            Task t = new Task(func(a1, a2, a3, a4), func.Target);
            return t;
        }

        /// <summary>
        /// With no target, the task is never cancelled for a destroyed object.
        /// </summary>
        public static Task CreateStatic(IEnumerator<object> func)
        {
            Task t = new Task(func, null);
            return t;
        }

        /// <summary>
        /// Here the caller picks the target explicitly, independent of which delegate produced
        /// func.
        /// </summary>
        public static Task Create(object target, IEnumerator<object> func)
        {
            Task t = new Task(func, target);
            return t;
        }

        /// <summary>
        /// Run only adds the task to TaskMan's list; the first Step happens when TaskMan's loop
        /// reaches it, never inside this call.
        /// </summary>
        public static Task Run(Func<IEnumerator<object>> func)
        {
            Task t = Task.Create(func);
            t.Start();
            return t;
        }

        public static Task Run<A1>(Func<A1, IEnumerator<object>> func, A1 a1)
        {
            Task t = Task.Create(func, a1);
            t.Start();
            return t;
        }

        public static Task Run<A1, A2>(Func<A1, A2, IEnumerator<object>> func, A1 a1, A2 a2)
        {
            Task t = Task.Create(func, a1, a2);
            t.Start();
            return t;
        }

        public static Task Run<A1, A2, A3>(Func<A1, A2, A3, IEnumerator<object>> func, A1 a1, A2 a2, A3 a3)
        {
            Task t = Task.Create(func, a1, a2, a3);
            t.Start();
            return t;
        }

        public static Task Run<A1, A2, A3, A4>(Func<A1, A2, A3, A4, IEnumerator<object>> func, A1 a1, A2 a2, A3 a3, A4 a4)
        {
            Task t = Task.Create(func, a1, a2, a3, a4);
            t.Start();
            return t;
        }

        public static Task RunStatic(IEnumerator<object> func)
        {
            Task t = Task.CreateStatic(func);
            t.Start();
            return t;
        }

        public static Task Run(object target, IEnumerator<object> func)
        {
            Task t = Task.Create(target, func);
            t.Start();
            return t;
        }

        /// <summary>
        /// The action receives this task, so it can inspect IsFaulted or IsCanceled; it runs after
        /// a completion of any kind.
        /// </summary>
        public Task ContinueWith(Action<Task> func)
        {
            return ContinueWith(ActionTask.Create(func, this));
        }
        /// <summary>
        /// ContinueWith(Task) returns the very task passed in, so the cast back to Task&lt;TT&gt;
        /// succeeds.
        /// </summary>
        public Task<TT> ContinueWith<TT>(Func<Task, TT> func)
        {
            return (Task<TT>)ContinueWith(FuncTask<TT>.Create(func, this));
        }

        /// <summary>
        /// Resolves to Create&lt;A1&gt; with A1 = Task, passing this task as the coroutine's
        /// argument.
        /// </summary>
        public Task ContinueWith(Func<Task, IEnumerator<object>> func)
        {
            return ContinueWith(Task.Create(func, this));
        }

        /// <summary>
        /// The continuation's Result is set only if its coroutine yields a TaskResult; otherwise it
        /// stays default.
        /// </summary>
        public Task<TT> ContinueWithTask<TT>(Func<Task, IEnumerator<object>> func)
        {
            return (Task<TT>)ContinueWith(Task<TT>.Create(func, this));
        }

        /// <summary>
        /// A continuation attached after this task reached any final state starts at once. One
        /// attached earlier waits in m_nextTasks until Finish, Failed or Cancel starts it.
        /// </summary>
        protected Task ContinueWith(Task task)
        {
            if (Status == TaskStatus.RanToCompletion)
            {
                task.Start();
            }
            else if (IsCompleted)
            {
                task.Start();
            }
            else
            {
                m_nextTasks.Add(task);
            }
            return task;
        }

        /// <summary>
        /// A null wait is never busy, so the task may be stepped again within the same update if
        /// TaskMan's time budget allows; Wait() defers to the next update instead.
        /// </summary>
        public static object Yield()
        {
            return null;
        }

        /// <summary>
        /// Measured with DateTime.Now from when Delay is called, so it counts wall-clock time, not
        /// frames or scaled game time. Delay(0.5f) stays busy until at least 0.5 s have passed.
        /// </summary>
        public static object Delay(float second)
        {
            return new DelayCond(second);
        }
        private class DelayCond : ITaskCond
		{
			System.DateTime m_t0;
            float m_wait;
            public DelayCond(float second)
            {
                m_t0 = System.DateTime.Now;
                m_wait = second;
            }
            public bool IsCompleted
            {
                get { return (System.DateTime.Now - m_t0).TotalSeconds >= m_wait; }
            }

        }

        /// <summary>
        /// Completes as soon as TaskMan's update count differs from the one read at creation: a
        /// condition created during update N is ready from update N+1.
        /// </summary>
        public static object Wait()
        {
            return new NextFrameCond();
        }
        private class NextFrameCond : ITaskCond
		{
            int m_frameNo;
			public NextFrameCond()
			{
				m_frameNo = TaskMan.GetUpdateCount();
            }
			public bool IsCompleted { get { return m_frameNo != TaskMan.GetUpdateCount(); } }
		}

        /// <summary>
        /// These overloads return their argument unchanged; TaskMan.isBusy decides from the
        /// object's runtime type how to wait on it.
        /// </summary>
        public static object Wait(Task obj)
        {
            return obj;
        }


        public static object Wait(ITaskCond obj)
        {
            return obj;
        }

        public static object Wait(UnityEngine.AsyncOperation obj)
        {
            return obj;
        }

        public static object Wait(UnityEngine.WWW obj)
        {
            return obj;
        }

        /// <summary>
        /// Only MonoBehaviour targets enable the destroyed-object check; any other target, Unity
        /// object or not, is just stored.
        /// </summary>
        public void AttachTo(object obj)
        {
            m_object = obj;
            if(obj is UnityEngine.MonoBehaviour)
            {
                m_isUnityObject = true;
            }
            else
            {
                m_isUnityObject = false;
            }
        }

        /// <summary>
        /// Each call adds one more entry to TaskMan's list.
        /// </summary>
        public void Start()
        {
            TaskMan.RegisterTask(this);
        }

        /// <summary>
        /// A task that already completed keeps its status. Otherwise it becomes Canceled, its
        /// enumerator is freed and its continuations start, and TaskMan drops it from the list the
        /// next time it reaches its entry.
        /// </summary>
        public void Cancel()
        {
            if (IsCompleted)
                return;
            Status = TaskStatus.Canceled;
            Util.Dispose(ref m_func);
            foreach(Task task in m_nextTasks)
            {
                task.Start();
            }
            m_nextTasks.Clear();
        }
        /// <summary>
        /// Unlike Cancel, Finish and Failed overwrite the status without checking it; Step only
        /// calls Finish when the task is not already completed.
        /// </summary>
        protected void Finish()
        {
            Status = TaskStatus.RanToCompletion;
            Util.Dispose(ref m_func);
            foreach (Task task in m_nextTasks)
            {
                task.Start();
            }
            m_nextTasks.Clear();
        }
        protected void Failed()
        {
            Status = TaskStatus.Faulted;
            Util.Dispose(ref m_func);
            foreach (Task task in m_nextTasks)
            {
                task.Start();
            }
            m_nextTasks.Clear();
        }
        /// <summary>
        /// One turn of the coroutine. A destroyed MonoBehaviour target cancels the task without
        /// running code, and an exception marks it Faulted. A yielded value is handed back as the
        /// wait condition. Reaching the end finishes the task unless the body already completed it,
        /// as ActionTask does when its delegate throws.
        /// </summary>
        public virtual object Step()
        {
            if (m_isUnityObject)
            {
                UnityEngine.Object obj = m_object as UnityEngine.Object;
                if (obj == null)
                {
                    Cancel();
                    return null;
                }
            }
            try
            {
                if (m_func.MoveNext())
                {
                    return m_func.Current;
                }
            }catch
            {
                this.Failed();
                return null;
            }

            if (!IsCompleted)
            {
                Finish();
            }

            return null;
        }
        public override string ToString()
        {
            return "task:" + (m_func != null ? m_func.GetType().ToString() : GetType().ToString());
        }

        /// <summary>
        /// Debug hooks with empty bodies; calls to them are dropped unless DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void DebugSetName(string name)
        {
        }
        [Conditional("DEBUG")]
        public void DebugBeginProfile()
        {
        }
        [Conditional("DEBUG")]
        public void DebugEndProfile()
        {
        }
        [Conditional("DEBUG")]
        public void DebugStart()
        {
        }
        [Conditional("DEBUG")]
        public void DebugEnd()
        {
        }
	}

    /// <summary>
    /// The base constructor receives null, and each factory assigns m_func afterwards.
    /// </summary>
    internal class Task<T> : Task
    {
        protected Task(object target)
            : base(null, target)
        {
        }
        /// <summary>
        /// Stays default(T) until the coroutine yields a TaskResult.
        /// </summary>
        public T Result { get; protected set; }

        public static new Task<T> Create(Func<IEnumerator<object>> func)
        {
            Task<T> task = new Task<T>(func.Target);
            task.m_func = func();
            return task;
        }
        public static new Task<T> Create<A1>(Func<A1, IEnumerator<object>> func, A1 a1)
        {
            Task<T> task = new Task<T>(func.Target);
            task.m_func = func(a1);
            return task;
        }
        public static new Task<T> Create<A1, A2>(Func<A1, A2, IEnumerator<object>> func, A1 a1, A2 a2)
        {
            Task<T> task = new Task<T>(func.Target);
            task.m_func = func(a1, a2);
            return task;
        }
        public static new Task<T> Create<A1, A2, A3>(Func<A1, A2, A3, IEnumerator<object>> func, A1 a1, A2 a2, A3 a3)
        {
            Task<T> task = new Task<T>(func.Target);
            task.m_func = func(a1, a2, a3);
            return task;
        }
        public static new Task<T> Create<A1, A2, A3, A4>(Func<A1, A2, A3, A4, IEnumerator<object>> func, A1 a1, A2 a2, A3 a3, A4 a4)
        {
            Task<T> task = new Task<T>(func.Target);
            task.m_func = func(a1, a2, a3, a4);
            return task;
        }

        public static new Task<T> CreateStatic(IEnumerator<object> func)
        {
            Task<T> task = new Task<T>(null);
            task.m_func = func;
            return task;
        }

        public static new Task<T> Create(object target, IEnumerator<object> func)
        {
            Task<T> task = new Task<T>(target);
            task.m_func = func;
            return task;
        }

        public new static Task<T> Run(Func<IEnumerator<object>> func)
        {
            Task<T> task = Task<T>.Create(func);
            task.Start();
            return task;
        }

        public new static Task<T> Run<A1>(Func<A1, IEnumerator<object>> func, A1 a1)
        {
            Task<T> task = Task<T>.Create(func, a1);
            task.Start();
            return task;
        }

        public new static Task<T> Run<A1, A2>(Func<A1, A2, IEnumerator<object>> func, A1 a1, A2 a2)
        {
            Task<T> task = Task<T>.Create(func, a1, a2);
            task.Start();
            return task;
        }

        public new static Task<T> Run<A1, A2, A3>(Func<A1, A2, A3, IEnumerator<object>> func, A1 a1, A2 a2, A3 a3)
        {
            Task<T> task = Task<T>.Create(func, a1, a2, a3);
            task.Start();
            return task;
        }

        public new static Task<T> Run<A1, A2, A3, A4>(Func<A1, A2, A3, A4, IEnumerator<object>> func, A1 a1, A2 a2, A3 a3, A4 a4)
        {
            Task<T> task = Task<T>.Create(func, a1, a2, a3, a4);
            task.Start();
            return task;
        }

        public new static Task<T> RunStatic(IEnumerator<object> func)
        {
            Task<T> task = Task<T>.CreateStatic(func);
            task.Start();
            return task;
        }

        public new static Task<T> Run(object target, IEnumerator<object> func)
        {
            Task<T> task = Task<T>.Create(target, func);
            task.Start();
            return task;
        }

        /// <summary>
        /// The action receives this typed task, so it can read Result.
        /// </summary>
        public Task ContinueWith(Action<Task<T>> func)
        {
            return ContinueWith(ActionTask.Create(func, this));
        }
        /// <summary>
        /// Casting to Task makes the factory bind with A1 = Task, matching func's parameter.
        /// </summary>
        public new Task<TT> ContinueWith<TT>(Func<Task, TT> func)
        {
            return (Task<TT>)ContinueWith(FuncTask<TT>.Create(func, (Task)this));
        }
        /// <summary>
        /// Yield the returned object from the coroutine: Step stores the value and finishes the
        /// task. Because Finish disposes the enumerator, code after that yield never runs.
        /// </summary>
        public static TaskResult<T> Return(T value)
        {
            return new TaskResult<T>(value);
        }

        /// <summary>
        /// A TaskResult of another type still finishes the task, with Result reset to default: a
        /// Task&lt;int&gt; yielding TaskResult&lt;string&gt; ends with Result 0. The result object
        /// is still returned, but TaskMan removes the completed task instead of waiting on it.
        /// </summary>
        public override object Step()
        {
            object ret = base.Step();
            TaskResult<T> result = ret as TaskResult<T>;
            if (result != null)
            {
                Result = result.Value;
                this.Finish();
            }
            else if (ret is TaskResult)
            {
                Result = default(T);
                this.Finish();
            }
            return ret;
        }
    }

    /// <summary>
    /// Runs a plain delegate in a single step, with its arguments captured at Create time.
    /// </summary>
    internal class ActionTask : Task
    {
        private ActionTask(object target)
            : base(null, target)
        {
        }
        public static Task Create(Action func)
        {
            ActionTask task = new ActionTask(func.Target);
            task.m_func = task.Coroutine(func);
            return task;
        }
        public static Task Create<A1>(Action<A1> func, A1 a1)
        {
            ActionTask task = new ActionTask(func.Target);
            Action action = () => { func(a1); };
            task.m_func = task.Coroutine(action);
            return task;
        }
        public static Task Create<A1, A2>(Action<A1, A2> func, A1 a1, A2 a2)
        {
            ActionTask task = new ActionTask(func.Target);
            Action action = () => { func(a1, a2); };
            task.m_func = task.Coroutine(action);
            return task;
        }
        public static Task Create<A1, A2, A3>(Action<A1, A2, A3> func, A1 a1, A2 a2, A3 a3)
        {
            ActionTask task = new ActionTask(func.Target);
            Action action = () => { func(a1, a2, a3); };
            task.m_func = task.Coroutine(action);
            return task;
        }

        public static Task Create<A1, A2, A3, A4>(Action<A1, A2, A3, A4> func, A1 a1, A2 a2, A3 a3, A4 a4)
        {
            ActionTask task = new ActionTask(func.Target);
            Action action = () => { func(a1, a2, a3, a4); };
            task.m_func = task.Coroutine(action);
            return task;
        }

        public static Task Run(Action func)
        {
            Task t = ActionTask.Create(func);
            t.Start();
            return t;
        }

        public static Task Run<A1>(Action<A1> func, A1 a1)
        {
            Task t = ActionTask.Create(func, a1);
            t.Start();
            return t;
        }

        public static Task Run<A1, A2>(Action<A1, A2> func, A1 a1, A2 a2)
        {
            Task t = ActionTask.Create(func, a1, a2);
            t.Start();
            return t;
        }

        public static Task Run<A1, A2, A3>(Action<A1, A2, A3> func, A1 a1, A2 a2, A3 a3)
        {
            Task t = ActionTask.Create(func, a1, a2, a3);
            t.Start();
            return t;
        }

        public static Task Run<A1, A2, A3, A4>(Action<A1, A2, A3, A4> func, A1 a1, A2 a2, A3 a3, A4 a4)
        {
            Task t = ActionTask.Create(func, a1, a2, a3, a4);
            t.Start();
            return t;
        }

        /// <summary>
        /// The whole delegate runs on the first MoveNext. If it throws, Failed marks the task
        /// Faulted during that step, so Step does not also call Finish.
        /// </summary>
        IEnumerator<object> Coroutine(Action func)
        {
            try
            {
                func();
            }catch
            {
                Failed();
            }
            yield break;
        }
    }
    
    /// <summary>
    /// Runs a delegate once and stores its return value in Result. Its Run methods are private, so
    /// callers use Create, as ContinueWith does.
    /// </summary>
    internal class FuncTask<T> : Task<T>
    {
        private FuncTask(object target)
            : base(target)
        {
        }
        public static new Task<T> Create(Func<T> func)
        {
            FuncTask<T> task = new FuncTask<T>(func.Target);
            task.m_func = task.Coroutine(func);
            return task;
        }
        public static new Task<T> Create<A1>(Func<A1, T> func, A1 a1)
        {
            FuncTask<T> task = new FuncTask<T>(func.Target);
            Func<T> fn = () => func(a1);
            task.m_func = task.Coroutine(fn);
            return task;
        }
        public static new Task<T> Create<A1, A2>(Func<A1, A2, T> func, A1 a1, A2 a2)
        {
            FuncTask<T> task = new FuncTask<T>(func.Target);
            Func<T> fn = () => func(a1, a2);
            task.m_func = task.Coroutine(fn);
            return task;
        }
        public static new Task<T> Create<A1, A2, A3>(Func<A1, A2, A3, T> func, A1 a1, A2 a2, A3 a3)
        {
            FuncTask<T> task = new FuncTask<T>(func.Target);
            Func<T> fn = () => func(a1, a2, a3);
            task.m_func = task.Coroutine(fn);
            return task;
        }
        public static new Task<T> Create<A1, A2, A3, A4>(Func<A1, A2, A3, A4, T> func, A1 a1, A2 a2, A3 a3, A4 a4)
        {
            FuncTask<T> task = new FuncTask<T>(func.Target);
            Func<T> fn = () => func(a1, a2, a3, a4);
            task.m_func = task.Coroutine(fn);
            return task;
        }
        private new static Task<T> Run(Func<T> func)
        {
            Task<T> task = FuncTask<T>.Create(func);
            task.Start();
            return task;
        }
        private new static Task<T> Run<A1>(Func<A1, T> func, A1 a1)
        {
            Task<T> task = FuncTask<T>.Create(func, a1);
            task.Start();
            return task;
        }

        private new static Task<T> Run<A1, A2>(Func<A1, A2, T> func, A1 a1, A2 a2)
        {
            Task<T> task = FuncTask<T>.Create(func, a1, a2);
            task.Start();
            return task;
        }

        private new static Task<T> Run<A1, A2, A3>(Func<A1, A2, A3, T> func, A1 a1, A2 a2, A3 a3)
        {
            Task<T> task = FuncTask<T>.Create(func, a1, a2, a3);
            task.Start();
            return task;
        }

        private new static Task<T> Run<A1, A2, A3, A4>(Func<A1, A2, A3, A4, T> func, A1 a1, A2 a2, A3 a3, A4 a4)
        {
            Task<T> task = FuncTask<T>.Create(func, a1, a2, a3, a4);
            task.Start();
            return task;
        }

        /// <summary>
        /// Completes in a single step: it advances the coroutine once and returns null, so nothing
        /// is waited on.
        /// </summary>
        public override object Step()
        {
            if (m_isUnityObject)
            {
                UnityEngine.Object obj = m_object as UnityEngine.Object;
                if (obj == null)
                {
                    Cancel();
                    return null;
                }
            }
            try
            {
                m_func.MoveNext();
            }catch
            {
                Failed();
                return null;
            }

            if (!IsCompleted)
            {
                Finish();
            }

            return null;
        }
        /// <summary>
        /// If func throws, Result stays default and the task ends Faulted.
        /// </summary>
        IEnumerator<object> Coroutine(Func<T> func)
        {
            try
            {
                Result = func();
            }catch
            {
                Failed();
            }
            yield break;
        }
    }

    /// <summary>
    /// Already finished when Create returns. Step returns null without running anything, and
    /// ContinueWith on it starts the continuation at once.
    /// </summary>
    internal class NopTask : Task
    {
        private NopTask()
            : base(null, null)
        {
            m_func = nop();
        }

        IEnumerator<object> nop()
        {
            yield break;
        }

        public static Task Create()
        {
            NopTask task = new NopTask();
            task.Finish();
            return task;
        }

        private new static Task Run()
        {
            Task task = NopTask.Create();
            return task;
        }

        public override object Step()
        {
            return null;
        }
    }

    /// <summary>
    /// Non-generic marker base, so Task&lt;T&gt;.Step can recognise a TaskResult of any type; the
    /// protected constructor allows only subclasses.
    /// </summary>
    internal class TaskResult
    {
        protected TaskResult(){}
    }

    internal class TaskResult<T> : TaskResult
    {
        public TaskResult(T value)
        {
            Value = value;
        }
        public T Value { get; set; }
    }

    /// <summary>
    /// g_ref counts Init calls minus Quit calls. g_instance is the component on the GameObject
    /// named "taskman", which is kept across scene loads.
    /// </summary>
    internal class TaskManComponent : UnityEngine.MonoBehaviour
    {
        private static int g_ref = 0;
        private static TaskManComponent g_instance;

        private bool m_started = false;
        /// <summary>
        /// TaskMan.Quit is called only if Start ran, matching the TaskMan.Init made there.
        /// </summary>
        private void OnDestroy()
        {
            ondestroyman.OnDestroyMan.OnDestroyCalled(this);
            if (m_started)
            {
                TaskMan.Quit();
            }
        }
        void Start()
        {
            TaskMan.Init();
            m_started = true;
        }
        /// <summary>
        /// m_delay counts consecutive frames in which g_ref is zero or less, and is reset whenever
        /// some caller holds a reference.
        /// </summary>
        int m_delay = 0;
        private const int DelayCount = 4;
        /// <summary>
        /// Unity calls Update once per frame while the component is enabled, and this call is what
        /// advances TaskMan.
        /// </summary>
        void Update()
        {
            TaskMan.Update();

            if (g_ref > 0)
            {
                m_delay = 0;
            }
            else
            {
                m_delay++;
                if (m_delay >= DelayCount)
                {
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);
                }
            }
        }

        /// <summary>
        /// Only lowers the count; the GameObject is left in place.
        /// </summary>
        public static void Quit()
        {
            g_ref--;
        }
        /// <summary>
        /// A new GameObject is created on the first call and again whenever the previous one has
        /// been destroyed, since Unity's == null is true for a destroyed component.
        /// </summary>
        public static TaskManComponent Init()
        {
            g_ref++;
            if (g_instance == null)
            {
                UnityEngine.GameObject task = new UnityEngine.GameObject("taskman");
                g_instance = task.AddComponent<TaskManComponent>();
                UnityEngine.Object.DontDestroyOnLoad(task);
            }
            return g_instance;
        }
    }
}
