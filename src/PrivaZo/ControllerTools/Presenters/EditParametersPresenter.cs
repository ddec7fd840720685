/*
 * Presents and edits controller parameters through the view's model. On load it walks the
 * configured parameter categories recursively and maps each descriptor to its stored instance. It
 * then reacts to view events to change include flags, validate values, read values from devices
 * and write included values to them. For reads and writes, routed parameters are grouped by the
 * byte address their target device resolves to. Unrouted parameters are added to the group for the
 * active connection kept in application state, and each address gets its own ParametersService
 * call. While the view is active, device polling is stopped through the message bus, and controls
 * are enabled again only once the bus reports that polling has stopped.
 */
using System.Linq;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;

using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Parameters;
using PrivaZo.ControllerTools.Views;
using System;
using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Presenters
{
    /// <summary>
    /// The IMainPartPresenter members Activate and Deactivate have empty bodies here; activation
    /// work is done through the view's ViewActivated and ViewDeactivated events instead.
    /// </summary>
    public class EditParametersPresenter : Presenter<IEditParametersView>, IMainPartPresenter
    {
        /// <summary>
        /// Source of the parameter category tree; View_Load calls GetConfiguration on it twice,
        /// once to build instances and once for the model's Parameters.
        /// </summary>
        private IApplicationConfigurationService configService;

        /// <summary>
        /// Logger named after the presenter, used for read and validation tracing.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("EditParametersPresenter");

        /// <summary>
        /// Holds the ControllerParameter instances whose Include, ValueError and values the
        /// handlers read and change; GetAll feeds select, clear, retrieve and set.
        /// </summary>
        private readonly IParameterStoreService _parameterStoreService;

        /// <summary>
        /// Maps a parameter's target device to a byte address; a false result leaves the parameter
        /// unresolved.
        /// </summary>
        private readonly DeviceResolutionService deviceResolutionService;

        /// <summary>
        /// Returns the connection for a byte address; a null result is reported to the user as no
        /// connection available.
        /// </summary>
        private IDeviceRepository deviceRepository;

        /// <summary>
        /// Pairs a parameter with the non-null message its descriptor's Validate returned.
        /// </summary>
        private class ValidationResult
        {
            public ControllerParameter Parameter { get; set; }
            public string Validation { get; set; }
        }

        /// <summary>
        /// Edit Parameters Controller
        /// </summary>
        /// <param name="view"></param>
        /// <param name="configService"></param>
        /// <param name="deviceRepository"></param>
        /// <param name="parameterStoreService"></param>
        /// <param name="deviceResolutionService"></param>
        public EditParametersPresenter(IEditParametersView view, IApplicationConfigurationService configService,
            IDeviceRepository deviceRepository, IParameterStoreService parameterStoreService, DeviceResolutionService deviceResolutionService)
            : base(view)
        {
            // Fields are assigned before the events are wired, so every handler can rely on them.
            this.configService = configService;
            _parameterStoreService = parameterStoreService;
            this.deviceResolutionService = deviceResolutionService;
            this.deviceRepository = deviceRepository;

            WireViewEvents();
        }

        /// <summary>
        /// Wire all the view events
        /// </summary>
        private void WireViewEvents()
        {
            // Each view event goes to one private handler below; the subscriptions are made once,
            // from the constructor.
            View.Load += View_Load;
            View.ParameterChanging += View_ParameterChanging;
            View.ParameterSelected += View_ParameterSelected;
            View.ParameterIncludeChanged += View_ParameterIncludeChanged;
            View.ClearAllClicked += View_ClearAllClicked;
            View.SelectAllClicked += View_SelectAllClicked;
            View.ExportClicked += View_ExportClicked;
            View.ImportClicked += View_ImportClicked;
            View.RetrieveClicked += View_RetrieveClicked;
            View.SetClicked += View_SetClicked;
            View.ValidateParameterRequested += View_ValidateParameterRequested;
            View.ViewActivated += View_ViewActivated;
            View.ViewDeactivated += View_ViewDeactivated;
        }

        void View_ViewActivated(object sender, EventArgs e)
        {
            // The registration happens before the stop request is sent, so a stopped notice
            // delivered during Send still reaches ReceiveDevicePollingStopped.
            PresenterBinder.MessageBus.Register<GenericMessage<bool>>(this, MessageTokens.DevicePollingStopped,
                ReceiveDevicePollingStopped);
            // Controls stay disabled until polling is reported stopped, so the user cannot read or
            // write while polling may still be using the device.
            View.DisableControls();

            // A false payload on ControlDevicePolling asks for polling to stop;
            // View_ViewDeactivated sends true to resume it.
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(false), MessageTokens.ControlDevicePolling);
        }

        void ReceiveDevicePollingStopped(object obj)
        {
            // Any GenericMessage<bool> on this token enables the controls; the bool it carries is
            // not checked.
            if (obj is GenericMessage<bool>)
            {
                View.EnableControls();
            }
        }

        void View_ViewDeactivated(object sender, EventArgs e)
        {
            // Controls are enabled without waiting for polling to restart, and the registration is
            // removed last so later stopped notices no longer touch this view.
            View.EnableControls();

            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);

            PresenterBinder.MessageBus.Unregister<GenericMessage<bool>>(this, MessageTokens.DevicePollingStopped);
        }

        private void View_ValidateParameterRequested(object sender, ValidateParameterRequestedEventArgs e)
        {
            // Only the one parameter from the event is validated, so the list holds zero or one
            // result.
            var result = ValidateParameters(new List<ControllerParameter> { e.Parameter });
            if (result.Count > 0)
            {
                foreach (var resultItem in result)
                {
                    // An existing entry is overwritten with the raw validation text;
                    // ApplyValidationProblems instead stores the longer formatted message.
                    if (View.Model.ValidationMessages.ContainsKey(resultItem.Parameter))
                    {
                        View.Model.ValidationMessages[resultItem.Parameter] = resultItem.Validation;
                    }
                    else
                    {
                        // Adding the pair through ICollection behaves like a dictionary Add, which
                        // would throw on a duplicate key; the ContainsKey check above rules that
                        // out.
                        var newItem = new KeyValuePair<ControllerParameter, string>(resultItem.Parameter,
                            resultItem.Validation);
                        ((ICollection<KeyValuePair<ControllerParameter, string>>)View.Model.ValidationMessages).Add(newItem);
                    }
                }
            }
            else
            {
                // if we find the name in the validation message list then remove it
                if (View.Model.ValidationMessages.ContainsKey(e.Parameter))
                {
                    // A parameter that now validates has any stale message removed, so the view
                    // stops flagging it.
                    View.Model.ValidationMessages.Remove(e.Parameter);
                }
            }

            // The view is refreshed for this parameter in every case: added, updated or cleared
            // message.
            View.ShowValidationResults(e.Parameter);

        }

        /// <summary>
        /// Groups routed parameters by resolved address, keeping input order in each list; for
        /// example, targets resolving to 5, 5 and 9 give {5: [p1, p2], 9: [p3]}. A parameter that
        /// cannot be resolved goes into unresolvedParameters when a list is given, and is otherwise
        /// dropped.
        /// </summary>
        private Dictionary<byte, List<ControllerParameter>> ResolveConnectionsForParameters(List<ControllerParameter> routedParameters, List<ControllerParameter> unresolvedParameters = null)
        {
            Dictionary<byte, List<ControllerParameter>> result = new Dictionary<byte, List<ControllerParameter>>();

            if (unresolvedParameters != null)
            {
                // The caller's list is emptied first, so afterwards it holds only failures from
                // this call.
                unresolvedParameters.Clear();
            }

            byte address;
            foreach (var parameter in routedParameters)
            {
                if (deviceResolutionService.Resolve(parameter.Descriptor.TargetDevice, out address))
                {
                    // Lists are created on the first parameter for an address, so every key
                    // returned has at least one parameter.
                    if (!result.ContainsKey(address))
                    {
                        result[address] = new List<ControllerParameter>();
                    }
                    // A parameter is added under exactly one address, the one its target device
                    // resolved to.
                    result[address].Add(parameter);
                }
                else if (unresolvedParameters != null)
                {
                    unresolvedParameters.Add(parameter);
                }
            }

            return result;
        }

        /// <summary>
        /// Together with GetUnroutedParameters this splits the whole store by IsRoutedParameter,
        /// with no filtering on Include.
        /// </summary>
        private List<ControllerParameter> GetRoutedParameters()
        {
            return _parameterStoreService.GetAll().Where(p => p.Descriptor.IsRoutedParameter).ToList();
        }

        /// <summary>
        /// Unrouted parameters carry no target device and are read from the active connection.
        /// </summary>
        private List<ControllerParameter> GetUnroutedParameters()
        {
            return _parameterStoreService.GetAll().Where(p => !p.Descriptor.IsRoutedParameter).ToList();
        }

        /// <summary>
        /// User clicked on Retrieve button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_RetrieveClicked(object sender, EventArgs e)
        {

            // Controls are disabled for the blocking reads below; both exit paths enable them
            // again.
            View.DisableControls();

            IDeviceConnection activeConnection = null;
            // The active connection is kept in application state under "ActiveConnection"; if it
            // is missing or null, retrieval ends without reading anything.
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                activeConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }

            if (activeConnection == null)
            {
                View.EnableControls();
                return;
            }

            // Unlike setting, retrieving reads every stored parameter whether or not it is
            // included.
            List<ControllerParameter> unroutedParameters = GetUnroutedParameters();
            List<ControllerParameter> routedParameters = GetRoutedParameters();

            Log.Debug($"Getting {routedParameters.Count} routedParameters");
            Log.Debug($"Getting {unroutedParameters.Count} unroutedParameters");

            List<ControllerParameter> unresolvedConnectionParameters = new List<ControllerParameter>();
            Dictionary<byte, List<ControllerParameter>> parametersByConnection = ResolveConnectionsForParameters(routedParameters, unresolvedConnectionParameters);

            // we'll send the unrouted parameters to the current connection
            if (!parametersByConnection.ContainsKey(activeConnection.Address))
            {
                // The active address may also be a routed target. In that case unrouted parameters
                // join the same list, so that device gets a single read: active address 5 with {5:
                // [p1]} and unrouted [u1, u2] gives {5: [p1, u1, u2]}.
                parametersByConnection[activeConnection.Address] = new List<ControllerParameter>();
            }
            Log.Info($"Unrouted parameters going to: {activeConnection.Address}");
            parametersByConnection[activeConnection.Address].AddRange(unroutedParameters);

            // Unresolved parameters are in no address group, so they are not read; they are only
            // flagged and reported.
            if (unresolvedConnectionParameters.Count > 0)
            {
                foreach (var parameter in unresolvedConnectionParameters)
                {
                    parameter.ValueError = true;
                    View.ShowRoutingFailure(parameter);
                }
            }

            // try to retrieve all the active parameters
            foreach (var pair in parametersByConnection)
            {
                // Every group is logged, including the active-address group when it is empty.
                Log.Info($"Retrieving {pair.Value.Count} parameters on connection {pair.Key}");

                // skips empty parameter sets
                if (pair.Value.Count > 0)
                {
                    // A fresh ParametersService wraps the connection for one read of this
                    // address's parameters.
                    var connection = deviceRepository.GetByAddress(pair.Key);
                    if (connection != null)
                    {
                        var parametersService = new ParametersService(connection);

                        var result = parametersService.ReadParameters(pair.Value);

                        // Only Success changes parameter values or ValueError; the failure codes
                        // show a message and leave the parameters as they were, and any other code
                        // does nothing.
                        switch (result.Result)
                        {
                            // SUCCESS
                            case ParameterReadOperationResults.ResultCode.Success:
                                foreach (var r in result.Parameters)
                                {
                                    // Results are matched to parameters by descriptor ID within
                                    // this address's list only; a result with no matching ID is
                                    // ignored.
                                    var parameterInstance = pair.Value
                                        .FirstOrDefault(p => p.Descriptor.Id == r.ParameterId);
                                    if (parameterInstance != null)
                                    {
                                        // A missing result code counts as an error; only code 0
                                        // clears ValueError and stores the returned value.
                                        if (r.ResultCode == null || r.ResultCode != 0)
                                        {
                                            Log.Warn($"Parameter result {r.ParameterId.Value} = {r.ResultCode}");
                                            parameterInstance.ValueError = true;
                                        }
                                        else
                                        {
                                            Log.Info($"Parameter result {r.ParameterId.Value} = {r.ResultCode}");
                                            parameterInstance.ValueError = false;
                                            parameterInstance.Update(r.Value);
                                        }
                                    }
                                }
                                break;
                            case ParameterReadOperationResults.ResultCode.SendFailed:
                                View.ShowReadSendFailed();
                                break;
                            case ParameterReadOperationResults.ResultCode.ReceiveTimeout:
                                View.ShowReadTimeout();
                                break;
                            case ParameterReadOperationResults.ResultCode.ParsingFailed:
                                View.ShowReadParsingFailed();
                                break;
                        }
                    }
                    else
                    {
                        // A missing connection for one address is reported and the loop continues
                        // with the other addresses.
                        View.ShowNoConnectionAvailable();
                    }
                }

            }

            // rebind the list to the parameters
            View.ShowActiveParameters();

            // enable the controls again
            View.EnableControls();
        }

        /// <summary>
        /// User wants to select all the active parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_SelectAllClicked(object sender, EventArgs e)
        {
            // get the active instance collection
            var parameterInstances = _parameterStoreService.GetAll();
            // Include is set on every stored parameter, not only on those in the current
            // selection.
            foreach (var parameterInstance in parameterInstances)
            {
                parameterInstance.Include = true;
            }
            // The list is redrawn so the new include flags show.
            View.ShowActiveParameters();
        }

        /// <summary>
        /// This is called when the user wants to import parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_ImportClicked(object sender, EventArgs e)
        {
            var reader = new ParametersFileReader();

            // show the import view
            var importView = new ImportParametersView();
            // The import runs as a modal dialog, and the parameter list is redrawn after it closes
            // so imported values appear.
            View.ShowDialog(importView);

            // once it is finished, update the view with the values
            View.ShowActiveParameters();
        }

        /// <summary>
        /// This is run when the user wants to export parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void View_ExportClicked(object sender, EventArgs eventArgs)
        {
            // Only included instances from the model are exported; if none is included, all are.
            // With 2 of 10 included, 2 are exported; with none included, all 10.
            var parametersToExport = View.Model.ParameterInstances.Values.Where(p => p.Include).ToList();
            if (parametersToExport.Count == 0)
            {
                // export all
                parametersToExport = View.Model.ParameterInstances.Values.ToList();
            }

            // add the parameters to the application context
            PresenterBinder.ApplicationState.AddItem("ExportParameters", parametersToExport);

            // create the view and add it to the presenter
            var exportView = new ExportParametersView();
            // The list is placed in application state under "ExportParameters" before the modal
            // dialog opens, and removed after it returns.
            var result = View.ShowDialog(exportView);

            // unload the parameters from the application state
            PresenterBinder.ApplicationState.RemoveItem<IList<ControllerParameter>>("ExportParameters");
        }

        /// <summary>
        /// User wants to clear the active parameter selections
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_ClearAllClicked(object sender, EventArgs e)
        {
            // get the active instance collection
            var parameterInstances = _parameterStoreService.GetAll();
            // Include is cleared on every stored parameter, mirroring View_SelectAllClicked.
            foreach (var parameterInstance in parameterInstances)
            {
                parameterInstance.Include = false;
            }
            View.ShowActiveParameters();
        }

        /// <summary>
        /// Only the stored instance's flag is updated; the view is not redrawn here.
        /// </summary>
        private void View_ParameterIncludeChanged(object sender, ParameterIncludeChangedEventArgs parameterIncludeChangedEventArgs)
        {
            // grab the instance and update the include flag
            var controllerParameter = _parameterStoreService.Get(parameterIncludeChangedEventArgs.ParameterId);

            controllerParameter.Include = parameterIncludeChangedEventArgs.Include;
        }

        private void View_ParameterChanging(object sender, ParameterChangingEventArgs e)
        {
        }

        /// <summary>
        /// Walks a category depth first, parameters before subcategories, mapping each descriptor
        /// to its stored instance. The indexer overwrites, so a descriptor listed in several
        /// categories ends up with a single entry.
        /// </summary>
        private void CompileInstanceCollection(IDictionary<ControllerParameterDescriptor, ControllerParameter> instanceList, ParameterCategory category)
        {
            foreach (var param in category.Parameters)
            {
                instanceList[param] = _parameterStoreService.Get(param);
            }

            foreach (var sub in category.Categories)
            {
                CompileInstanceCollection(instanceList, sub);
            }
                        
        }

        /// <summary>
        /// View is loading
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_Load(object sender, EventArgs e)
        {
            // initialize the model
            // get the parameter info from the application configuration

            var categories = configService.GetConfiguration().Parameters;

            // Keyed by descriptor; this becomes the model's ParameterInstances, which export later
            // reads.
            var instances = new Dictionary<ControllerParameterDescriptor, ControllerParameter>();

            // now we need to create instances of them
            foreach (var category in categories)
            {                
                // Each top-level category is walked with its whole subtree.
                CompileInstanceCollection(instances, category);
            }

            // Each load replaces the model, so earlier validation messages and active parameters
            // are not kept.
            View.Model = new EditParametersModel
            {
                Parameters = configService.GetConfiguration().Parameters,
                ParameterInstances = instances
            };

            // The handler is attached to the new model; status text set on the model is forwarded
            // to the main status bar.
            View.Model.StatusMessageChanged += Model_StatusMessageChanged;
        }

        private void Model_StatusMessageChanged(object sender, StatusMessageChangedEventArgs e)
        {
            // The message carries this presenter as sender, along with the text and colour from
            // the model.
            PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, e.Message, e.Color), MessageTokens.UpdateStatusBar);
        }

        private void View_ParameterSelected(object sender, ParameterChangedEventArgs e)
        {
            // A selection replaces the active parameter list instead of adding to it.
            View.Model.ActiveParameters.Clear();

            View.Model.ActiveParameters.AddRange(e.SelectedParameters);
            
            View.ShowActiveParameters();

        }

        /// <summary>
        /// Releases the SettingParameters operation and enables controls; every path in
        /// View_SetClicked after SetOperation succeeds ends here.
        /// </summary>
        private void EndParameterSet()
        {
            CurrentOperation.SetDormant(ToolsOperations.SettingParameters);
            View.EnableControls();
        }

        /// <summary>
        /// User wants to set the parameters selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_SetClicked(object sender, EventArgs e)
        {
            // block the UI until invokation complete
            View.DisableControls();

            // If another operation is already running, nothing is done and controls are enabled
            // again without reaching EndParameterSet.
            if (CurrentOperation.SetOperation(ToolsOperations.SettingParameters))
            {
                // get the change items
                var parametersSelected = _parameterStoreService.GetAll().Where(p => p.Include).ToList();
                // Selected means included anywhere in the store; with nothing included, nothing is
                // validated or sent.
                if (!parametersSelected.Any())
                {
                    View.ShowNoParametersSelected();
                    EndParameterSet();
                    return;
                }

                // The included parameters are split again by routing, just as in
                // View_RetrieveClicked.
                var routedParameters = _parameterStoreService
                    .GetAll()
                    .Where(p => p.Descriptor.IsRoutedParameter && p.Include).ToList();

                var unroutedParameters = _parameterStoreService
                    .GetAll()
                    .Where(p => !p.Descriptor.IsRoutedParameter && p.Include).ToList();

                // we need to colate the parameters that are routed to different addresses
                var unresolvedParameters = new List<ControllerParameter>();
                // Addresses are resolved before validation, so routing failures are shown even
                // when validation later stops the set.
                var connectionParameters = ResolveConnectionsForParameters(routedParameters, unresolvedParameters);
                
                if (unresolvedParameters.Count > 0)
                {
                    foreach (var parameter in unresolvedParameters)
                    {
                        // Unresolved parameters are flagged and reported but are not sent; on
                        // their own they do not clear success.
                        parameter.ValueError = true;
                        View.ShowRoutingFailure(parameter);
                    }
                }

                // START VALIDATION
                // perform validation before anything else
                var validationProblems = ValidateParameters(parametersSelected);
                // Validation covers every included parameter, resolved or not; any problem stops
                // the set before anything is sent.
                if (validationProblems.Any())
                {
                    ApplyValidationProblems(validationProblems);
                    View.ShowValidationFailed();
                    EndParameterSet();
                    return;
                }

                // Same lookup as in retrieval: a missing key or a null value means no active
                // connection.
                IDeviceConnection activeConnection = PresenterBinder.ApplicationState.HasItem("ActiveConnection")
                    ? PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection")
                    : null;

                var success = true;
                // Without an active connection, unrouted included parameters are never sent, and
                // the set is reported as failed.
                if (activeConnection != null)
                {
                    // Unrouted parameters are added to the active address's group, creating it if
                    // no routed parameter resolved there.
                    if (!connectionParameters.ContainsKey(activeConnection.Address))
                    {
                        connectionParameters[activeConnection.Address] = new List<ControllerParameter>();
                    }
                    connectionParameters[activeConnection.Address].AddRange(unroutedParameters);
                }
                else if (unroutedParameters.Any())
                {
                    View.ShowNoConnectionAvailable();
                    success = false;
                }

                // Each address is written separately, so some devices may be updated before a
                // later one fails.
                foreach (var pair in connectionParameters)
                {
                    var address = pair.Key;
                    var connectionParms = pair.Value;

                    // skip empty connection parameter sets
                    if (connectionParms.Any())
                    {
                        // The connection is looked up per address; the second Any check repeats
                        // the one above and is always true here.
                        var connection = deviceRepository.GetByAddress(address);
                        if (connection != null && connectionParms.Any())
                        {
                            var parametersService = new ParametersService(connection);

                            // apply all the parameters to the device, showing any errors
                            var results = parametersService.SetParameters(connectionParms);
                            // An operation-level failure is shown and marks the set as failed, so
                            // no success message appears afterwards.
                            if (results.Result != ParameterSetOperationResults.ResultCode.Success)
                            {
                                View.ShowSetFailed(results.Result);
                                success = false;
                            }
                            else
                            {
                                // Here a null result code counts as success and only a non-zero
                                // code is a failure, while reading treats null as an error.
                                var failures =
                                    results.Parameters.Where(pr => pr.ResultCode != null && pr.ResultCode.Value != 0).ToList();

                                if (failures.Any())
                                {
                                    foreach (var item in failures)
                                    {
                                        // Each failed parameter result is shown on its own.
                                        View.ShowParameterResult(item);
                                    }
                                    success = false;
                                }
                            }
                        }
                        else
                        {
                            // A missing connection ends the loop, so the remaining addresses are
                            // not written, unlike retrieval, which goes on to the next address.
                            View.ShowNoConnectionAvailable();
                            success = false;
                            break;
                        }
                    }
                }

                // notify of successful operation
                if (success)
                {
                    // The success message appears only if no step above cleared success.
                    View.ShowSetSuccess();
                }

                EndParameterSet();
            }
            else
            {
                // SetOperation returned false, so EndParameterSet is not called and the running
                // operation is left as it is.
                View.EnableControls();
            }
        }


        /// <summary>
        /// Stores a formatted message per problem. For Id 12, Name "Speed" and validation "too
        /// high", the stored message is "Validation failed parameter 12 (Speed): too high",
        /// replacing any earlier entry for that parameter.
        /// </summary>
        private void ApplyValidationProblems(List<ValidationResult> validationProblems)
        {
            // show the user a notification
            foreach (var problem in validationProblems)
            {
                var message = string.Format("Validation failed parameter {0} ({1}): {2}", problem.Parameter.Descriptor.Id, problem.Parameter.Descriptor.Name, problem.Validation);

                // add the item to the instance collection error collection for displaying the status of parameters
                if (View.Model.ValidationMessages.ContainsKey(problem.Parameter))
                {
                    View.Model.ValidationMessages[problem.Parameter] = message;
                }
                else
                {
                    View.Model.ValidationMessages.Add(problem.Parameter, message);
                }
            }
        }

        /// <summary>
        /// Asks each parameter's descriptor to validate it. A null result means valid and any other
        /// string, empty included, is a problem. Problems are returned in input order, and an empty
        /// input gives an empty list.
        /// </summary>
        private List<ValidationResult> ValidateParameters(List<ControllerParameter> selectedParameters)
        {
            var problems = new List<ValidationResult>();
            foreach (var item in selectedParameters)
            {
                Log.Info($"Validating parameter {item.Descriptor.Id}");
                var validate = item.Descriptor.Validate(item);
                if (validate != null)
                {
                    problems.Add(new ValidationResult
                    {
                        Parameter = item,
                        Validation = validate
                    });
                }
            }

            return problems;
        }

        public void Activate()
        {
            
        }

        public void Deactivate()
        {
            
        }
    }
}
