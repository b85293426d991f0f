/*
 * Runs queued actions one at a time, in queue order, on one lazily started background thread.
 * Enqueue adds under LOCK and starts the thread on first use. The thread polls the queue, yielding
 * with Sleep(0) between passes, until Dispose or Terminate clears Alive; DisposeInternal then
 * drops the queue and thread and calls Main.GCForAssets.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public class ThreadPoolThread : IDisposable
{
	private Thread thread;

	private Queue<Action> actions;

	private Action action;

	private readonly object LOCK = new object();

	public bool Alive
	{
		get;
		private set;
	}

	public bool Available
	{
		get
		{
			object lOCK = this.LOCK;
			bool result;
			lock (lOCK)
			{
				// Busy while an action runs or any action is queued.
				result = (this.action == null && (this.actions == null || this.actions.Count == 0));
			}
			return result;
		}
	}

	private void DelayedExecution()
	{
		if (this.thread == null)
		{
			// Set before the thread starts, so a Dispose that comes first is not undone.
			this.Alive = true;
			this.thread = new Thread(new ThreadStart(this.OnThread));
			this.thread.Start();
		}
	}

	public void Dispose()
	{
		this.Alive = false;
	}

	/// <summary>
	/// Afterwards thread is null, so a later Enqueue builds a new queue and starts a new thread.
	/// </summary>
	private void DisposeInternal()
	{
		object lOCK = this.LOCK;
		lock (lOCK)
		{
			this.Alive = false;
			this.actions = null;
			this.action = null;
			this.thread = null;
		}
		Main.GCForAssets();
	}

	public void Enqueue(Action action)
	{
		if (this.actions == null)
		{
			this.actions = new Queue<Action>();
		}
		object lOCK = this.LOCK;
		lock (lOCK)
		{
			this.actions.Enqueue(action);
		}
		this.DelayedExecution();
	}

	private void OnThread()
	{
		while (this.Alive)
		{
			object lOCK = this.LOCK;
			lock (lOCK)
			{
				if (this.actions.Count > 0)
				{
					this.action = this.actions.Dequeue();
				}
			}
			if (this.action != null)
			{
				this.action();
				object lOCK2 = this.LOCK;
				lock (lOCK2)
				{
					this.action = null;
				}
			}
			Thread.Sleep(0);
		}
		this.DisposeInternal();
	}

	public void Terminate()
	{
		this.Alive = false;
	}
}
