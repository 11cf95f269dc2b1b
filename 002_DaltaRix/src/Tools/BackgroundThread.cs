/*
 * Runs queued work items one at a time on a single background STA thread, which Enqueue starts on
 * demand and which is reached through the lazily created Instance. Each item gets a fresh
 * CancellationTokenSource, and IsRunning is true while it runs. Its completion callback is handed
 * to Tools.RunOnUIThread with the canceled flag and any exception. Enqueue and the worker loop
 * share the queue, the locker monitor and the stop flag, and Stop takes effect only once the queue
 * is empty.
 */
using Lleap.Ui.Base.Bases;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DaltaRix.Tools
{
	public class BackgroundThread : PropertyChangedBase
	{
		private static BackgroundThread instance;
		Thread thread;
		bool stop;

		public static BackgroundThread Instance
		{
			get
			{
				if (instance == null)
					instance = new BackgroundThread();

				return instance;
			}
		}

		private class WorkerItem
		{
			public Action<CancellationToken> Run { get; set; }
			public Action<bool, Exception> Done { get; set; }
		}

		Queue<WorkerItem> workerItems = new Queue<WorkerItem>();
		readonly object locker = new object();
		CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

		private BackgroundThread()
		{
		}

		/// <summary>
		/// Called under locker from Enqueue; starts a new thread when there is none or the previous
		/// one has exited.
		/// </summary>
		void EnsureStarted()
		{
			if (thread == null || !thread.IsAlive)
			{
				Log.Info("Starting background thread");
				thread = new Thread(Run)
				{
					IsBackground = true,
					Name = "BackgroundThread"
				};

				// The apartment state has to be set before Start, because SetApartmentState throws
				// once the thread is running.
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
			}
		}

		/// <summary>
		/// Cancels only the source of the item now running, since every item gets a new source;
		/// with nothing running it does nothing.
		/// </summary>
		public void Cancel()
		{
			if (!IsRunning)
			{
				return;
			}

			Log.Info("Canceling running background thread");
			cancellationTokenSource.Cancel();
		}
		
		/// <summary>
		/// The worker exits at its next empty-queue check, so items already queued still run first.
		/// The flag is cleared on exit, so a later Enqueue starts a new thread.
		/// </summary>
		public void Stop()
		{
			Log.Info("Stopping background thread");
			stop = true;
			Cancel();
		}

		private void RunOnUIThread(Action<bool, Exception> action, bool canceled, Exception ex)
		{
			Tools.RunOnUIThread(action, canceled, ex);
		}

		private void Run()
		{
			Tools.UpdateUICulture();
			Log.Info("Background thread started");
			while (true)
			{
				WorkerItem workerItem = null;
				bool canceled = false;
				Exception workerException = null;

				try
				{
					lock (locker)
					{
						while (workerItems.Count == 0)
						{
							if (stop)
							{
								Log.Info("Background thread stopped");
								stop = false;
								// Cleared under the lock, so an Enqueue from now on starts a new thread.
								thread = null;
								return;
							}

							// The one-second timeout lets the loop notice stop even when no Pulse
							// arrives.
							Monitor.Wait(locker, 1000);
						}

						workerItem = workerItems.Dequeue();
					}

					// Set outside the lock; the item's own token exists before listeners see true,
					// so a Cancel from then on reaches it.
					cancellationTokenSource = new CancellationTokenSource();
					IsRunning = true;
					workerItem.Run(cancellationTokenSource.Token);
				}
				catch (OperationCanceledException)
				{
					// An OperationCanceledException reports canceled=true with no exception; any
					// other exception is passed to Done instead, so the two are never both set.
					canceled = true;
					Log.Info("BackgroundThread.Run() was canceled.");
				}
				catch (Exception ex)
				{
					workerException = ex;
					Log.Info(ex, "BackgroundThread.Run() exception in worker function");
				}

				try
				{
					// Cleared before Done is handed over, so completion code sees the thread as
					// idle.
					IsRunning = false;
					if (workerItem != null && workerItem.Done != null)
					{
						RunOnUIThread(workerItem.Done, canceled, workerException);
					}
				}
				catch (Exception ex)
				{
					Log.Info(ex, "BackgroundThread.Run() exception in done function");
				}
			}
		}
		
		public void Enqueue(Action<CancellationToken> run, Action<bool, Exception> done)
		{
			lock (locker)
			{
				// Under the lock, so the thread cannot decide to exit between this check and
				// the enqueue.
				EnsureStarted();
				workerItems.Enqueue(new WorkerItem { Run = run, Done = done });
				Monitor.Pulse(locker);
			}
		}

		private bool isRunning;
		public bool IsRunning
		{
			get => isRunning;
			set
			{
				if (isRunning == value) { return; }
				isRunning = value;
				NotifyPropertyChanged(() => IsRunning);
			}
		}
	}
}
