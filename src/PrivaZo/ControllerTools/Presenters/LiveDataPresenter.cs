/*
 * Polls the controller parameters configured for the selected live-data page and pushes the
 * results into the view. Load builds the pages model from configuration, fills missing point names
 * from the parameter store, and creates a one-shot System.Timers.Timer. Page selection and every
 * timer tick claim the shared ReadingParameters operation, run RetrievePageParameters on the
 * thread pool, refresh the view, then release the operation and re-arm the timer.
 * RetrievePageParameters groups parameters by device connection and builds a per-id result map
 * that replaces CurrentPageResults. Activation and deactivation toggle _pollingActive and send
 * ControlDevicePolling messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.ObjectBuilder2;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.LiveData;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Views;
using Timer = System.Timers.Timer;

namespace PrivaZo.ControllerTools.Presenters
{
    public class LiveDataPresenter : Presenter<ILiveDataView>, IDisposable
    {
        private static readonly Logger Log = LogManager.GetLogger("LiveDataPresenter");

        private readonly IApplicationConfigurationService _configurationService;

        /// <summary>
        /// Taken from "ActiveConnection" on load, re-fetched when null at page selection or on a
        /// tick, and overwritten on every LoadCurrentParameters call. Non-routed parameters are
        /// read through it.
        /// </summary>
        private IDeviceConnection _targetConnection;

        private readonly IParameterStoreService _parameterStoreService;

        private readonly IDeviceRepository _deviceRepository;
        private readonly DeviceResolutionService _deviceResolutionService;

        /// <summary>
        /// Created in ViewOnLoad with AutoReset off, so each Start yields at most one Elapsed.
        /// Every later tick depends on an explicit re-arm.
        /// </summary>
        private Timer _updateTimer;
        /// <summary>
        /// Holds the latest Task.Run of RetrievePageParameters so page selection can wait for a
        /// read that is still running.
        /// </summary>
        private Task _currentUpdateTask;
        /// <summary>
        /// Written by view event handlers and read on the timer's thread-pool thread; it decides
        /// whether a finished tick re-arms the timer.
        /// </summary>
        private volatile bool _pollingActive;

        public LiveDataPresenter(ILiveDataView view, IApplicationConfigurationService configurationService, 
                IParameterStoreService parameterStoreService,
                IDeviceRepository deviceRepository,
                DeviceResolutionService deviceResolutionService) 
            : base(view)
        {
            _configurationService = configurationService;
            _parameterStoreService = parameterStoreService;
            _deviceRepository = deviceRepository;
            _deviceResolutionService = deviceResolutionService;

            View.Load += ViewOnLoad;
            View.ViewActivated += ViewOnViewActivated;
            View.ViewDeactivated += ViewOnViewDeactivated;

            View.PageSelected += ViewOnPageSelected;
        }

        private void ViewOnViewActivated(object sender, EventArgs e)
        {
            // Activated goes to false
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(this, false), MessageTokens.ControlDevicePolling);
            // The message carries false on activation and true on deactivation.
            _pollingActive = true;

            // The timer is started only once a model exists, and the Enabled check avoids
            // restarting a timer that is already running.
            if (View.Model != null && !_updateTimer.Enabled)
            {
                _updateTimer.Start();
            }
        }

        private void ViewOnViewDeactivated(object sender, EventArgs e)
        {
            // The flag is cleared before Stop so that a tick already in progress sees it and does
            // not re-arm the timer afterwards.
            _pollingActive = false;
            _updateTimer.Stop();

            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(this, true), MessageTokens.ControlDevicePolling);
        }

        /// <summary>
        /// An async void event handler. It does nothing until the model has a current page.
        /// </summary>
        private async void ViewOnPageSelected(object sender, EventArgs eventArgs)
        {
            if (View.Model.CurrentPage == null) return;

            // Waits for an in-flight retrieval so its late write to CurrentPageResults lands
            // before the new page is bound, not after.
            if (_currentUpdateTask != null && (!_currentUpdateTask.IsCompleted || _currentUpdateTask.Status == TaskStatus.WaitingToRun))
            {
                await _currentUpdateTask;
            }

            // Stopped so that no tick reads while the page is being switched; it is restarted only
            // if the operation below is acquired.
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
                // The pre-decrement gives four attempts: timeout goes 4, 3, 2, 1, and the loop
                // ends at 0. Each failed attempt blocks the calling thread for 500 ms, so giving
                // up takes about two seconds.
                int timeout = 5;
                bool operationStarted = false;
                while (!operationStarted && --timeout > 0)
                {
                    if (CurrentOperation.SetOperation(ToolsOperations.ReadingParameters))
                    {
                        operationStarted = true;
                    }
                    else
                    {
                        Task.Delay(500).Wait();
                    }
                }

                // If the operation was never acquired, nothing is loaded and the timer stays
                // stopped.
                if (operationStarted)
                {
                    await LoadCurrentParameters();
                    HandleParameterLoadCompleted();
                    CurrentOperation.SetDormant(ToolsOperations.ReadingParameters);

                    // The interval is re-read so that a changed UpdateInterval applies from the
                    // next tick on.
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
        /// Copies the store's descriptor name into the point. The name is left unchanged when the
        /// id is unknown or the descriptor or its name is null.
        /// </summary>
        private void AutoAssignPointLabel(DataPoint dataPoint)
        {
            ControllerParameter parameter = _parameterStoreService.Get(dataPoint.Id);
            if (parameter != null)
            {
                ControllerParameterDescriptor parameterDescriptor = parameter.Descriptor;
                if (parameterDescriptor?.Name != null)
                {
                    dataPoint.Name = parameterDescriptor.Name;
                }
            }
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            View.Model = new LiveDataPagesModel();

            View.Model.AvailablePages = _configurationService.GetConfiguration().DataPages;

            // Only points without a configured name are labelled, so names from configuration take
            // precedence.
            View.Model.AvailablePages.ForEach(dataPage =>
                {
                    dataPage.Parameters.Where(point => point.Name == null).ForEach(point => AutoAssignPointLabel(point));
                });

            View.BindPagesTree();
            View.BindCurrentPage();

            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                _targetConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }

            // The timer is created but not started here; it first runs on activation or after a
            // page is selected.
            _updateTimer = new Timer(View.Model.UpdateInterval);
            _updateTimer.AutoReset = false;
            _updateTimer.Elapsed += UpdateTimerCallback;
        }

        /// <summary>
        /// Runs on a thread-pool thread. If another reading operation holds CurrentOperation, this
        /// tick is skipped; the timer is re-armed while the view is active.
        /// </summary>
        private async void UpdateTimerCallback(object sender, EventArgs e)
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
                if (CurrentOperation.SetOperation(ToolsOperations.ReadingParameters))
                {
                    // The finally block releases ReadingParameters even if the read or the view
                    // update throws, and the catch keeps the exception from escaping this async
                    // void handler.
                    try
                    {
                        await LoadCurrentParameters();
                        HandleParameterLoadCompleted();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Live data update failed");
                    }
                    finally
                    {
                        CurrentOperation.SetDormant(ToolsOperations.ReadingParameters);
                    }
                }
            }
            else
            {
                HandleNoConnectionAvailalble();
            }

            // Every tick that runs while active re-arms the timer, including ticks skipped because
            // the operation was busy or no connection existed.
            if (_pollingActive)
            {
                _updateTimer.Interval = View.Model.UpdateInterval;

                _updateTimer.Start();
            }
        }

        private void HandleNoConnectionAvailalble()
        {
            PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, "No connection available"), MessageTokens.UpdateStatusBar);
        }

        /// <summary>
        /// Re-reads ActiveConnection on every call, so a change of active connection takes effect
        /// on the next load. If the item is missing, _targetConnection keeps its previous value.
        /// </summary>
        private async Task LoadCurrentParameters()
        {
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                _targetConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");

                if (_targetConnection != null)
                {
                    // RetrievePageParameters makes blocking device reads, so it runs on the thread
                    // pool. Storing the task lets page selection await it.
                    _currentUpdateTask = Task.Run(() =>
                            RetrievePageParameters()
                    );

                    await _currentUpdateTask;
                }
                else
                {
                    HandleNoConnectionAvailalble();
                }

            }
            else
            {
                HandleNoConnectionAvailalble();
            }
        }

        private void HandleParameterLoadCompleted()
        {
            View.UpdateCurrentPage();

            // An empty message clears whatever the status bar showed, for example "No connection
            // available".
            PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, String.Empty),
                MessageTokens.UpdateStatusBar);
        }

        private void StartTimer()
        {
            _updateTimer.Interval = View.Model.UpdateInterval;
            _updateTimer.Start();
        }

        /// <summary>
        /// populates the CurrentPageResults from the model, based on what's connected - the presenter is the thing that reaches out
        /// in this application to the device and retrieves the data
        /// </summary>
        private void RetrievePageParameters()
        {
            // Returns without touching CurrentPageResults, so the previous results stay visible.
            if (View.Model.CurrentPage == null)
            {
                Log.Error("RetrievePageParameters error: current page is null");
                return;
            }

            // Keyed by parameter id. A later entry for the same id replaces an earlier one.
            var newResult = new Dictionary<uint, LiveDataPointResult>();

            // Grab all parameters from the store
            IList<DataPoint> dataPoints = View.Model.CurrentPage.Parameters;

            List<ControllerParameter> parameters = new List<ControllerParameter>();
            foreach (DataPoint point in dataPoints)
            {
                // Ids that the store does not know get an invalid result here and are never sent
                // to a device.
                ControllerParameter parameter = _parameterStoreService.Get(point.Id);
                if (parameter == null)
                {
                    newResult[point.Id] = new LiveDataInvalidParameterResult { ParameterId = point.Id };
                    continue;
                }

                parameters.Add(parameter);
            }

            Dictionary<IDeviceConnection, List<ControllerParameter>> parametersPerConnection =
                new Dictionary<IDeviceConnection, List<ControllerParameter>>();
            // The bucket for the target connection always exists, even when empty; empty buckets
            // are skipped before reading.
            parametersPerConnection[_targetConnection] = new List<ControllerParameter>();

            foreach (ControllerParameter parameter in parameters)
            {
                // A routed parameter's TargetDevice is resolved to a byte address, and the
                // repository returns that address's connection. Parameters for the same connection
                // share one list, so each connection gets a single ReadParameters call. For
                // example, two local parameters and one routed to a resolvable device give two
                // lists and two calls. An unresolvable target yields an invalid result.
                if (parameter.Descriptor.IsRoutedParameter)
                {
                    byte routedDeviceId;
                    if (_deviceResolutionService.Resolve(parameter.Descriptor.TargetDevice, out routedDeviceId))
                    {
                        IDeviceConnection routedConnection = _deviceRepository.GetByAddress(routedDeviceId);
                        if (!parametersPerConnection.ContainsKey(routedConnection))
                        {
                            parametersPerConnection[routedConnection] = new List<ControllerParameter>();
                        }
                        parametersPerConnection[routedConnection].Add(parameter);
                    }
                    else
                    {
                        newResult[parameter.Descriptor.Id] = new LiveDataInvalidParameterResult { ParameterId = parameter.Descriptor.Id };
                        continue;
                    }
                }
                else
                {
                    parametersPerConnection[_targetConnection].Add(parameter);
                }
            }

            // A count of zero means the page is empty or every point was invalid, so no device is
            // contacted.
            if (parameters.Count > 0)
            {
                foreach (var itemPair in parametersPerConnection)
                {
                    IDeviceConnection connection = itemPair.Key;
                    List<ControllerParameter> connectionParameters = itemPair.Value;

                    if (connectionParameters.Any())
                    {
                        ParameterReadOperationResults results = new ParametersService(connection).ReadParameters(connectionParameters);
                        // When the overall read does not succeed, no entries are added for that
                        // connection's parameters, and their ids are missing from the results.
                        if (results.Result == ParameterReadOperationResults.ResultCode.Success)
                        {
                            // Perform a scan of all params we could read
                            foreach (ParameterReadResultFragment parameterResult in results.Parameters)
                            {
                                // Grab the parameter out of the list
                                ControllerParameter parameter = parameters.Find(p =>
                                                              p.Descriptor.Id == parameterResult.ParameterId
                                                              );

                                if (parameter != null)
                                {
                                    // A null or zero ResultCode counts as success. Any other code
                                    // becomes a failed-read entry that carries the code.
                                    if (parameterResult.ResultCode != null && parameterResult.ResultCode != 0)
                                    {
                                        Log.Warn("Failed to read parameter {0}, result={1}", parameterResult.ParameterId, parameterResult.ResultCode);

                                        if (parameterResult.ParameterId != null)
                                        {
                                            newResult[parameterResult.ParameterId.Value] =
                                                new LiveDataReadParameterFailed
                                                {
                                                    ParameterId = parameterResult.ParameterId.Value,
                                                    ResultCode = parameterResult.ResultCode.Value
                                                };
                                        }
                                        continue;
                                    }
                                    
                                    if (parameterResult.ParameterId != null)
                                    {
                                        Log.Debug("Successfully read parameter {0} for the data page", parameterResult.ParameterId);
                                        // Updates the parameter instance obtained from the store,
                                        // and the success entry references that same instance.
                                        parameter.Update(parameterResult.Value);

                                        newResult[parameterResult.ParameterId.Value] = 
                                            new LiveDataSuccessfulRead
                                            {
                                                ParameterId = parameterResult.ParameterId.Value,
                                                Parameter = parameter
                                            };
                                    }
                                }
                                else
                                {
                                    Log.Error("Could not find the parameter instance for {0}, not processing", parameterResult.ParameterId);
                                    if (parameterResult.ParameterId != null)
                                    {
                                        newResult[parameterResult.ParameterId.Value] =
                                            new LiveDataInvalidParameterResult { ParameterId = parameterResult.ParameterId.Value };
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Late is better than never
            View.Model.CurrentPageResults = newResult;
        }

        /// <summary>
        /// Clears the polling flag so that a tick in progress does not re-arm, then disposes the
        /// timer if load created it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pollingActive = false;
                if (_updateTimer != null)
                {
                    _updateTimer.Dispose();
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
