using System.Collections;
using System.Collections.Generic;
using System;
using System.Threading;
using UnityEngine;

namespace UnityEngine
{
    public class MainThread : MonoBehaviour
    {
        /// <summary>
        /// Captured in Init, which Unity calls on the main thread before the first scene loads, so scripts may
        /// call Invok from Awake.
        /// </summary>
        static Thread threadMain = null;
        static MainThread instance = null;
        public static event EventHandler OnUpdateEvent;
        class Task
        {
            public System.Action action;
            public Thread thread;
            public bool isDone = false;
            public System.Action callback;
            public virtual void Do()
            {
                // Done even when the action throws, so the waiting thread goes on.
                try
                {
                    if (action != null)
                    {
                        action();
                    }
                }
                finally
                {
                    isDone = true;
                }
                if (callback != null)
                {
                    callback();
                }
            }
        }

        class RetTask<T> : Task
        {
            public System.Func<T> func;
            public T ret = default(T);
            public override void Do()
            {
                try
                {
                    if (func != null)
                    {
                        ret = func();
                    }
                }
                finally
                {
                    isDone = true;
                }
                if (callback != null)
                {
                    callback();
                }
            }

        }

        /// <summary>
        /// Shared between threads; every enqueue and the drain happen under lock (tasks).
        /// </summary>
        static Queue<Task> tasks = new Queue<Task>();

        ///请在初始化时调用
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void Init()
        {
            // Only the first call creates the host; DontDestroyOnLoad keeps it across scene loads,
            // and HideAndDontSave keeps it out of the hierarchy and saved scenes.
            if (instance == null)
            {
                var obj = new GameObject("mainThread");
                instance = obj.AddComponent<MainThread>();
                GameObject.DontDestroyOnLoad(obj);
                obj.hideFlags = HideFlags.HideAndDontSave;
                threadMain = Thread.CurrentThread;
            }
        }

        /// <summary>
        /// 同步调用主线程，会阻塞当前线程
        /// </summary>
        /// <param name="action">行为</param>
        public static void Invok(System.Action action)
        {
            // On the main thread the action runs inline, because waiting there would block the
            // very Update that drains the queue.
            if (Thread.CurrentThread == threadMain)
            {
                action();
                return;
            }
            var task = new Task();
            task.action = action;
            task.thread = Thread.CurrentThread;
            lock (tasks)
            {
                tasks.Enqueue(task);
            }
            // Polls every 100 ms; the caller waits until the next MainThread Update has run the
            // task.
            while (!task.isDone)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 同步调用主线程，会阻塞当前线程，并获取值
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="func">含返回值的行为</param>
        /// <returns></returns>
        public static T RetInvok<T>(System.Func<T> func)
        {
            if (Thread.CurrentThread == threadMain)
            {
                return func();
            }
            var task = new RetTask<T>();
            task.func = func;
            task.thread = Thread.CurrentThread;
            lock (tasks)
            {
                tasks.Enqueue(task);
            }
            while (!task.isDone)
            {
                Thread.Sleep(100);
            }
            return task.ret;
        }

        /// <summary>
        /// 异步调用主线程，不会阻塞当前线程
        /// </summary>
        /// <param name="action">行为</param>
        public static void asyncInvok(System.Action action, System.Action callback = null)
        {
            // Always queued, even on the main thread; action and callback both run during a later
            // MainThread Update.
            var task = new Task();
            task.action = action;
            task.thread = Thread.CurrentThread;
            task.callback = callback;
            lock (tasks)
            {
                tasks.Enqueue(task);
            }
        }

        static void DoTask()
        {
            // Tasks run while the lock is held: other threads block on enqueue until the drain
            // ends, while a task on the main thread can enqueue again and is run in the same
            // drain. A task that throws is logged and the rest still run this frame.
            lock (tasks)
            {
                while (tasks.Count > 0)
                {
                    try
                    {
                        tasks.Dequeue().Do();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
        
        void Update()
        {
            DoTask();
            if(OnUpdateEvent!= null)
            {
                // Raised every frame after the queued tasks have run.
                OnUpdateEvent(this, EventArgs.Empty);
            }
        }
    }
}
