using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// A very simple threadpool for Unity.
/// </summary>
public class CALLALIOThreadPool : IDisposable
{
    /// <summary>
    /// Guards actions, pool and the dispatch step, so Enqueue, Busy and the dispatcher never touch
    /// the queue at the same time.
    /// </summary>
    private readonly object LOCK;
    private List<ThreadPoolThread> pool;
    private Thread worker;
    private Queue<Action> actions;
    private bool alive = false;
    public bool Alive
    {
        get
        {
            return
            alive;
        }
        private set
        {
            alive = value;
        }
    }
    /// <summary>
    /// True while actions are queued or any pool thread is not Available. It is false before Start
    /// and after disposal, so Wait returns at once in those states.
    /// </summary>
    public bool Busy
    {
        get
        {
            lock (LOCK)
            {
                if (Alive && pool != null && actions != null)
                {
                    if (actions.Count > 0)
                        return true;
                    foreach (ThreadPoolThread t in pool)
                    {
                        if (!t.Available)
                            return true;
                    }
                }
                return false;
            }
        }
    }
    /// <summary>
    /// Constructs a thread pool
    /// </summary>
    /// <param name="maxThreads">
    ///     Maximum threads that can run simultaneously
    ///     
    ///     Usually limited by physical cores the CPU has. "-1" to use this amount.
    /// </param>
    public CALLALIOThreadPool(int maxThreads = -1)
    {
        LOCK = new object();
        // A negative value means one thread per processor, and 0 is raised to 1, so the pool
        // always has at least one thread.
        maxThreads = Mathf.Clamp((maxThreads >= 0) ? maxThreads : System.Environment.ProcessorCount, 1, int.MaxValue);
        this.actions = new Queue<Action>();
        this.pool = new List<ThreadPoolThread>(maxThreads);
        for (int i = 0; i < maxThreads; i++)
            pool.Add(new ThreadPoolThread());
    }
    /// <summary>
    /// Queues an action to the thread pool.
    /// </summary>
    /// <param name="action">Action to be enqueued and executed</param>
    public void Enqueue(Action action)
    {
        lock (LOCK)
            actions.Enqueue(action);
    }
    /// <summary>
    /// Starts workers
    /// </summary>
    public void Start()
    {
        if (null == worker)
        {
            this.Alive = true;
            // The dispatcher hands at most one action per pass to the first Available thread.
            worker = new Thread(delegate()
            {
                while (this.Alive)
                {
                    lock (LOCK)
                    {
                        if (actions.Count > 0)
                        {
                            foreach (ThreadPoolThread thread in pool)
                            {
                                if (thread.Available)
                                {
                                    // Dequeues only once a free thread is found, so actions wait
                                    // in order while every thread is busy.
                                    Action action = actions.Dequeue();
                                    thread.Enqueue(action);
                                    break;
                                }
                            }
                        }
                    }
                    // Yields outside the lock so Enqueue callers can take it between passes.
                    Thread.Sleep(0);
                }
                // Cleanup runs on the dispatcher thread once it sees Alive cleared. Actions still
                // queued are dropped and never run.
                DisposeInternal();
            });
            worker.Start();
        }
    }
    /// <summary>
    /// Forces all workers to quit whether or not actions have finished.
    /// </summary>
    public void Terminate()
    {
        // Only clears the flag. Threads are terminated later, on the dispatcher thread, so this
        // returns before shutdown is done.
        this.Alive = false;
    }
    /// <summary>
    /// Alias to Terminate
    /// </summary>
    public void Dispose()
    {
        this.Alive = false;
    }
    private void DisposeInternal()
    {
        lock (LOCK)
        {
            Alive = false;
            for (int i = 0; i < pool.Count; i++)
                pool[i].Terminate();
            pool = null;
            actions = null;
            worker = null;
            Main.GCForAssets();
        }
    }
    /// <summary>
    /// Blocks thread until all queued tasks are completed.
    /// </summary>
    /// <param name="intervalCycle">In milliseconds. How often we check for isBusy.</param>
    public void Wait(int intervalCycle = 100)
    {
        // Clamped to at least 1 ms, so 0 or a negative value cannot turn this into a busy spin.
        intervalCycle = Mathf.Clamp(intervalCycle, 1, int.MaxValue);
        while (this.Busy)
            Thread.Sleep(intervalCycle);
    }
}
