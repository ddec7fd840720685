/*
 * Runs a Target delegate in a loop on a background task started by Start. The loop sleeps the
 * given interval in milliseconds only after Target returns false; a true result means Target is
 * called again at once. Stop cancels the token, which the loop checks after each call, so the task
 * ends with a cancellation exception at the next check. Dispose releases the token source,
 * deferring that until the task has ended.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PrivaZo.ControllerTools.Common;

namespace PrivaZo.ControllerTools.Services
{
    public class PeriodicBackgroundExecutionModel : IExecutionModel, IDisposable
    {
        private CancellationTokenSource _cancellationSource;
        private readonly object _lock = new object();
        private readonly int _interval;
        private  Task _workerTask;
        public Func<bool> Target { get; set; }
        public Func<bool> StopTarget { get; set; }
        
        public PeriodicBackgroundExecutionModel(int period)
        {
            _interval = period;
        }

        public void Start()
        {
            lock (_lock)
            {
                // A second Start does nothing while a task reference is held.
                if (_workerTask == null)
                {
                    _cancellationSource = new CancellationTokenSource();
                    _workerTask = new Task(delegate
                    {
                        while (true)
                        {
                            if (!Target())
                            {
                                // Thread.Sleep does not observe the token, so Stop can take up to
                                // one interval plus one Target call to take effect.
                                Thread.Sleep(_interval);
                            }
                            _cancellationSource.Token.ThrowIfCancellationRequested();
                        }
                    }, _cancellationSource.Token);

                    _workerTask.Start();
                }
                
            }

        }

        public void Stop()
        {
            // Stop only requests cancellation; it does not wait for the loop to finish.
            if (_cancellationSource != null && _cancellationSource.Token.CanBeCanceled)
            {
                _cancellationSource.Cancel();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Get rid of managed resources
                if (_cancellationSource != null && _workerTask == null)
                {
                    _cancellationSource.Dispose();
                }
                // Disposing a task that is still running throws, so the task and its token source
                // are disposed once it has ended.
                if (_workerTask != null)
                {
                    var source = _cancellationSource;
                    _workerTask.ContinueWith(t =>
                    {
                        source.Dispose();
                        t.Dispose();
                    });
                }
            }

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
