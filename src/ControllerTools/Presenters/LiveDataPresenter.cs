/*
 * Drives a live data view by reading the current page's controller parameters from the device on a
 * repeating schedule. On Load it builds the page model from configuration, fills in unnamed points
 * from the parameter store and creates a one-shot timer. Activation broadcasts on
 * ControlDevicePolling and arms the timer; deactivation stops it and broadcasts again. Each timer
 * tick or page selection claims the ReadingParameters operation, reads the page on a background
 * task, groups parameters by device connection, stores per-parameter results in the model and
 * refreshes the view. _timerLock keeps the timer thread's restart decision consistent with
 * deactivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ControllerTools.Common.Configuration;
using ControllerTools.Common.Device;
using ControllerTools.Common.Errors;
using ControllerTools.Common.LiveData;
using ControllerTools.Common.Parameters;
using ControllerTools.Communication;
using ControllerTools.Interfaces;
using ControllerTools.Models;
using Microsoft.Practices.ObjectBuilder2;
using NLog;
using ControllerTools.Views;
using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;

namespace ControllerTools.Presenters
{
    using System.Threading.Tasks;

    using WinFormsMvp.Binder;

    /// <summary>
    /// Implements IDisposable only to release the update timer.
    /// </summary>
    public class LiveDataPresenter : Presenter<ILiveDataView>, IDisposable
    {
        private static readonly Logger Log = LogManager.GetLogger("LiveDataPresenter");
        private readonly IApplicationConfigurationService _configurationService;
        private readonly IParameterStoreService _parameterStoreService;
        private readonly IDeviceRepository _deviceRepository;
        private readonly DeviceResolutionService _deviceResolutionService;

        /// <summary>
        /// Cached from application state under "ActiveConnection", looked up again when null and
        /// overwritten on every LoadCurrentParametersAsync call; it is also the bucket for
        /// non-routed parameters.
        /// </summary>
        private IDeviceConnection _targetConnection;
        /// <summary>
        /// Created in ViewOnLoad with AutoReset false, so every Elapsed fires once and must be
        /// restarted explicitly; handlers that touch it before Load would throw
        /// NullReferenceException.
        /// </summary>
        private System.Timers.Timer _updateTimer;
        /// <summary>
        /// Holds the latest background read so page selection can wait for it before rebinding.
        /// </summary>
        private Task _currentUpdateTask;
        private readonly object _timerLock = new object();
        /// <summary>
        /// Read by the timer callback on a pool thread, so writes and reads go through _timerLock.
        /// </summary>
        private bool _isActive;

        public LiveDataPresenter(
            ILiveDataView view, 
            IApplicationConfigurationService configurationService,
            IParameterStoreService parameterStoreService,
            IDeviceRepository deviceRepository,
            DeviceResolutionService deviceResolutionService) 
            : base(view)
        {
            _configurationService = configurationService;
            _parameterStoreService = parameterStoreService;
            _deviceRepository = deviceRepository;
            _deviceResolutionService = deviceResolutionService;

            // Load must run before activation or page selection, because it creates both the model
            // and the timer.
            View.Load += ViewOnLoad;
            View.ViewActivated += ViewOnViewActivated;
            View.ViewDeactivated += ViewOnViewDeactivated;
            View.PageSelected += ViewOnPageSelectedAsync;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the timer is released; the view event subscriptions stay attached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _updateTimer != null)
            {
                _updateTimer.Dispose();
            }
        }

        private void ViewOnViewActivated(object sender, EventArgs e)
        {
            // Sends false here and true on deactivation, so listeners on ControlDevicePolling get
            // a matched pair around the time this view reads the device.
            PresenterBinder.MessageBus.Send(new GenericMessage<Boolean>(this, false), MessageTokens.ControlDevicePolling);

            lock (_timerLock)
            {
                _isActive = true;
            }

            // The Enabled check avoids restarting a countdown that is already running.
            if(View.Model != null && _updateTimer.Enabled == false)
            { 
                _updateTimer.Start();
            }
        }

        private void ViewOnViewDeactivated(object sender, EventArgs e)
        {
            lock (_timerLock)
            {
                // Stopping inside the lock means a tick that finishes afterwards sees _isActive
                // false and does not restart the timer.
                _isActive = false;
                _updateTimer.Stop();
            }

            PresenterBinder.MessageBus.Send(new GenericMessage<Boolean>(this, true), MessageTokens.ControlDevicePolling);
        }

        private async void ViewOnPageSelectedAsync(object sender, EventArgs eventArgs)
        {
            if (View.Model.CurrentPage == null)
            {
                return;
            }

            // An in-flight read of the previous page is awaited so its results are not written
            // after the new page is bound.
            if(_currentUpdateTask != null)
            {
                if (!_currentUpdateTask.IsCompleted || _currentUpdateTask.Status == TaskStatus.WaitingToRun)
                {
                    await _currentUpdateTask;
                }
            }

            // No tick may start while the page is being rebound.
            _updateTimer.Stop();

            View.BindCurrentPage();

            if (_targetConnection == null)
            {
                Log.Debug("target connection was null. Attempting to grab the active connection again");
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                {
                    _targetConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
                }
            }

            if (_targetConnection != null)
            {
                // retryTimeout is decremented before the test, so attempts run at 4, 3, 2 and 1:
                // at most four claims, each failure followed by a blocking 500 ms wait on the
                // calling thread, about 2 s in all. If every claim fails, nothing is read and the
                // timer stays stopped.
                var retryTimeout = 5;
                var retrySuccessful = false;
                while (!retrySuccessful && (retryTimeout -= 1) > 0)
                {
                    // A true return is treated as owning ReadingParameters; SetDormant releases it
                    // after the read.
                    if (CurrentOperation.SetOperation(ToolsOperations.ReadingParameters))
                    {
                        retrySuccessful = true;
                    }
                    else
                    {
                        Task.Delay(500).Wait();
                    }
                }

                if (retrySuccessful)
                {
                    // ConfigureAwait(true) resumes on the captured context so the view update that
                    // follows runs there.
                    await LoadCurrentParametersAsync().ConfigureAwait(true);

                    HandleParameterLoadCompleted();

                    CurrentOperation.SetDormant(ToolsOperations.ReadingParameters);

                    // Interval is reloaded from the model so a changed UpdateInterval applies from
                    // the next start.
                    _updateTimer.Interval = View.Model.UpdateInterval;
                    _updateTimer.Start();
                }
            }
            else
            {
                PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, "No connection available"), MessageTokens.UpdateStatusBar);
            }
        }

        /// <summary>
        /// Copies the stored descriptor name onto the point only when parameter, descriptor and
        /// name all exist; otherwise Name is left as it was.
        /// </summary>
        private void AutoAssignPointLabel(DataPoint dataPoint)
        {
            var parameter = _parameterStoreService.Get(dataPoint.Id);
            if (parameter == null)
                return;
            var descriptor = parameter.Descriptor;
            if (descriptor == null)
                return;
            if (descriptor.Name == null)
                return;
            dataPoint.Name = descriptor.Name;
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            View.Model = new LiveDataPagesModel
                             {
                                 AvailablePages = _configurationService.GetConfiguration().DataPages
                             };

            View.Model.AvailablePages.ForEach(
                dataPage => 
                    {
                        // Only points without a configured name are labelled, so configured names
                        // win.
                        dataPage.Parameters.Where(point => point.Name == null).ForEach(point => 
                        {
                            AutoAssignPointLabel(point);
                        });
                    });

            View.BindPagesTree();

            View.BindCurrentPage();

            // When no connection exists yet, the timer callback and page selection repeat this
            // lookup later.
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                _targetConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }

            // With AutoReset false the callback re-arms the timer after each read, so ticks cannot
            // stack: at UpdateInterval 1000 and a 300 ms read, reads start about 1300 ms apart.
            _updateTimer = new System.Timers.Timer(View.Model.UpdateInterval) { AutoReset = false};
            _updateTimer.Elapsed += UpdateTimerCallbackAsync;
        }

        /// <summary>
        /// No SynchronizingObject is set, so this runs on a pool thread.
        /// </summary>
        private async void UpdateTimerCallbackAsync(object sender, EventArgs e)
        {
            if (_targetConnection == null)
            {
                Log.Debug("target connection was null. Attempting to grab the active connection again");
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                {
                    _targetConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
                }
            }

            if (_targetConnection != null)
            {
                // If the operation is already held, for example by page selection, this tick skips
                // the read but still reschedules below.
                if (CurrentOperation.SetOperation(ToolsOperations.ReadingParameters))
                {
                    try
                    {
                        await LoadCurrentParametersAsync().ConfigureAwait(true);

                        HandleParameterLoadCompleted();
                    }
                    catch (Exception ex)
                    {
                        // Read errors are logged and swallowed so the schedule keeps running.
                        Log.Error(ex, "Live data read failed");
                    }
                    finally
                    {
                        // Released even on failure so later ticks can claim the operation again.
                        CurrentOperation.SetDormant(ToolsOperations.ReadingParameters);
                    }
                }
            }
            else
            {
                HandleNoConnectionAvailalble();
            }

            // Re-arming under the lock pairs with the stop in ViewOnViewDeactivated, so a tick
            // finishing after deactivation leaves the timer stopped.
            lock (_timerLock)
            {
                if (_isActive)
                {
                    _updateTimer.Interval = View.Model.UpdateInterval;
                    _updateTimer.Start();
                }
            }
        }

        private void HandleNoConnectionAvailalble()
        {
            PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, "No connection available"), MessageTokens.UpdateStatusBar);
        }

        /// <summary>
        /// Always re-reads ActiveConnection; when it is missing or null it reports on the status
        /// bar and returns without reading, leaving CurrentPageResults unchanged.
        /// </summary>
        private async Task LoadCurrentParametersAsync()
        {
            if (!PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                HandleNoConnectionAvailalble();
                return;
            }

            _targetConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            if (_targetConnection == null)
            {
                HandleNoConnectionAvailalble();
                return;
            }

            // The device reads run off the calling thread; the task is kept in _currentUpdateTask
            // so page selection can await it.
            _currentUpdateTask = Task.Run(
                () =>
                    {
                        this.RetrievePageParameters();
                    });

            await _currentUpdateTask;
        }

        private void HandleParameterLoadCompleted()
        {
            // Called after every load, including one that returned early without reading.
            View.UpdateCurrentPage();

            // An empty message clears the status bar.
            PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, string.Empty), MessageTokens.UpdateStatusBar);
        }

        private void StartTimer()
        {
            _updateTimer.Interval = View.Model.UpdateInterval;
            _updateTimer.Start();
        }

        /// <summary>
        /// Runs on the background task, builds a fresh dictionary keyed by parameter id and
        /// replaces CurrentPageResults as a whole.
        /// </summary>
        private void RetrievePageParameters()
        {
            if (View.Model.CurrentPage == null)
            {
                Log.Error("RetrievePageParameters error: current page is null");
                return;
            }

            var requestedParameters = View.Model.CurrentPage.Parameters;
            var results = new Dictionary<uint, LiveDataPointResult>();
            var validParameters = new List<ControllerParameter>();
            foreach (var point in requestedParameters)
            {
                var parameter = _parameterStoreService.Get(point.Id);
                // Ids unknown to the store get an invalid result and are never sent to a device.
                if (parameter == null)
                {
                    results[point.Id] = new LiveDataInvalidParameterResult { ParameterId = point.Id };
                    continue;
                }

                validParameters.Add(parameter);
            }

            var parametersByConnection = new Dictionary<IDeviceConnection, List<ControllerParameter>>();
            // The default connection's bucket always exists, even if it stays empty.
            parametersByConnection[_targetConnection] = new List<ControllerParameter>();

            foreach (var parameter in validParameters)
            {
                // Routed parameters go to the connection of the device that TargetDevice resolves
                // to, so parameters for the same device share one read; unresolvable targets get
                // an invalid result.
                if (parameter.Descriptor.IsRoutedParameter)
                {
                    byte deviceAddress;
                    if (_deviceResolutionService.Resolve(parameter.Descriptor.TargetDevice, out deviceAddress))
                    {
                        var connection = _deviceRepository.GetByAddress(deviceAddress);
                        if (!parametersByConnection.ContainsKey(connection))
                        {
                            parametersByConnection[connection] = new List<ControllerParameter>();
                        }

                        parametersByConnection[connection].Add(parameter);
                    }
                    else
                    {
                        results[parameter.Descriptor.Id] = new LiveDataInvalidParameterResult()
                        {
                            ParameterId = parameter.Descriptor.Id
                        };
                    }
                }
                else
                {
                    parametersByConnection[_targetConnection].Add(parameter);
                }
            }
            
            // Empty buckets are skipped. Example: two local parameters and one routed to a
            // resolvable device give two buckets and two ReadParameters calls.
            if (validParameters.Count > 0)
            {
                foreach (var pair in parametersByConnection)
                {
                    var connection = pair.Key;

                    var parameters = pair.Value;

                    if (parameters.Count == 0)
                    {
                        continue;
                    }

                    var dataService = new ParametersService(connection);

                    var dataServiceResult = dataService.ReadParameters(parameters);
                    // When the whole read for a connection does not succeed, its parameters get no
                    // entry in the results at all.
                    if (dataServiceResult.Result == ParameterReadOperationResults.ResultCode.Success)
                    {
                        foreach (var parameterResult in dataServiceResult.Parameters)
                        {
                            // Matching uses all valid parameters by descriptor id, not only those
                            // in this connection's bucket.
                            var matchingDescriptor = validParameters.Find(
                                p => p.Descriptor.Id == (uint?)parameterResult.ParameterId);
                            if (matchingDescriptor != null)
                            {
                                // A non-zero result code records a failure; a null or zero code
                                // counts as success.
                                if (parameterResult.ResultCode != null && parameterResult.ResultCode.Value != 0)
                                {
                                    Log.Warn(
                                        "Failed to read parameter {0}, result={1}",
                                        parameterResult.ParameterId,
                                        parameterResult.ResultCode);
                                    if (parameterResult.ParameterId != null)
                                    {
                                        results[(uint)parameterResult.ParameterId] = new LiveDataReadParameterFailed()
                                        {
                                            ParameterId = (uint)parameterResult.ParameterId, ResultCode = (int)parameterResult.ResultCode.Value
                                        };
                                    }
                                }
                                else if (parameterResult.ParameterId != null)
                                {
                                    Log.Debug(
                                        "Successfully read parameter {0} for the data page",
                                        parameterResult.ParameterId);
                                    // Stores the read value on the parameter instance the store
                                    // returned, and the success result references that instance.
                                    matchingDescriptor.Update(parameterResult.Value);
                                    results[(uint)parameterResult.ParameterId] = new LiveDataSuccessfulRead()
                                    {
                                        ParameterId = (uint)parameterResult.ParameterId,
                                        Parameter = matchingDescriptor
                                    };
                                }
                            }
                            else
                            {
                                Log.Error("Could not find the parameter instance for {0}, not processing", parameterResult.ParameterId);
                                if (parameterResult.ParameterId != null)
                                {
                                    // A returned id with no requested parameter is recorded as
                                    // invalid.
                                    results[(uint)parameterResult.ParameterId] = new LiveDataInvalidParameterResult()
                                    {
                                        ParameterId = (uint)parameterResult.ParameterId
                                    };
                                }
                            }

                        }
                    }
                }
            }

            // The view picks these results up when UpdateCurrentPage runs after the load.
            View.Model.CurrentPageResults = results;
        }
    }
}
