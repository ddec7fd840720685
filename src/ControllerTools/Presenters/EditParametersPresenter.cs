/*
 * Connects the parameter editing view to the parameter store, the configuration, the address
 * resolver and the device repository. On load it flattens the configured category tree into a
 * descriptor-to-instance map for the view, while the Include flag on each stored parameter is the
 * selection that Retrieve, Set, Select All and Clear All act on. Retrieve and Set split included
 * parameters into routed ones, grouped by the address the resolver returns, and unrouted ones,
 * added to the group of the "ActiveConnection" held in application state; each address group is
 * then read or written through a ParametersService built on the repository's connection for that
 * address. Activating the view stops device polling over the message bus and keeps controls
 * disabled until polling is reported stopped; deactivating resumes polling. Set runs only while
 * CurrentOperation holds SettingParameters, and it aborts before writing anything if validation
 * finds a problem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ControllerTools.Common;
using ControllerTools.Common.Configuration;
using ControllerTools.Common.Device;
using ControllerTools.Common.Parameters;
using ControllerTools.Communication;
using ControllerTools.Models;
using ControllerTools.Parameters;
using ControllerTools.Views;
using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;
using NLog;

namespace ControllerTools.Presenters
{
    public class EditParametersPresenter : Presenter<IEditParametersView>, IMainPartPresenter
    {
        /// <summary>
        /// Turns a routed parameter's target device into a bus address; a failed lookup leaves the
        /// parameter unresolved.
        /// </summary>
        private readonly DeviceResolutionService deviceResolutionService;
        private IApplicationConfigurationService configService;
        /// <summary>
        /// Owns the ControllerParameter instances whose Include, ValueError and values all handlers
        /// read and change.
        /// </summary>
        private IParameterStoreService _parameterStoreService;
        /// <summary>
        /// Gives the connection for an address; a null result is reported to the user as no
        /// connection available.
        /// </summary>
        private readonly IDeviceRepository deviceRepository;

        public EditParametersPresenter(IEditParametersView view, 
            IApplicationConfigurationService configService, 
            IDeviceRepository deviceRepository,
            IParameterStoreService parameterStoreService,
            DeviceResolutionService deviceResolutionService)
            : base(view)
        {
            this.configService = configService;
            _parameterStoreService = parameterStoreService;
            this.deviceResolutionService = deviceResolutionService;
            this.deviceRepository = deviceRepository;
            // Handlers are attached once, for the presenter's whole life; nothing in this class
            // detaches them.
            WireViewEvents();
        }

        /// <summary>
        /// Both IMainPartPresenter members do nothing here; polling is paused and resumed from
        /// View_ViewActivated and View_ViewDeactivated instead.
        /// </summary>
        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        private void WireViewEvents()
        {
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

        private void View_ViewActivated(object sender, EventArgs e)
        {
            // Registering before the stop request is sent lets a reply raised during Send still
            // reach ReceiveDevicePollingStopped, which is the only place that re-enables controls
            // after activation.
            PresenterBinder.MessageBus.Register<GenericMessage<bool>>(this, MessageTokens.DevicePollingStopped, ReceiveDevicePollingStopped);
            View.DisableControls();
            // A false payload asks for polling to stop; View_ViewDeactivated sends true to resume
            // it.
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(false), MessageTokens.ControlDevicePolling); 
        }

        private void ReceiveDevicePollingStopped(object obj)
        {
            // Any GenericMessage<bool> re-enables the controls; its bool value is not looked at.
            if (obj is GenericMessage<bool>)
            {
                View.EnableControls();
            }
        }
        private void View_ViewDeactivated(object sender, EventArgs e)
        {
            View.EnableControls();
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
            // Unregistering means later polling-stopped messages no longer touch this view until
            // it is activated again.
            PresenterBinder.MessageBus.Unregister<GenericMessage<bool>>(this, MessageTokens.DevicePollingStopped); 
        }

        /// <summary>
        /// Validates one parameter and keeps ValidationMessages in step: a problem inserts or
        /// overwrites the raw validator text for it, and a pass removes any earlier entry. Unlike
        /// ApplyValidationProblems, the stored text carries no "Validation failed parameter"
        /// prefix.
        /// </summary>
        private void View_ValidateParameterRequested(object sender, ValidateParameterRequestedEventArgs e)
        {
            var validations = ValidateParameters(new List<ControllerParameter> { e.Parameter });
            
            if (validations.Count > 0)
            {
                foreach (var result in validations)
                {
                    if (View.Model.ValidationMessages.ContainsKey(result.Parameter))
                    {
                        View.Model.ValidationMessages[result.Parameter] = result.Validation;
                    }
                    else
                    {
                        var kvp = new KeyValuePair<ControllerParameter, string>(result.Parameter, result.Validation);
                        ((ICollection<KeyValuePair<ControllerParameter, string>>)View.Model.ValidationMessages).Add(kvp);
                    }
                }
            }
            else
            {
                if (View.Model.ValidationMessages.ContainsKey(e.Parameter))
                {
                    View.Model.ValidationMessages.Remove(e.Parameter);
                }
            }

            View.ShowValidationResults(e.Parameter);
        }

        /// <summary>
        /// Groups routed parameters by the address the resolver returns, keeping input order inside
        /// each group. The optional list is cleared first and then receives every parameter that
        /// could not be resolved; with no list, such parameters are silently dropped. Example: A
        /// and B resolve to 3 and C fails, which gives {3: [A, B]} and unresolved [C].
        /// </summary>
        private Dictionary<byte, List<ControllerParameter>> ResolveConnectionsForParameters(List<ControllerParameter> routedParameters, List<ControllerParameter> unresolvedParameters = null)
        {
            var parametersByConnection = new Dictionary<byte, List<ControllerParameter>>();
            if (unresolvedParameters != null)
            {
                unresolvedParameters.Clear();
            }
            foreach (var parameter in routedParameters)
            {
                byte address; 
                if (deviceResolutionService.Resolve(parameter.Descriptor.TargetDevice, out address))
                {
                    if (!parametersByConnection.ContainsKey(address))
                    {
                        parametersByConnection[address] = new List<ControllerParameter>();
                    }
                    parametersByConnection[address].Add(parameter);
                }
                else
                {
                    if (unresolvedParameters != null)
                    {
                        unresolvedParameters.Add(parameter);
                    }
                }
            }
            return parametersByConnection;
        }

        private List<ControllerParameter> GetRoutedParameters()
        {
            return _parameterStoreService.GetAll().Where(p => p.Descriptor.IsRoutedParameter).ToList();
        }

        private List<ControllerParameter> GetUnroutedParameters()
        {
            return _parameterStoreService.GetAll().Where(p => !p.Descriptor.IsRoutedParameter).ToList();
        }

        /// <summary>
        /// Selected means Include is true; each call queries the store again, so it sees flags
        /// changed since the last call.
        /// </summary>
        private List<ControllerParameter> GetSelectedRoutedParameters()
        {
            return _parameterStoreService.GetAll().Where(p => p.Descriptor.IsRoutedParameter && p.Include).ToList();
        }

        private List<ControllerParameter> GetSelectedUnroutedParameters()
        {
            return _parameterStoreService.GetAll().Where(p => !p.Descriptor.IsRoutedParameter && p.Include).ToList();
        }

        /// <summary>
        /// Estimates the reply size for reading one parameter, in the same units as the 1700 limit
        /// in View_RetrieveClicked: a per-type amount plus 5. Types not listed count as 5 only.
        /// Example: UInt32 gives 1 + 5 = 6, and Bytes gives 255 + 5 = 260.
        /// </summary>
        private uint GetParamReadResultSize(ControllerParameter param)
        {
            ParameterType parameterType = param.Descriptor.ParameterType;
            uint paramReadResultSize = 0;
            switch (parameterType)
            {
                case ParameterType.ArrayOfUInt32:
                    paramReadResultSize = 8;
                    break;
                case ParameterType.Bytes:
                    paramReadResultSize = 255;
                    break;
                case ParameterType.UInt16:
                    paramReadResultSize = 1;
                    break;
                case ParameterType.UInt32:
                    paramReadResultSize = 1;
                    break;
                case ParameterType.UInt8:
                    paramReadResultSize = 255;
                    break;
            }
            paramReadResultSize += 5;
            return paramReadResultSize;
        }

        private void View_RetrieveClicked(object sender, EventArgs e)
        {
            View.DisableControls();
            IDeviceConnection connection = null;
            // The gateway connection comes from application state; without it nothing is read and
            // the controls are re-enabled at once.
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                connection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }

            if (connection == null)
            {
                View.EnableControls();
                return;
            }

            List<ControllerParameter> unroutedParameters = GetSelectedUnroutedParameters();
            List<ControllerParameter> routedParameters = GetSelectedRoutedParameters();
            Log.Debug($"Getting {routedParameters.Count} routedParameters");
            Log.Debug($"Getting {unroutedParameters.Count} unroutedParameters");
            // The estimate sums every included parameter, routed or not, resolvable or not.
            // Example: six Bytes parameters give 6 × 260 = 1560 and pass, while seven give 1820
            // and are refused before any device is contacted.
            var estimatedResultSize = 0u;

            foreach (var param in routedParameters)
            {
                estimatedResultSize += GetParamReadResultSize(param);
            }

            foreach (var param in unroutedParameters)
            {
                estimatedResultSize += GetParamReadResultSize(param);
            }

            uint k_max_Message_Size = 1700;

            // If the size is too big just dispay a nice error
            if (estimatedResultSize >= k_max_Message_Size)
            {
                View.ShowTooManyParametersError();
                View.EnableControls();
                return;
            }

            // Process connection routing by grouping parameters by address
            List<ControllerParameter> unresolvedParameters = new List<ControllerParameter>();

            // Unresolved parameters are marked ValueError and reported below, but reading goes on
            // for all the others.
            var parametersByConnection = ResolveConnectionsForParameters(routedParameters, unresolvedParameters);

            // Retrieve unrouted parameters that don't need resolving from the gateway connection
            if (!parametersByConnection.ContainsKey(connection.Address))
            {
                parametersByConnection[connection.Address] = new List<ControllerParameter>();
            }
            Log.Info("Unrouted parameters going to: " + connection.Address);
            parametersByConnection[connection.Address].AddRange(unroutedParameters);
            if (unresolvedParameters.Count > 0)
            {
                foreach (var parameter in unresolvedParameters)
                {
                    parameter.ValueError = true;
                    View.ShowRoutingFailure(parameter);
                } 
            }

            // Each address group is read on its own; a failed read or a missing connection only
            // shows a message, and later groups are still read.
            foreach (var kvp in parametersByConnection)
            {
                Log.Info($"Retrieving {kvp.Value.Count} parameters on connection {kvp.Key}");
                if (kvp.Value.Count > 0)
                {
                    // The connection is taken from the repository by address, even for the active
                    // connection's own address.
                    var targetConnection = deviceRepository.GetByAddress(kvp.Key);
                    if (targetConnection != null)
                    {
                        var parametersReadService = new ParametersService (targetConnection);
                        var readParameters = kvp.Value;
                        var parameterResult = parametersReadService.ReadParameters(readParameters);
                        switch (parameterResult.Result)
                        {
                            case ParameterReadOperationResults.ResultCode.Success:

                                foreach (ParameterReadResultFragment result in parameterResult.Parameters)
                                {
                                    // Each returned fragment is matched by descriptor Id within
                                    // this address group only.
                                    ControllerParameter param = readParameters.First(p => p.Descriptor.Id == result.ParameterId);

                                    if (param != null)
                                    {
                                        // A missing result code counts as an error, like a
                                        // non-zero one; only code 0 clears ValueError and stores
                                        // the value.
                                        if (result.ResultCode == null || result.ResultCode != 0)
                                        {
                                            Log.Warn($"Parameter result {result.ParameterId.Value} = {result.ResultCode}");
                                            param.ValueError = true;
                                        }
                                        else
                                        {
                                            Log.Info($"Parameter result {result.ParameterId.Value} = {result.ResultCode}");
                                            param.ValueError = false;
                                            param.Update(result.Value);
                                        }
                                    }
                                }

                                break;

                            case ParameterReadOperationResults.ResultCode.SendFailed:
                                View.ShowReadSendFailed();
                                break;

                            case ParameterReadOperationResults.ResultCode.Timeout:
                                View.ShowReadTimeout();
                                break;

                            case ParameterReadOperationResults.ResultCode.ParsingFailed:
                                View.ShowReadParsingFailed();
                                break;
                        }
                    }
                    else
                    {
                        View.ShowNoConnectionAvailable();
                    }
                }
            }

            // Redrawn once, after every group, so values and error flags from all devices show
            // together.
            View.ShowActiveParameters();
            View.EnableControls();
        }

        private void View_SelectAllClicked(object sender, EventArgs e)
        {
            var paramsToInclude = _parameterStoreService.GetAll();
            foreach (var param in paramsToInclude)
            {
                // Acts on every stored parameter, not only the ones the view is showing.
                param.Include = true;
            }
            View.ShowActiveParameters();
        }

        private void View_ImportClicked(object sender, EventArgs e)
        {
            var reader = new ParametersFileReader();
            var view = new ImportParametersView();
            View.ShowDialog(view);
            View.ShowActiveParameters();
        }

        private void View_ExportClicked(object sender, EventArgs eventArgs)
        {
            // Exports the included instances from the view's model map, or every instance when
            // none is included.
            var exportParameters = View.Model.ParameterInstances.Values.Where(p => p.Include).ToList();
            if (exportParameters.Count == 0)
            {
                exportParameters = View.Model.ParameterInstances.Values.ToList();
            }
            // The list reaches the export dialog through application state under
            // "ExportParameters"; since ShowDialog blocks, the item can be removed as soon as the
            // dialog closes.
            PresenterBinder.ApplicationState.AddItem("ExportParameters", exportParameters); 
            var view = new ExportParametersView();
            DialogResult result = View.ShowDialog(view);
            PresenterBinder.ApplicationState.RemoveItem<IList<ControllerParameter>>("ExportParameters");
        }

        private void View_ClearAllClicked(object sender, EventArgs e)
        {
            var paramsToWithold = _parameterStoreService.GetAll();
            foreach (var param in paramsToWithold)
            {
                param.Include = false;
            }
            View.ShowActiveParameters();
        }

        private void View_ParameterIncludeChanged(object sender, ParameterIncludeChangedEventArgs parameterIncludeChangedEventArgs)
        {
            // Expects the store to hold a parameter for the id the view reports.
            var param = _parameterStoreService.Get(parameterIncludeChangedEventArgs.ParameterId);
            param.Include = parameterIncludeChangedEventArgs.Include;
        }


        private void View_ParameterChanging(object sender, ParameterChangingEventArgs e)
        {
        }

        /// <summary>
        /// Walks a category depth first, its own parameters before its subcategories, storing each
        /// descriptor's instance from the store. The indexer overwrites, so a descriptor listed in
        /// several categories ends up with one entry.
        /// </summary>
        private void CompileInstanceCollection(IDictionary<ControllerParameterDescriptor, ControllerParameter> instances, ParameterCategory category)
        {
            foreach (var param in category.Parameters)
            {
                instances[param] = _parameterStoreService.Get(param);
            }
            foreach (var subCategory in category.Categories)
            {
                CompileInstanceCollection(instances, subCategory);
            }
        }
        
        private void View_Load(object sender, EventArgs e)
        {
            // The model is rebuilt on each load from the configured top-level categories, and
            // Parameters keeps the same tree for the view.
            var categories = configService.GetConfiguration().Parameters;
            var instances = new Dictionary<ControllerParameterDescriptor, ControllerParameter>();
            foreach (var category in categories)
            {
                CompileInstanceCollection(instances, category);
            }

            View.Model = new EditParametersModel 
            {
                Parameters = configService.GetConfiguration().Parameters, 
                ParameterInstances = instances
            };
            // Status messages raised by the model are passed on to the main view's status bar.
            View.Model.StatusMessageChanged += Model_StatusMessageChanged;
        }

        void Model_StatusMessageChanged(object sender, StatusMessageChangedEventArgs e)
        {
            // Sent through the message bus under UpdateStatusBar, with this presenter as the
            // source.
            PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, e.Message, e.Color), MessageTokens.UpdateStatusBar);
        }

        private void View_ParameterSelected(object sender, ParameterChangedEventArgs e)
        {
            // Replaced rather than merged, so the active list always matches the view's latest
            // selection.
            View.Model.ActiveParameters.Clear();
            View.Model.ActiveParameters.AddRange(e.SelectedParameters);
            View.ShowActiveParameters();
        }

        /// <summary>
        /// Every exit from View_SetClicked after SetOperation has succeeded goes through here, so
        /// SettingParameters is made dormant again and the controls come back.
        /// </summary>
        private void EndParameterSet()
        {
            CurrentOperation.SetDormant(ToolsOperations.SettingParameters);
            View.EnableControls();
        }

        private void View_SetClicked(object sender, EventArgs e)
        {
            View.DisableControls();
            // Continues only when CurrentOperation accepts SettingParameters; later exits all end
            // in EndParameterSet.
            if (!CurrentOperation.SetOperation(ToolsOperations.SettingParameters))
            {
                return;
            }
            
            // Every included parameter, routed or not, is used for the empty check and for
            // validation.
            List<ControllerParameter> selectedParameters = _parameterStoreService.GetAll().Where(p => p.Include).ToList();
            if (selectedParameters.Count == 0)
            {
                View.ShowNoParametersSelected();
                EndParameterSet();
                return;
            }

            List<ControllerParameter> routedParameters = _parameterStoreService.GetAll().Where(p => p.Descriptor.IsRoutedParameter && p.Include).ToList();
            List<ControllerParameter> unroutedParameters = _parameterStoreService.GetAll().Where(p => !p.Descriptor.IsRoutedParameter && p.Include).ToList();

            List<ControllerParameter> unresolvedParameters = new List<ControllerParameter>();

            // Unresolved routed parameters are flagged and reported below, but they do not clear
            // success, and the rest are still written.
            var parametersByConnection = ResolveConnectionsForParameters (routedParameters, unresolvedParameters);

            // Show any routing issues
            if (unresolvedParameters.Count > 0)
            {
                foreach (var parameter in unresolvedParameters)
                {
                    parameter.ValueError = true;
                    View.ShowRoutingFailure(parameter);
                }   
            }
            
            // Always validate all the parameters, because they might override relations from routed/non-routed parameters
            var validationProblems = ValidateParameters(selectedParameters);
            if (validationProblems.Count > 0)
            {
                ApplyValidationProblems(validationProblems);
                View.ShowValidationFailed();
                EndParameterSet();
                return;     // Validation failed, abort operation
            }

            var activeConnection = PresenterBinder.ApplicationState.HasItem("ActiveConnection") ?
                PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection") : null;

            bool success = true;
            // With no active connection, unrouted parameters are not written, and the set is
            // reported as failed.
            if (activeConnection != null)
            {
                // Unrouted parameters are added to the active connection's group, merging with any
                // routed ones that resolved to the same address.
                if (!parametersByConnection.ContainsKey(activeConnection.Address))
                {
                    parametersByConnection[activeConnection.Address] = new List<ControllerParameter>();      
                }
                parametersByConnection[activeConnection.Address].AddRange(unroutedParameters);
            }
            else if (unroutedParameters.Count > 0)
            {
                View.ShowNoConnectionAvailable();
                success = false;
            }

            // Check which parameters are being sent to which address
            foreach (KeyValuePair<byte, List<ControllerParameter>> pair in parametersByConnection)
            {
                byte address = pair.Key;
                List<ControllerParameter> parametersToSet = pair.Value;
                if (parametersToSet.Count == 0)
                {
                    // Skip empty parameter sets
                    continue;
                }

                var targetConnection = deviceRepository.GetByAddress(address);
                if (targetConnection != null && parametersToSet.Count > 0)
                {
                    var parmsService = new ParametersService (targetConnection);
                    // Send parameter sets separately so we can target many devices with many parameters each
                    var result = parmsService.SetParameters(parametersToSet);
                    // A failed transfer reports its code and marks the set as failed, so no success
                    // message appears afterwards.
                    if (result.Result != ParameterSetOperationResults.ResultCode.Success)
                    {
                        View.ShowSetFailed(result.Result);
                        success = false;
                    }
                    else
                    {
                        // Here a parameter with no result code counts as written; only a present
                        // non-zero code is shown as an error, unlike reading, where a missing code
                        // is an error.
                        var errorResults = result.Parameters.Where(pr => pr.ResultCode.HasValue && pr.ResultCode.Value != 0).ToList();
                        if (errorResults.Count > 0)
                        {
                            foreach (var valueResult in errorResults)
                            {
                                View.ShowParameterResult(valueResult);    
                            }
                            success = false;
                        }
                    }
                }
                else
                {
                    View.ShowNoConnectionAvailable();
                    success = false;
                    break;
                }
            }
            
            if (success)
            {
                // Shown only when no group failed, no group lacked a connection and unrouted
                // parameters had somewhere to go.
                View.ShowSetSuccess();
            }

            EndParameterSet();
        }

        /// <summary>
        /// Pairs a parameter with the non-null text its descriptor's Validate returned.
        /// </summary>
        private class ValidationResult
        {
            public ControllerParameter Parameter { get; set; }
            public string Validation { get; set; }
        }

        
        private void ApplyValidationProblems(List<ValidationResult> validationProblems)
        {
            foreach (var problem in validationProblems)
            {
                // Example: a problem for Id 12 named Speed with text "too high" is stored as
                // "Validation failed parameter 12 (Speed): too high", replacing any earlier
                // message for that parameter.
                string message = string.Format("Validation failed parameter {0} ({1}): {2}", problem.Parameter.Descriptor.Id, problem.Parameter.Descriptor.Name, problem.Validation);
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
        /// Runs each parameter's descriptor Validate in list order; a null return means valid, and
        /// any other string is collected as a problem.
        /// </summary>
        private List<ValidationResult> ValidateParameters(List<ControllerParameter> selectedParameters)
        {
            List<ValidationResult> results = new List<ValidationResult>();
            foreach (var parameter in selectedParameters)
            {
                Log.Info(string.Format("Validating parameter {0}", parameter.Descriptor.Id));
                string validation = parameter.Descriptor.Validate(parameter);
                if (validation != null)
                {
                    results.Add(new ValidationResult { Parameter = parameter, Validation = validation});
                }
            }
            return results;
        }
        /// <summary>
        /// One shared logger for all instances, used for debug, info and warn lines during retrieve
        /// and validation.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("EditParametersPresenter");
    }
}
