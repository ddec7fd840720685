/*
 * Presenter for the main window. On load it fills the view's model from the application
 * configuration service, and it listens on the shared message bus for status bar, navigation,
 * polling and connection messages. Connection managers announce their device enumerators by
 * message; the presenter keeps each one and handles its enumeration-completed event. Each
 * completed pass merges the found connections into the device repository, registers named devices
 * with the resolution service, and decides which connection is active under the "ActiveConnection"
 * key in shared application state. Changes are broadcast as ActiveConnectionChanged, which this
 * presenter also handles itself to refresh the connection text and rebind the enumerators.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using ControllerTools.Common.Configuration;
using ControllerTools.Common.Device;
using ControllerTools.Communication;
using ControllerTools.Models;
using ControllerTools.Services;
using ControllerTools.Views;

using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;

using NLog;

using Microsoft.Practices.Unity;

namespace ControllerTools.Presenters
{
    public class MainViewPresenter : Presenter<IMainView>, IDisposable
    {
        #region Private Static Variables

        private static readonly Logger Log = LogManager.GetLogger("MainViewPresenter");

        #endregion

        #region Private Variables

        private readonly IApplicationConfigurationService configurationService;
        /// <summary>
        /// Shared connection store. Enumeration results are merged into it, and it decides whether
        /// the stored active connection still exists. When a single connection is auto-selected, it
        /// is also published in application state under "ActiveConnectionRepository".
        /// </summary>
        private readonly IDeviceRepository _deviceRepository;
        /// <summary>
        /// Receives each named device found during enumeration, together with its current address,
        /// so devices can later be looked up by name.
        /// </summary>
        private readonly DeviceResolutionService _deviceResolutionService;
        /// <summary>
        /// Set by the first Dispose(true); it only stops a repeated disposal from running again.
        /// </summary>
        private bool disposed;
        private IEventLogService _eventLogService;
        /// <summary>
        /// Filled by ConnectionManagerStarted and rebound as a whole whenever the active connection
        /// changes. It starts empty, so a connection change before any manager has started rebinds
        /// nothing.
        /// </summary>
        private List<IDeviceEnumeratorService> _enumerators;

        #endregion

        #region Public Constructor(s)

        public MainViewPresenter(IMainView view, IApplicationConfigurationService configurationService, IDeviceRepository deviceRepository,
            DeviceResolutionService deviceResolutionService, IEventLogService eventLogService)
            : base(view)
        {
            this.configurationService = configurationService;
            _enumerators = new List<IDeviceEnumeratorService>();
            _deviceRepository = deviceRepository;
            _deviceResolutionService = deviceResolutionService;
            _eventLogService = eventLogService;

            // Navigation events from the view menu; each is mapped to a handler in the View
            // Handlers region below.
            View.ViewDevicesSelected += View_ViewDevicesSelected;
            View.ViewReprogrammingSelected += View_ViewReprogrammingSelected;
            View.ViewDateTimeSelected += View_ViewDateTimeSelected;
            View.ViewMessagesSelected += View_ViewMessagesSelected;
            View.ViewParametersSelected += View_ViewParametersSelected;
            View.ViewLiveDataSelected += View_ViewLiveDataSelected;
            View.ViewDataLoggingSelected += View_ViewDataLoggingSelected;
            View.ViewConfigurationInfoSelected += View_ViewConfigurationInfoSelected;
            View.OpenConfiguration += ViewOnOpenConfiguration;
            View.Load += View_Load;

            // Registering in the constructor means bus messages reach the presenter as soon as it
            // exists, even before the view's Load event has built the window model.
            RegisterMessages();
        }

        #endregion

        #region IDisposable Interface

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A call with disposing false, or any call after the first, returns without changing
            // anything.
            if (!disposing || disposed)
                return;

            disposed = true;
        }

        #endregion

        private void ViewOnOpenConfiguration(object sender, EventArgs eventArgs)
        {
            // Shows the configuration dialog modally, blocking until the user closes it.
            var childView = new OpenConfigurationView();
            var dialogResult = childView?.ShowDialog();
            if (dialogResult == DialogResult.Cancel)
            {
                return;
            }
        }

        #region Register Messages

        /// <summary>
        /// Register for all messages sent to <see cref="MainViewPresenter"/> 
        /// </summary>
        private void RegisterMessages()
        {
            // Both reprogramming messages share one payload type and are told apart only by their
            // token. Their handlers just log the method name.
            PresenterBinder.MessageBus.Register<GenericMessage<ReprogrammingService.ReprogrammingStatus>>(
                                                                        this,
                                                                        MessageTokens.ReprogrammingStarted,
                                                                        ReprogrammingStartedHandler
                                                                        );

            PresenterBinder.MessageBus.Register<GenericMessage<ReprogrammingService.ReprogrammingStatus>>(
                                                                        this,
                                                                        MessageTokens.ReprogrammingCompleted,
                                                                        ReprogrammingCompletedHandler
                                                                        );

            // Status text and colour arrive as UpdateStatusBarMessage, which is defined at the end
            // of this class.
            PresenterBinder.MessageBus.Register<UpdateStatusBarMessage>(
                                                                        this,
                                                                        MessageTokens.UpdateStatusBar,
                                                                        UpdateStatusBarHandler
                                                                        );

            // Both bool messages use the same GenericMessage<bool> type. The token alone decides
            // whether the value gates page navigation or device polling.
            PresenterBinder.MessageBus.Register<GenericMessage<bool>>(
                                                                        this,
                                                                        MessageTokens.EnableSwitchingPages,
                                                                        EnableSwitchingPagesHandler
                                                                        );

            PresenterBinder.MessageBus.Register<GenericMessage<bool>>(
                                                                        this,
                                                                        MessageTokens.ControlDevicePolling,
                                                                        ControlDevicePollingHandler
                                                                        );

            // ActiveConnectionChanged is also sent by DeviceEnumeratorOnEnumerationCompleted in
            // this class, so the presenter reacts to its own broadcasts as well as to those from
            // other senders.
            PresenterBinder.MessageBus.Register<GenericMessage<IDeviceConnection>>(
                                                                        this,
                                                                        MessageTokens.ActiveConnectionChanged,
                                                                        ActiveConnectionChangedHandler
                                                                        );

            // Each connection manager announces itself with this message, which hands its
            // enumerator to the presenter.
            PresenterBinder.MessageBus.Register<GenericMessage<IDeviceConnectionManager>>(
                                                                        this,
                                                                        MessageTokens.ConnectionManagerStarted,
                                                                        ConnectionManagerStarted
                                                                        );
        }

        #endregion

        #region Message Handlers

        /// <summary>
        /// Allow or disallow navigation actions in the menu
        /// </summary>
        /// <param name="message"></param>
        private void EnableSwitchingPagesHandler(GenericMessage<bool> message)
        {
            // The bool is passed straight through: true enables menu navigation and false disables
            // it.
            View.EnableSwitching(message.Content);
        }

        /// <summary>
        /// Start or stop device polling based on <paramref name="message"/> content. 
        /// </summary>
        /// <param name="message"></param>
        private void ControlDevicePollingHandler(GenericMessage<bool> message)
        {
            // The base poller is resolved by name directly. The J1939 and TCP pollers below are
            // used only when the container has a registration under their names, so setups without
            // those transports skip them. The as cast leaves poller null if the resolved object
            // has another type, and a null poller is skipped.
            var poller =
                Program.UnityContainer.Resolve(typeof(BackgroundDeviceEnumeratorWorker),
                "ConnectionManagerPoller") as
                    BackgroundDeviceEnumeratorWorker;

            Log.Warn("Received polling control");

            if (poller != null)
            {
                // The same flag drives every poller found: true starts it and false stops it.
                if (message.Content)
                {
                    Log.Warn("Polling control - start polling");
                    poller.Start();
                }
                else
                {
                    Log.Warn("Polling control - stop polling");
                    poller.Stop();
                }
            }

            if (Program.UnityContainer.IsRegistered<BackgroundDeviceEnumeratorWorker>("J1939ConnectionManagerPoller"))
            {
                poller =
                Program.UnityContainer.Resolve(typeof(BackgroundDeviceEnumeratorWorker),
                    "J1939ConnectionManagerPoller") as
                        BackgroundDeviceEnumeratorWorker;

                if (poller != null)
                {
                    if (message.Content)
                    {
                        Log.Info("Polling control - start polling [J1939]");
                        poller.Start();
                    }
                    else
                    {
                        Log.Info("Polling control - stop polling [J1939]");
                        poller.Stop();
                    }
                }
            }

            if (Program.UnityContainer.IsRegistered<BackgroundDeviceEnumeratorWorker>("TCPConnectionManagerPoller"))
            {
                poller =
                Program.UnityContainer.Resolve(typeof(BackgroundDeviceEnumeratorWorker),
                    "TCPConnectionManagerPoller") as
                        BackgroundDeviceEnumeratorWorker;

                if (poller != null)
                {
                    if (message.Content)
                    {
                        Log.Info("Polling control - start polling [TCP]");
                        poller.Start();
                    }
                    else
                    {
                        Log.Info("Polling control - stop polling [TCP]");
                        poller.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Change the active connection.
        /// Bind all device enumerators to the new connection.
        /// </summary>
        /// <param name="message"></param>
        private void ActiveConnectionChangedHandler(GenericMessage<IDeviceConnection> message)
        {
            // The connection text is updated first, and then every stored enumerator is bound to
            // the new connection. A null connection shows "Unconnected" and is still passed on to
            // BindToConnection.
            UpdateConnectionInformation(message.Content);
            DropInactiveConnections(message.Content);
        }

        /// <summary>
        /// Binds every known device enumerator to <paramref name="connection"/>.
        /// </summary>
        /// <param name="connection"></param>
        private void DropInactiveConnections(IDeviceConnection connection)
        {
            // Every enumerator is bound to the same connection, which may be null, whatever
            // transport the enumerator came from.
            foreach (var enumerator in _enumerators)
            {
                enumerator.BindToConnection(connection);
            }
        }

        /// <summary>
        /// Stores a reference to the device enumerator of the connection manager.
        /// </summary>
        /// <param name="message"></param>
        private void ConnectionManagerStarted(GenericMessage<IDeviceConnectionManager> message)
        {
            // A manager without an enumerator is ignored, so it takes no part in rebinding or in
            // completion handling.
            if (message.Content.Enumerator == null)
                return;

            _enumerators.Add(message.Content.Enumerator);
            // Removing the handler before adding it keeps it attached only once, even if the same
            // enumerator is announced more than once.
            message.Content.Enumerator.EnumerationCompleted -= DeviceEnumeratorOnEnumerationCompleted;
            message.Content.Enumerator.EnumerationCompleted += DeviceEnumeratorOnEnumerationCompleted;
        }

        private void UpdateConnectionInformation(IDeviceConnection connection)
        {
            // A null connection means nothing is active, and the view shows "Unconnected".
            if (connection == null)
            {
                View.UpdateCurrentConnection("Unconnected");
                return;
            }

            var builder = new StringBuilder();
            builder.Append("Connected to ");

            // The name segment is added only when the controller reports a name as available. An
            // available but unset name shows as "Unknown".
            if (connection.ControllerInformation.IsDeviceNameAvailable())
            {
                var controller = connection.ControllerInformation;
                builder.Append(controller.IsDeviceNameSet() ? controller.ExtractDeviceName() : "Unknown");
            }

            // For example, a controller named "Pump" at slave address 5 gives "Connected to Pump
            // (5)". An available but unset name gives "Connected to Unknown (5)".
            builder.AppendFormat(" ({0})", connection.ControllerInformation.SlaveAddress);
            View.UpdateCurrentConnection(builder.ToString());
        }

        private void ReprogrammingStartedHandler(GenericMessage<ReprogrammingService.ReprogrammingStatus> message)
        {
            Log.Debug(MethodBase.GetCurrentMethod().Name);
        }

        private void ReprogrammingCompletedHandler(GenericMessage<ReprogrammingService.ReprogrammingStatus> message)
        {
            Log.Debug(MethodBase.GetCurrentMethod().Name);
        }

        private void UpdateStatusBarHandler(UpdateStatusBarMessage message)
        {
            // The colour travels with the text. Message constructors that take no colour default
            // it to black.
            View.UpdateStatusMessage(message.Content, message.TextColor);
        }

        #endregion

        #region View Handlers

        private void View_ViewDevicesSelected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Should be called when the last <see cref="IDeviceEnumeratorService"/> interrogation has completed.
        /// </summary>
        /// <param name="enumerator"></param>
        /// <param name="deviceList"></param>
        private void DeviceEnumeratorOnEnumerationCompleted(IDeviceEnumeratorService enumerator, IList<IDeviceConnection> deviceList)
        {
            Log.Debug(MethodBase.GetCurrentMethod().Name);
            // Reads the current active connection from shared application state. A missing key
            // yields null.
            var activeConnection = PresenterBinder.ApplicationState.HasItem("ActiveConnection")
                ? PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection")
                : null;

            // Check if the active connection is still active (i.e., still exists in the repository)
            var connection = activeConnection;
            // Presence is tested by reference, so the connection counts as present only if the
            // repository still holds that same object, not merely an equal one.
            var activeConnectionRepositoryContains = activeConnection != null &&
                                                     _deviceRepository.Get(
                                                         d => ReferenceEquals(d, connection)).Any();

            // ReSharper disable once InvertIf
            if (activeConnection != null && !activeConnectionRepositoryContains)
            {
                // A stored connection that left the repository is dropped from state and treated
                // as absent, so the auto-selection below may pick a replacement.
                Log.Info("MainViewPresenter - removing stale connection");
                PresenterBinder.ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
                activeConnection = null;
            }

            foreach (var connectionDevice in deviceList)
            {
                // A device is registered for resolution only when its controller name is
                // available, set and non-empty. Its address is updated on every pass, so a device
                // that reappears at another address is still found under its name.
                if (connectionDevice.ControllerInformation.IsDeviceNameAvailable() &&
                    connectionDevice.ControllerInformation.IsDeviceNameSet())
                {
                    var deviceName = connectionDevice.ControllerInformation.ExtractDeviceName();
                    // ReSharper disable once InvertIf
                    if (!string.IsNullOrEmpty(deviceName))
                    {
                        if (!_deviceResolutionService.IsRegisteredDevice(deviceName))
                        {
                            _deviceResolutionService.Add(deviceName);
                        }

                        _deviceResolutionService.Update(deviceName, connectionDevice.Address);
                    }
                }

                // Connections already in the repository are not added again. The lookup is
                // repeated on each iteration, so connections added earlier in this loop are also
                // seen.
                if (!_deviceRepository.GetAllConnections().Contains(connectionDevice))
                {
                    _deviceRepository.Add(connectionDevice);
                }
            }

            if (_deviceRepository.Count() > 0)
            {
                foreach (var connection1 in _deviceRepository.Connections)
                {
                    // Every repository connection is passed to the event log on each completed
                    // pass, not only the ones added in this pass.
                    _eventLogService.AddConnection(connection1);
                }

                if (activeConnection == null)
                {
                    // Auto-selection considers only USB, J1939 and TCP connections, matched by
                    // exact runtime type, so subclasses are not counted. For example, one USB and
                    // one TCP connection give a count of 2, so nothing is selected and any stored
                    // active connection is cleared. A single USB connection alone is selected.
                    var onlys = _deviceRepository.Get(d => (d.GetType() == typeof(UsbDeviceConnection) || d.GetType() == typeof(J1939Connection) ||
                                    d.GetType() == typeof(TcpDeviceConnection)  )        ).ToList();

                    if (onlys.Count == 1)
                    {
                        var uniqueAddress = onlys.First().Address;

                        var uniqueConnection = onlys.First();
                        // The HasItem guards stop AddItem from running when the key is already
                        // present in application state.
                        if (!PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                        {
                            PresenterBinder.ApplicationState
                                .AddItem("ActiveConnection", uniqueConnection);
                        }

                        if (!PresenterBinder.ApplicationState.HasItem("ActiveConnectionRepository"))
                        {
                            // The repository is published next to the connection, so other code
                            // can reach it through application state.
                            PresenterBinder.ApplicationState.AddItem("ActiveConnectionRepository",
                                _deviceRepository);
                        }

                        // This broadcast also reaches ActiveConnectionChangedHandler in this
                        // presenter. That handler updates the connection text and binds every
                        // enumerator to the selected connection.
                        PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnection>(uniqueConnection),
                            MessageTokens.ActiveConnectionChanged);
                    }
                    else
                    {
                        if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                            PresenterBinder.ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
                    }
                }
                else
                {
                    // activeConnection has already passed the staleness check above, so this
                    // lookup normally finds that same object. The change message is then sent
                    // again after each pass so that listeners refresh against it.
                    var uniqueActive = _deviceRepository.Get(c => ReferenceEquals(c, activeConnection)).ToList();
                    if (uniqueActive.Count > 0)
                    {
                        // Update the stored IDeviceConnection
                        var newConnection = uniqueActive.First();
                        if (!PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                        {
                            PresenterBinder.ApplicationState
                                .AddItem("ActiveConnection", newConnection);
                        }

                        PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnection>(newConnection),
                            MessageTokens.ActiveConnectionChanged);
                    }
                    else if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                    {
                        PresenterBinder.ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
                    }
                }
            }
            else if (_deviceRepository.Count() == 0)
            {
                // Set connection to null so that Timer or Update, if initiated by the presenter, does nothing.
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                    PresenterBinder.ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");

                PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnection>(null), MessageTokens.ActiveConnectionChanged);
            }

            // This message is sent at the end of every pass, whichever branch ran above.
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.DevicePollingCompleted);
        }

        private void View_Load(object sender, EventArgs e)
        {
            // Takes the first AssemblyTitle attribute of the entry assembly; its text decides only
            // whether a suffix is added.
            var productName = Assembly.GetEntryAssembly()
                    .GetCustomAttributes(typeof(AssemblyTitleAttribute))
                    .ToArray()[0] as AssemblyTitleAttribute;
            var titleString = productName.Title;
            var additionalText = "";

            // For example, an assembly title of "Controller Tools BETA" and a configured window
            // title of "Tools" give a model title of "Tools BETA". string.Contains compares
            // ordinally, so "beta" in lower case adds no suffix.
            if (titleString.Contains("BETA"))
            {
                additionalText = " BETA";
            }

            // The menu switches, description, logo and taskbar icon all come from the
            // configuration service. The model is assigned before UpdateView, which then applies
            // it to the window.
            View.Model = new MainWindowConfigurationModel
            {
                Title = configurationService.GetWindowTitle() + additionalText,
                EnableParameters = configurationService.GetEnableParameters(),
                EnableMessages = configurationService.GetEnableMessages(),
                EnableDateTime = configurationService.GetEnableDateTime(),
                EnableLiveData = configurationService.GetEnableLiveData(),
                EnableFiles = configurationService.GetEnableFiles(),
                EnableDataLogging = configurationService.GetEnableDataLogging(),
                EnableControllerDiagnostics = configurationService.GetEnableControllerDiagnostics(),
                EnableChangeConfiguration = configurationService.GetEnableChangeConfiguration(),
                ConfigurationDescription = configurationService.GetConfigurationDescription(),
                LogoImage = configurationService.GetLogo(),
                LogoBackground = configurationService.GetConfiguration().LogoBackColor,
                TaskbarIcon = configurationService.GetConfiguration().TaskbarIcon,
                TaskbarIconName = configurationService.GetConfiguration().TaskbarIconName
            };
                View.UpdateView();
        }

        private void View_ViewParametersSelected(object sender, EventArgs e)
        {
        }

        private void View_ViewMessagesSelected(object sender, EventArgs e)
        {
            throw new NotSupportedException();
        }

        private void View_ViewDateTimeSelected(object sender, EventArgs e)
        {
            throw new NotSupportedException();
        }

        private void View_ViewReprogrammingSelected(object sender, EventArgs e)
        {
            throw new NotSupportedException();
        }

        private void View_ViewLiveDataSelected(object sender, EventArgs e)
        {
            throw new NotSupportedException();
        }

        private void View_ViewDataLoggingSelected(object sender, EventArgs e)
        {
            throw new NotSupportedException();
        }

        private void View_ViewConfigurationInfoSelected(object sender, EventArgs e)
        {
            // Configuration info is the one menu target here that the presenter forwards to the
            // view.
            View.ShowConfigurationInfoView();
        }
        #endregion

        #region Message Container Classes

        /// <summary>
        /// Status bar message: the base content holds the text and TextColor carries its colour.
        /// The constructors mirror the base overloads for the sender and target variants.
        /// </summary>
        public class UpdateStatusBarMessage : GenericMessage<string>
        {
            public KnownColor TextColor { get; }

            public UpdateStatusBarMessage(string content) : base(content)
            {
                // Every overload without a colour argument defaults to black, so plain status text
                // keeps the default appearance.
                TextColor = System.Drawing.KnownColor.Black;
            }

            public UpdateStatusBarMessage(string content, KnownColor color) : base(content)
            {
                TextColor = color;
            }

            public UpdateStatusBarMessage(object sender, string content) : base(sender, content)
            {
                TextColor = System.Drawing.KnownColor.Black;
            }

            public UpdateStatusBarMessage(object sender, string content, KnownColor color) : base(sender, content)
            {
                TextColor = color;
            }

            public UpdateStatusBarMessage(object sender, object target, string content) : base(sender, target, content)
            {
                TextColor = System.Drawing.KnownColor.Black;
            }

            public UpdateStatusBarMessage(object sender, object target, string content, KnownColor color) : base(sender,
                target, content)
            {
                TextColor = color;
            }
        }

        #endregion
    }
}
