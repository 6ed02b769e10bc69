/*
 * Runs work on a background thread and lets a coroutine wait for it. Start launches
 * ThreadFunction, WaitFor polls a locked done flag once per step, and OnFinished then runs on the
 * thread that drives the enumerator.
 */
using System.Collections;
using System.Threading;

public abstract class ThreadedJob
{
	private readonly object _handle = new object();
	private bool _isDone;

	public void Start()
	{
		Thread thread = new Thread(Run);
		// A background thread does not keep the process alive if the job is still running at exit.
		thread.IsBackground = true;
		thread.Start();
	}

	public IEnumerator WaitFor()
	{
		while (!IsDone())
		{
			yield return null;
		}
		OnFinished();
	}

	protected abstract void ThreadFunction();

	protected virtual void OnFinished()
	{
	}

	private bool IsDone()
	{
		lock (_handle)
		{
			return _isDone;
		}
	}

	private void Run()
	{
		try
		{
			ThreadFunction();
		}
		finally
		{
			lock (_handle)
			{
				_isDone = true;
			}
		}
	}
}
