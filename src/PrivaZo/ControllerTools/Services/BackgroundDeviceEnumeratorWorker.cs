/*
 * Runs a Target delegate repeatedly, waiting the given interval in milliseconds between calls,
 * until Stop cancels the shared token. Start schedules the loop on the synchronization context
 * that is current when Start is called, so Target runs there. A continuation then calls StopTarget
 * and clears both the running flag and the task reference once the loop ends. Stop cancels the
 * token, pumps window messages until that continuation has cleared the flag, then logs and posts a
 * polling-stopped message. The _lock object guards the flag and the task reference across these
 * paths.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Presenters;
using NLog;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;

namespace PrivaZo.ControllerTools.Services
{
    public class BackgroundDeviceEnumeratorWorker : IExecutionModel, IDisposable
    {
        private bool _isRunning;
        private readonly object _lock = new object();
        private CancellationTokenSource _cancellationSource;
        private readonly int _interval;
        private Task _pollingTask;
        private static readonly Logger Log = LogManager.GetLogger("BackgroundDeviceEnumeratorWorker");
        /// <summary>
        /// Called once per iteration; this loop ignores its return value.
        /// </summary>
        public Func<bool> Target { get; set; }
        /// <summary>
        /// Optional. The continuation invokes it inside the lock after the loop ends, whether the
        /// loop ended through cancellation or through an exception from Target.
        /// </summary>
        public Func<bool> StopTarget { get; set; }

        

        /// <summary>
        /// period is the delay in milliseconds passed to Task.Delay between calls to Target.
        /// </summary>
        public BackgroundDeviceEnumeratorWorker(int period)
        {
            _interval = period;
        }
        
        public void Start()
        {
            lock (_lock)
            {
                // A second Start while the loop is running does nothing.
                if (_isRunning)
                {
                    return;
                }
                _isRunning = false;
                _cancellationSource = new CancellationTokenSource();
                try
                {
                    // While a task reference is still held, no new loop is created; one can start
                    // only after the continuation sets the reference to null.
                    if (_pollingTask == null)
                    {
                        // The delegate is async, so StartNew returns a task of a task; it is
                        // unwrapped so the continuation below fires when the loop itself ends.
                        _pollingTask = Task.Factory.StartNew(async delegate
                        {
                            lock (_lock)
                            {
                                _isRunning = true;
                            }

                            while (true)
                            {
                                Target();
                                // Cancellation is checked both before and after the delay.
                                // Task.Delay also throws when the token is cancelled mid-wait, so
                                // Stop ends the loop without waiting out the full interval.
                                _cancellationSource.Token.ThrowIfCancellationRequested();
                                await Task.Delay(_interval, _cancellationSource.Token);
                                _cancellationSource.Token.ThrowIfCancellationRequested();
                            }
                        }, _cancellationSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.FromCurrentSynchronizationContext())
                        .Unwrap().ContinueWith(t =>
                        {
                            lock (_lock)
                            {
                                StopTarget?.Invoke();
                                _isRunning = false;
                                _pollingTask = null;
                            }
                        });
                    }
                }
                catch (TaskCanceledException)
                {
                    _isRunning = false;
                }
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (_cancellationSource != null)
                {
                    if (_cancellationSource.Token.CanBeCanceled)
                    {
                        _cancellationSource.Cancel();
                    }
                }
            }

            // Waits until the continuation clears the flag. The loop resumes on the UI thread, so
            // the wait keeps that thread's messages flowing.
            while ( _isRunning )
            {
                Application.DoEvents();
            }
            Log.Debug("Device Enumerator Has Stopped");
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.DevicePollingStopped);

        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                if (_cancellationSource != null)
                {
                    _cancellationSource.Dispose();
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
