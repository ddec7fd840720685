/*
 * Drives the main window: it subscribes to the view's selection, load and open-configuration
 * events, fills the window model from the configuration service when the view loads, and registers
 * message bus handlers for status text, page switching, polling control, connection manager starts
 * and active connection changes. Enumerators arrive through ConnectionManagerStarted messages and
 * are kept in a list. After each enumeration round the presenter checks the "ActiveConnection"
 * item in ApplicationState against the device repository, registers named devices with the
 * resolution service and may broadcast ActiveConnectionChanged. That message comes back to this
 * presenter, which updates the connection label and rebinds every collected enumerator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Communication;
using static PrivaZo.ControllerTools.Communication.ReprogrammingService;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Services;
using PrivaZo.ControllerTools.Views;
using Unity;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;
using static WinFormsMvp.Binder.PresenterBinder;

namespace PrivaZo.ControllerTools.Presenters
{
    /// <summary>
    /// Presenter for IMainView; all of its work happens in view event handlers and message bus
    /// handlers wired up in the constructor.
    /// </summary>
    public class MainViewPresenter : Presenter<IMainView>, IDisposable
    {
        /// <summary>
        /// Logger obtained by a fixed name string, so its log entries carry that name rather than
        /// the full type name.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("MainViewPresenter");

        /// <summary>
        /// Supplies the window title, the feature switches, the logo and the taskbar icon that
        /// View_Load copies into the view model.
        /// </summary>
        private readonly IApplicationConfigurationService configurationService;

        /// <summary>
        /// Holds the currently known connections; the active connection is looked up in it by
        /// reference equality to decide whether it is still present.
        /// </summary>
        private readonly IDeviceRepository _deviceRepository;
        /// <summary>
        /// Set by Dispose(true); nothing in this class reads it apart from Dispose(bool) itself.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Receives every repository connection after each enumeration round in which the
        /// repository is not empty.
        /// </summary>
        private IEventLogService _eventLogService;

        /// <summary>
        /// Collects device names seen during enumeration together with their addresses.
        /// </summary>
        private readonly DeviceResolutionService _deviceResolutionService;
        /// <summary>
        /// Enumerators taken from ConnectionManagerStarted messages; each one is bound to the new
        /// connection whenever the active connection changes.
        /// </summary>
        private List<IDeviceEnumeratorService> _enumerators;

        /// <summary>
        /// The enumerator list is created before RegisterMessages runs, because the
        /// ConnectionManagerStarted handler adds to it.
        /// </summary>
        public MainViewPresenter(IMainView view, IApplicationConfigurationService configurationService,
            IDeviceRepository deviceRepository, DeviceResolutionService deviceResolutionService,
            IEventLogService eventLogService) : base(view)
        {
            this.configurationService = configurationService;
            _enumerators = new List<IDeviceEnumeratorService>();

            _deviceRepository = deviceRepository;
            _deviceResolutionService = deviceResolutionService;
            _eventLogService = eventLogService;


            // Most selection handlers below have empty bodies; only the configuration info and
            // open configuration events lead to any action.
            View.ViewDevicesSelected += View_ViewDevicesSelected;
            View.ViewReprogrammingSelected += View_ViewReprogrammingSelected;
            View.ViewDateTimeSelected += View_ViewDateTimeSelected;
            View.ViewMessagesSelected += View_ViewMessagesSelected;
            View.ViewParametersSelected += View_ViewParametersSelected;
            View.ViewLiveDataSelected += View_ViewLiveDataSelected;
            View.ViewDataLoggingSelected += View_ViewDataLoggingSelected;
            View.ViewConfigurationInfoSelected += View_ViewConfigurationInfoSelected;
            View.OpenConfiguration += ViewOnOpenConfiguration;
            // View_Load builds the view model, so the view has no model from this presenter until
            // it loads.
            View.Load += View_Load;


            RegisterMessages();
        }

        /// <summary>
        /// Shows the configuration dialog modally. Cancel returns at once, OK with the default flag
        /// set stores the selected file, and any other result changes nothing.
        /// </summary>
        private void ViewOnOpenConfiguration(object sender, EventArgs eventArgs)
        {
            var openConfigurationView = new OpenConfigurationView();

            if (openConfigurationView != null)
            {
                var dialogResult = openConfigurationView.ShowDialog();

                if (dialogResult == DialogResult.Cancel)
                {
                    return;
                }

                // As at the start: the chosen file is stored as the default, when asked, and is
                // opened by the next start.
                if (dialogResult == DialogResult.OK && openConfigurationView.Model.UseAsDefaultConfiguration)
                {
                    // ISettingsStorage is resolved from the global container when it is needed
                    // instead of being injected through the constructor.
                    Program.UnityContainer.Resolve<ISettingsStorage>().SetInitialConfigFile(openConfigurationView.SelectedFile);
                }
            }
        }

        /// <summary>
        /// Handlers are keyed by message type plus token: two handlers share
        /// GenericMessage&lt;bool&gt; and are kept apart only by EnableSwitchingPages and
        /// ControlDevicePolling.
        /// </summary>
        private void RegisterMessages()
        {
            MessageBus.Register<GenericMessage<ReprogrammingStatus>>(this, MessageTokens.ReprogrammingStarted,
                ReprogrammingStartedHandler);
            MessageBus.Register<GenericMessage<ReprogrammingStatus>>(this, MessageTokens.ReprogrammingCompleted,
                ReprogrammingCompletedHandler);

            MessageBus.Register<UpdateStatusBarMessage>(this, MessageTokens.UpdateStatusBar,
                UpdateStatusBarHandler);
            MessageBus.Register<GenericMessage<bool>>(this, MessageTokens.EnableSwitchingPages,
                EnableSwitchingPagesHandler);
            MessageBus.Register<GenericMessage<bool>>(this, MessageTokens.ControlDevicePolling,
                ControlDevicePollingHandler);

            MessageBus.Register<GenericMessage<IDeviceConnection>>(this, MessageTokens.ActiveConnectionChanged,
                ActiveConnectionChangedHandler);

            MessageBus.Register<GenericMessage<IDeviceConnectionManager>>(this, MessageTokens.ConnectionManagerStarted,
                ConnectionManagerStarted);
        }


        /// <summary>
        /// The boolean in the message is passed to the view unchanged.
        /// </summary>
        private void EnableSwitchingPagesHandler(GenericMessage<bool> message)
        {
            View.EnableSwitching(message.Content);
        }


        /// <summary>
        /// Starts the pollers when the message holds true and stops them when it holds false.
        /// "ConnectionManagerPoller" is resolved without a registration check, while the J1939 and
        /// TCP pollers are handled only if registered. Example: false with only the base and TCP
        /// pollers registered stops the base poller, skips J1939 and stops TCP.
        /// </summary>
        private void ControlDevicePollingHandler(GenericMessage<bool> message)
        {
            var connManagerPoller = Program.UnityContainer.Resolve(typeof(BackgroundDeviceEnumeratorWorker),
                "ConnectionManagerPoller") as BackgroundDeviceEnumeratorWorker;

            Log.Warn("Received polling control");

            // The `as` cast yields null when the resolved object is not a
            // BackgroundDeviceEnumeratorWorker, and in that case the base poller is skipped.
            if (connManagerPoller != null)
            {
                if (message.Content)
                {
                    Log.Warn("Polling control - start polling");
                    connManagerPoller.Start();
                }
                else
                {
                    Log.Warn("Polling control - stop polling");
                    connManagerPoller.Stop();
                }
            }

            // Optional poller: the variable is reused, so the base poller is no longer referenced
            // here.
            if (Program.UnityContainer.IsRegistered<BackgroundDeviceEnumeratorWorker>("J1939ConnectionManagerPoller"))
            {

                connManagerPoller = Program.UnityContainer.Resolve(typeof(BackgroundDeviceEnumeratorWorker),
                    "J1939ConnectionManagerPoller") as BackgroundDeviceEnumeratorWorker;
                if (connManagerPoller != null)
                {
                    if (message.Content)
                    {
                        if (Log.IsInfoEnabled) Log.Info("Polling control - start polling [J1939]");
                        connManagerPoller.Start();
                    }
                    else
                    {
                        if (Log.IsInfoEnabled) Log.Info("Polling control - stop polling [J1939]");
                        connManagerPoller.Stop();
                    }
                }
            }

            if (Program.UnityContainer.IsRegistered<BackgroundDeviceEnumeratorWorker>("TCPConnectionManagerPoller"))
            {

                connManagerPoller = Program.UnityContainer.Resolve(typeof(BackgroundDeviceEnumeratorWorker),
                    "TCPConnectionManagerPoller") as BackgroundDeviceEnumeratorWorker;
                if (connManagerPoller != null)
                {
                    if (message.Content)
                    {
                        if (Log.IsInfoEnabled) Log.Info("Polling control - start polling [TCP]");
                        connManagerPoller.Start();
                    }
                    else
                    {
                        if (Log.IsInfoEnabled) Log.Info("Polling control - stop polling [TCP]");
                        connManagerPoller.Stop();
                    }
                }
            }

        }

        /// <summary>
        /// The label is updated before the enumerators are rebound. A null connection shows
        /// "Unconnected" and binds every enumerator to null.
        /// </summary>
        private void ActiveConnectionChangedHandler(GenericMessage<IDeviceConnection> message)
        {
            UpdateConnectionInformation(message.Content);
            DropInactiveConnections(message.Content);
        }

        /// <summary>
        /// Passes the same connection, which may be null, to each enumerator in the order they were
        /// collected.
        /// </summary>
        private void DropInactiveConnections(IDeviceConnection connection)
        {
            foreach (var enumerator in _enumerators)
            {
                enumerator.BindToConnection(connection);
            }
        }


        /// <summary>
        /// Messages whose Enumerator is null are ignored. Removing the handler before adding it
        /// keeps at most one subscription per enumerator, but the list is not checked, so an
        /// enumerator announced twice is stored and rebound twice.
        /// </summary>
        private void ConnectionManagerStarted(GenericMessage<IDeviceConnectionManager> message)
        {
            if (message.Content.Enumerator != null)
            {
                _enumerators.Add(message.Content.Enumerator);
                message.Content.Enumerator.EnumerationCompleted -= DeviceEnumeratorOnEnumerationCompleted;
                message.Content.Enumerator.EnumerationCompleted += DeviceEnumeratorOnEnumerationCompleted;
            }
        }

        /// <summary>
        /// Builds the label text. Example: name available and set to "Pump" with SlaveAddress 12
        /// gives "Connected to Pump (12)". A name that is available but not set gives "Connected to
        /// Unknown (12)". If no name is available, nothing is placed between "to" and the address.
        /// </summary>
        private void UpdateConnectionInformation(IDeviceConnection connection)
        {
            if (connection == null)
            {
                View.UpdateCurrentConnection(@"Unconnected");
                return;
            }

            var sb = new System.Text.StringBuilder();

            sb.Append(@"Connected to ");
            if (connection.ControllerInformation.IsDeviceNameAvailable())
            {
                var info = connection.ControllerInformation;
                sb.Append(info.IsDeviceNameSet() ? info.ExtractDeviceName() : @"Unknown");
            }
            sb.AppendFormat(@" ({0})", connection.ControllerInformation.SlaveAddress);

            View.UpdateCurrentConnection(sb.ToString());
        }


        /// <summary>
        /// Logs only the method name at Debug level; the status in the message is not used.
        /// </summary>
        private void ReprogrammingStartedHandler(GenericMessage<ReprogrammingStatus> message)
        {
            Log.Debug(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ReprogrammingCompletedHandler(GenericMessage<ReprogrammingStatus> message)
        {
            Log.Debug(System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The colour comes from the message; constructors without a colour argument set it to
        /// Black.
        /// </summary>
        private void UpdateStatusBarHandler(UpdateStatusBarMessage message)
        {
            View.UpdateStatusMessage(message.Content, message.TextColor);
        }

        /// <summary>
        /// Status bar message with a text colour. Its six constructors mirror the sender and target
        /// overloads of GenericMessage&lt;string&gt;, and every constructor without a colour
        /// argument sets Black.
        /// </summary>
        public class UpdateStatusBarMessage : GenericMessage<string>
        {
            /// <summary>
            /// Read-only; it is set only by the constructors.
            /// </summary>
            public KnownColor TextColor { get; }

            public UpdateStatusBarMessage(string content) : base(content)
            {
                TextColor = KnownColor.Black;
            }

            public UpdateStatusBarMessage(string content, KnownColor color) : base(content)
            {
                TextColor = color;
            }

            public UpdateStatusBarMessage(object sender, string content) : base(sender, content)
            {
                TextColor = KnownColor.Black;
            }

            public UpdateStatusBarMessage(object sender, string content, KnownColor color) : base(sender, content)
            {
                TextColor = color;
            }

            public UpdateStatusBarMessage(object sender, object target, string content) : base(sender, target, content)
            {
                TextColor = KnownColor.Black;
            }

            public UpdateStatusBarMessage(object sender, object target, string content, KnownColor color) : base(sender, target, content)
            {
                TextColor = color;
            }
        }


        private void View_ViewDevicesSelected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the end of an enumeration round in four steps: drop a stale active connection,
        /// record named devices, choose or confirm the active connection from the whole repository,
        /// then send DevicePollingCompleted. When the repository is not empty but nothing is
        /// selected, no ActiveConnectionChanged is sent and the label keeps its previous text.
        /// </summary>
        private void DeviceEnumeratorOnEnumerationCompleted(IDeviceEnumeratorService enumerator,
            IList<IDeviceConnection> devices)
        {
            Log.Debug(System.Reflection.MethodBase.GetCurrentMethod().Name);

            IDeviceConnection activeConnection = null;

            if (ApplicationState.HasItem("ActiveConnection"))
            {
                activeConnection = ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");

                // A stored connection that the repository no longer contains is removed from
                // ApplicationState and treated as absent for the rest of this round.
                if (activeConnection != null && !_deviceRepository.Get(d => d == activeConnection).Any())
                {
                    Log.Info("MainViewPresenter - removing stale connection");
                    ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
                    activeConnection = null; // invalidate the active connection
                }
            }

            //
            // update list of devices discovered
            //
            foreach (var identifiedDevice in devices)
            {
                // Only devices from this round whose name is available, set and not empty are
                // recorded. Unknown names are added first, so Update is then called for every such
                // name, whether new or already known.
                if (identifiedDevice.ControllerInformation.IsDeviceNameAvailable() &&
                    identifiedDevice.ControllerInformation.IsDeviceNameSet())
                {
                    var deviceName = identifiedDevice.ControllerInformation.ExtractDeviceName();
                    if (!string.IsNullOrEmpty(deviceName))
                    {
                        if (!_deviceResolutionService.IsRegisteredDevice(deviceName))
                        {
                            _deviceResolutionService.Add(deviceName);
                        }

                        _deviceResolutionService.Update(deviceName, identifiedDevice.Address);
                    }
                }
            }

            // Counts the whole repository, not only the devices reported in this round.
            var numActiveConnections = _deviceRepository.Count();
            if (numActiveConnections > 0)
            {
                // update the event log with all connection information
                foreach (var connection in _deviceRepository.Connections)
                {
                    _eventLogService.AddConnection(connection);
                }

                // With no active connection, one is chosen only when exactly one USB, J1939 or TCP
                // connection exists. GetType is compared exactly, so subclasses of these types do
                // not count. Example: one USB and one TCP connection give a count of 2, so nothing
                // is chosen and any stored item is removed.
                if (activeConnection == null)
                {
                    var availableUsbKeys = _deviceRepository.Get(d =>
                    {
                        var type = d.GetType();
                        return (type == typeof(UsbDeviceConnection) ||
                                type == typeof(J1939Connection) ||
                                type == typeof(TcpDeviceConnection));
                    }).ToList();

                    if (availableUsbKeys.Count() == 1)
                    {
                        var key = availableUsbKeys.First();

                        // The connection is stored only if the key is absent; the message is sent
                        // in either case.
                        if (!ApplicationState.HasItem("ActiveConnection"))
                        {
                            ApplicationState.AddItem("ActiveConnection", key);
                        }

                        MessageBus.Send(new GenericMessage<IDeviceConnection>(key),
                            MessageTokens.ActiveConnectionChanged);
                    }
                    else
                    {
                        if (ApplicationState.HasItem("ActiveConnection"))
                        {
                            ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
                        }
                    }
                }
                else
                {
                    // The active connection is still present, so it is broadcast again. This means
                    // ActiveConnectionChanged follows every round that finds connections while one
                    // is active, which refreshes the label and rebinds the enumerators each time.
                    IEnumerable<IDeviceConnection> deviceConnections = _deviceRepository.Get(c => c == activeConnection).ToList();
                    if (deviceConnections.Any())
                    {
                        var connection = deviceConnections.First();

                        if (!ApplicationState.HasItem("ActiveConnection"))
                        {
                            ApplicationState.AddItem("ActiveConnection", connection);
                        }

                        MessageBus.Send(new GenericMessage<IDeviceConnection>(connection),
                            MessageTokens.ActiveConnectionChanged);
                    }
                    else
                    {
                        if (ApplicationState.HasItem("ActiveConnection"))
                        {
                            ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
                        }
                    }
                }
            }
            else if (numActiveConnections == 0)
            {
                // With an empty repository, the item is cleared and a null connection is
                // broadcast, so the label shows "Unconnected".
                if (ApplicationState.HasItem("ActiveConnection"))
                {
                    ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
                }

                MessageBus.Send(new GenericMessage<IDeviceConnection>(null),
                    MessageTokens.ActiveConnectionChanged);
            }




            //
            // terminate polling
            //
            MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.DevicePollingCompleted);
        }

        /// <summary>
        /// Copies every setting from the configuration service into a new model in one step;
        /// GetConfiguration is called once for each of the three fields that come from it.
        /// </summary>
        private void View_Load(object sender, EventArgs e)
        {
            //
            // configure the main view from the configuration
            //
            View.Model = new MainWindowConfigurationModel
            {
                Title = configurationService.GetWindowTitle(),
                EnableParameters = configurationService.GetEnableParameters(),
                EnableMessages = configurationService.GetEnableMessages(),
                EnableDateTime = configurationService.GetEnableDateTime(),
                EnableLiveData = configurationService.GetEnableLiveData(),
                EnableFiles = configurationService.GetEnableFiles(),
                EnableDataLogging = configurationService.GetEnableDataLogging(),
                EnableChangeConfiguration = configurationService.GetEnableChangeConfiguration(),
                ConfigurationDescription = configurationService.GetConfigurationDescription(),
                LogoImage = configurationService.GetLogo(),
                LogoBackground = configurationService.GetConfiguration().LogoBackColor,
                TaskbarIcon = configurationService.GetConfiguration().TaskbarIcon,
                TaskbarIconName = configurationService.GetConfiguration().TaskbarIconName,
            };

            // Called after Model is assigned so that the view draws the new settings.
            View.UpdateView();
        }




        private void View_ViewParametersSelected(object sender, EventArgs e)
        {
        }

        private void View_ViewMessagesSelected(object sender, EventArgs e)
        {
        }

        private void View_ViewDateTimeSelected(object sender, EventArgs e)
        {
        }

        private void View_ViewReprogrammingSelected(object sender, EventArgs e)
        {
        }

        private void View_ViewLiveDataSelected(object sender, EventArgs e)
        {
        }

        private void View_ViewDataLoggingSelected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the configuration info view; the presenter adds no logic of its own.
        /// </summary>
        private void View_ViewConfigurationInfoSelected(object sender, EventArgs e)
        {
            View.ShowConfigurationInfoView();
        }

        /// <summary>
        /// Calls Dispose(true) and then suppresses finalization; derived classes extend disposal by
        /// overriding Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag. Repeated calls, and calls with false, do nothing further.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
            }
        }
    }
}
