// Stand-in for the maker's Talrilia.CALLAREL_Operations.Processing: a worker that runs DoWork on a thread of its own.
using System;
using System.Threading;
using Talrilia.CALLAREL_Operations.Diagnostics;

namespace Talrilia.CALLAREL_Operations.Processing
{
	/// <summary>
	/// Runs DoWork on a background thread until it returns; StopWorker asks it to stop and waits for it.
	/// </summary>
	public abstract class WorkerBase
	{
		private Thread _thread;
		private volatile bool _shouldStopWorker;

		public bool IsThreadRunning
		{
			get { return _thread != null && _thread.IsAlive; }
		}

		protected bool ShouldStopWorker
		{
			get { return _shouldStopWorker; }
		}

		public virtual void StartWorker(int startWait)
		{
			if (IsThreadRunning)
				return;
			_shouldStopWorker = false;
			_thread = new Thread(Run);
			_thread.IsBackground = true;
			_thread.Start();
			SpinWait.SpinUntil(() => _thread.IsAlive, startWait);
		}

		public virtual void StopWorker(int waitPeriod)
		{
			_shouldStopWorker = true;
			if (_thread != null)
				_thread.Join(waitPeriod);
		}

		protected abstract void DoWork();

		private void Run()
		{
			try { DoWork(); }
			catch (Exception e) { DeveloperTrace.TraceNotification("Worker thread failed", e); }
		}
	}
}
