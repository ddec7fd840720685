/*
 * Runs the device list view and the per-device actions the user can start from it. On load it
 * creates an empty model. Once the connection manager announces itself on the message bus, each
 * completed device enumeration updates that model's list from the device repository's connections.
 * View events open a device info dialog, launch putty on a device's serial port, make a device the
 * active connection, or reprogram the listed devices from a programming file. The CurrentOperation
 * state, the device polling message and the page switching message gate these actions. During
 * reprogramming the UI thread pumps events until programmingComplete is set by the service's
 * completion handler.
 */
namespace ControllerTools.Presenters
{
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Runtime.Remoting.Messaging;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using ControllerTools.Communication;
    using ControllerTools.Models;
    using ControllerTools.Views;
    using NLog;
    using Services;
    using WinFormsMvp;
    using WinFormsMvp.Binder;
    using WinFormsMvp.Messaging;
    using EnumerationCompleted = Communication.EnumerationCompleted;
    using Microsoft.Practices.Unity;
    using System.Reflection;

    /// <summary>
    /// This presenter will only be used as a "sub" presenter.
    /// </summary>
    public class DevicesPresenter : Presenter<IDevicesView>, IMainPartPresenter
    {
        private static readonly Logger Log = LogManager.GetLogger("DevicesPresenter");
        private const int PollingInterval = 5000; // polling TimeSpan, in ms

        private IDeviceRepository _deviceRepository;
        private readonly ISettingsStorage _settingsStorage;
        /// <summary>
        /// The service for the device being programmed now; it is replaced for each device, and
        /// service_ReprogrammingCompleted reads its result from this field.
        /// </summary>
        private ReprogrammingService reprogrammingService = null;
        /// <summary>
        /// Handshake flag for the reprogramming loop: false while a device is being programmed, set
        /// true by the completion handler or for a device with no connection.
        /// </summary>
        private bool programmingComplete = false;

        private const string HexNumberPrefix = "0x";

        /// <summary>
        /// Wires the view events and registers bus messages, so handlers only see events raised
        /// after construction.
        /// </summary>
        public DevicesPresenter(IDevicesView view, IDeviceRepository deviceRepository, ISettingsStorage settingsStorage)
            : base(view)
        {
            Log.Debug("Inside DevicesPresenter constructor");
            _deviceRepository = deviceRepository;
            _settingsStorage = settingsStorage;
            View.ViewActivated += ViewOnViewActivated;
            View.ViewDeactivated += ViewOnViewDeactivated;
            view.Load += ViewOnLoad;
            view.ReprogrammingRequested += this.ViewReprogrammingRequested;

            View.ActivateDeviceRequested += this.ViewOnActivateDeviceRequested;
            View.DeviceTerminalRequested += this.ViewOnDeviceTerminalRequested;
            View.DeviceInfoRequested += this.ViewOnDeviceInfoRequested;

            // Subscribes to the connection manager start message and active connection changes on
            // the shared message bus.
            this.RegisterMessages();
        }

        /// <summary>
        /// Start actively using this presenter
        /// </summary>
        /// <remarks>
        /// This is called by the main view presenter when this details subview is being made the current view.
        /// </remarks>
        public void Activate()
        {
        }

        /// <summary>
        /// Stop actively using this presenter
        /// </summary>
        /// <remarks>
        /// This is called by the main view presenter when a different details subview is taking over as the current view. 
        /// </remarks>
        public void Deactivate()
        {            
        }

        /// <summary>
        /// Handles the activation of the view
        /// </summary>
        public void ViewOnViewActivated(object sender, EventArgs e)
        {
            // trigger the polling when the view is activated
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
        }

        public void ViewOnViewDeactivated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the targetted device info requested event
        /// </summary>
        private void ViewOnDeviceInfoRequested(object sender, ActivateDeviceEventArgs activateDeviceEventArgs)
        {
            // Sends the same polling-on request as view activation before trying to take the
            // operation lock.
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);

            // Tries up to five times to take the ViewDeviceInfo operation, waiting 500 ms after
            // each failure, so the calling thread can block for about 2.5 s before giving up
            // silently.
            var done = false;
            for (int i = 0; i < 5 && !done; ++i)
            {
                // A false return is treated as another operation holding the application state;
                // the else branch retries.
                if (CurrentOperation.SetOperation(ToolsOperations.ViewDeviceInfo))
                {
                    IDeviceConnection currentConnection = activateDeviceEventArgs.Device.Connection;
                    var infoView = new DeviceInfoView();
                    if (infoView != null)
                    {
                        infoView.Model = new DeviceInfoModel() { Connection = currentConnection, Device = activateDeviceEventArgs.Device};
                        // The operation is released only after ShowDialog returns.
                        base.View.ShowDialog(infoView);
                    }
                    else if (Log.IsErrorEnabled)
                    {
                        Log.Error("Failed to create DeviceInfoView");
                    }

                    // A failed release is only logged; the loop still ends.
                    if (!CurrentOperation.SetDormant(ToolsOperations.ViewDeviceInfo) && Log.IsErrorEnabled)
                    {
                        Log.Error("Failed to set application operation dormant - check for proper locking");
                    }

                    done = true;
                }
                else
                {
                    if (Log.IsWarnEnabled)
                    {
                        Log.Warn("Failed to set required operation state, waiting to try again");
                    }

                    Task.Delay(500).Wait();
                }
            }
        }

        /// <summary>
        /// Handles the targetted device terminal requested event
        /// </summary>
        private void ViewOnDeviceTerminalRequested(object sender, ActivateDeviceEventArgs activateDeviceEventArgs)
        {
            var currentConnection = activateDeviceEventArgs.Device.Connection;
            // A missing connection or one without terminal support tells the user and leaves the
            // connection untouched.
            if (currentConnection == null || !currentConnection.SupportsTerminal)
            {
                base.View.ShowTerminalNotSupported();
                return;
            }
            // The port name is read before Close so it can still be passed to putty.
            var port = currentConnection.SerialPort;

            // Lets close the connection so that putty can open it.
            currentConnection.Close();

            // Blocks the calling thread for the wait.
            Task.Delay(500).Wait(); // Give the device 500 milliseconds to shut down the serial port.
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // Chooses the PuTTY serial settings: with a serial number available it uses 115200
            // baud, 8 data bits, odd parity and 2 stop bits; otherwise no parity and 1 stop bit;
            // both use no flow control.
            if (currentConnection.ControllerInformation.IsSerialNumberAvailable())
            {
                startInfo.Arguments = string.Format("-serial {0} -sercfg 115200,8,o,2,N", port);
            }
            else
            {
                startInfo.Arguments = string.Format("-serial {0} -sercfg 115200,8,n,1,N", port);
            }
            startInfo.CreateNoWindow = false;
            // With shell execute off, putty.exe is found by the normal process search path rather
            // than through the shell.
            startInfo.UseShellExecute = false;
            startInfo.FileName = "putty.exe";
            startInfo.WindowStyle = ProcessWindowStyle.Normal;

            // If putty cannot be started the error is logged and shown, but the connection closed
            // above is not reopened here.
            try
            {
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to launch putty terminal");
                base.View.ShowOpenTerminalFailed();
            }
        }

        /// <summary>
        /// Registers view messages.
        /// </summary>
        private void RegisterMessages()
        {
            PresenterBinder.MessageBus.Register<GenericMessage<IDeviceConnectionManager>>(this, MessageTokens.ConnectionManagerStarted, this.ConnectionManagerStarted);
            PresenterBinder.MessageBus.Register<GenericMessage<IDeviceConnection>>(this, MessageTokens.ActiveConnectionChanged, this.ActiveConnectionChangedHandler);
        }

        /// <summary>
        /// Trigger this when the active connection is changed.
        /// </summary>
        private void ActiveConnectionChangedHandler(GenericMessage<IDeviceConnection> obj)
        {
            // Ignores the message content and reads the connection from application state, which
            // ActivateConnection fills before sending.
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                View.Model.ActiveConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }
            else
            {
                View.Model.ActiveConnection = null;
            }
        }

        private void ConnectionManagerStarted(GenericMessage<IDeviceConnectionManager> message)
        {
            // Without an enumerator no handler is attached, and the device list is never filled.
            if (message.Content.Enumerator != null)
            {
                message.Content.Enumerator.EnumerationCompleted += this.DeviceEnumeratorOnEnumerationCompleted;
            }
        }

        /// <summary>
        /// Handles the request to make a device the active one
        /// </summary>
        private void ViewOnActivateDeviceRequested(object sender, ActivateDeviceEventArgs activateDeviceEventArgs)
        {
            Log.Info("Target device changed to {0}", activateDeviceEventArgs.Device.SourceAddress);
            // Resolving just returns the wrapper's own connection; null means nothing is selected.
            var connection = this.ResolveConnection(activateDeviceEventArgs.Device);

            this.ActivateConnection(connection);
        }

        /// <summary>
        /// Find the connection for the current device/controller model.
        /// </summary>
        private IDeviceConnection ResolveConnection(DeviceConnectionDisplayWrapper controllerModel)
        {
            return controllerModel.Connection;
        }

        /// <summary>
        /// Updates the device list when the device enumeration has completed
        /// </summary>
        private void DeviceEnumeratorOnEnumerationCompleted(IDeviceEnumeratorService enumerator, IList<IDeviceConnection> discoveredDevices)
        {
            Log.Debug(MethodBase.GetCurrentMethod().Name);

            // Updates the list only when no operation is running or the polling operation can be
            // released; otherwise this enumeration result is dropped.
            if (CurrentOperation.IsDormant || CurrentOperation.SetDormant(ToolsOperations.DevicePolling))
            {
                View.Model.CurrentState = DevicesModel.ModelState.PollingCompleted;

                View.EnableOperationsOptions(true);

                // Get all connections
                var devices = _deviceRepository.Connections;

                // Remove disconnected devices
                var devicesThatAreNoLongerConnected = View.Model.Devices.Where(d => !devices.Contains(d.Connection)).ToList();
                // The stale wrappers were copied with ToList first, so removing them doesn't
                // change the collection being enumerated.
                foreach (var controller in devicesThatAreNoLongerConnected)
                {
                    View.Model.Devices.Remove(controller);
                }

                // Deal with newly joined devices
                foreach (var device in devices)
                {
                    // Existing wrappers are matched by connection and kept as they are; only
                    // unmatched connections get a new wrapper.
                    var controllerModel = View.Model.Devices.FirstOrDefault(d => d.Connection == device);
                    // The list is rebuilt from the repository's connections, not the
                    // discoveredDevices argument.
                    if (controllerModel == null)
                    {
                        // New controller model, add it to the list
                        View.Model.Devices.Add(new DeviceConnectionDisplayWrapper(device, device.Address == 0)); // address 0 gets selected as default
                    }
                }

                // The view is told once, after both the removal and addition passes.
                View.DevicesUpdated();
            }
        }

        /// <summary>
        /// Orders wrappers by source address parsed as a byte, for example "3" against "10" gives 3
        /// - 10 = -7, so 3 comes first where a string compare would put "10" first; an unparsable
        /// first address sorts before, an unparsable second after.
        /// </summary>
        private int CompareDevices(DeviceConnectionDisplayWrapper controllerOne, DeviceConnectionDisplayWrapper controllerTwo)
        {
            byte addressOne;
            if (!byte.TryParse(controllerOne.SourceAddress, out addressOne))
            {
                return -1;
            }

            byte addressTwo;
            if (!byte.TryParse(controllerTwo.SourceAddress, out addressTwo))
            {
                return 1;
            }

            return addressOne - addressTwo;
        }

        /// <summary>
        /// Handles the loading of the view
        /// </summary>
        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
             Log.Debug("DevicesPresenter::ViewOnLoad");

            // Build the model
            View.Model = new DevicesModel
            {
                Devices = new List<DeviceConnectionDisplayWrapper>(),
            };

            // The enumeration and active connection handlers use View.Model, which is first
            // created here.
            View.BindDevicesList();
        }

        /// <summary>
        /// Handles the ReprogrammingRequest event raised by the view
        /// </summary>
        private void ViewReprogrammingRequested(object sender, ReprogrammingRequestEventArgs e)
        {
            Log.Debug(MethodBase.GetCurrentMethod().Name);

            // A target without a controller asks the user first; answering No returns before
            // polling is stopped or any lock is taken.
            if (e.RequestedTarget.HasController == "Not Connected")
            {
                if (MessageBox.Show("The controller device cannot be found or is not connected.\n\nIf you continue you will only be able to program the display module at this time.\n\nDo you wish to program the display by itself?",
                                    "Missing Controller Device",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    return;
                }
            }

            // Polling is stopped before the lock is taken. The early returns below restart it, as
            // completion does.
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(false), MessageTokens.ControlDevicePolling);

            // If another operation holds the state, the request ends with only a warning.
            if (CurrentOperation.SetOperation(ToolsOperations.Reprogramming))
            {
                string lastPath = _settingsStorage.GetConfigurationLastReprogrammingPath();
                // The last used folder seeds the file choice; File.Exists returns false for a null
                // or empty path, so a cancelled choice takes the else branch.
                var programmingFile = this.View.GetReprogrammingFile(lastPath);

                // actually start the reprogramming
                if (File.Exists(programmingFile))
                {
                    // The folder is remembered once the file exists, even if validation then
                    // rejects it.
                    _settingsStorage.SetConfigurationLastReprogrammingPath(Path.GetDirectoryName(programmingFile));

                    ProgrammingFileManager fileManager = new ProgrammingFileManager(programmingFile, e.RequestedTarget);

                    if (!fileManager.validateFile())
                    {
                        MessageBox.Show("This file does not contain the correct data to program the display and controllers attached.\n\nPlease choose a different file.\n\n",
                                        "Incompatible Programming File Selected",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        CurrentOperation.SetDormant(ToolsOperations.Reprogramming);
                        PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
                        return;
                    }
                    // Extracted files are removed by cleanupTempFiles on the missing-file abort
                    // and after the last device.
                    fileManager.extractHexFiles();
                    // Set true so the first device doesn't wait.
                    programmingComplete = true;

                    // Devices are programmed one at a time in reverse DeviceList order; each
                    // iteration first waits for the previous device to finish.
                    foreach (var targetDevice in e.RequestedTarget.DeviceList.AsEnumerable().Reverse())
                    {
                        // Busy-waits while pumping Windows messages so UI events, including the
                        // completion handler when raised on this thread, can run.
                        while (!programmingComplete)
                        {
                            Application.DoEvents();
                        }
                        // The lock is taken again because the completion handler released it; the
                        // return value is not checked.
                        CurrentOperation.SetOperation(ToolsOperations.Reprogramming);
                        programmingComplete = false;

                        var device = targetDevice.Connection;
                        if (device != null)
                        {
                            // Picks the extracted file matching the device's software part number;
                            // null aborts the whole run.
                            string softwareFile = fileManager.getFilename(targetDevice.SoftwarePartNumber);
                            if (softwareFile == null)
                            {
                                MessageBox.Show("This file does not contain the correct data to program the display and controllers attached.\n\nPlease choose a different file.\n\n", "Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // This return cleans up the extracted files and releases the
                                // Reprogramming operation.
                                fileManager.cleanupTempFiles();
                                CurrentOperation.SetDormant(ToolsOperations.Reprogramming);
                                PresenterBinder.MessageBus.Send(new GenericMessage<bool>(sender, true), MessageTokens.EnableSwitchingPages);
                                PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
                                return;
                            }

                            // A new service per device overwrites the field, so the completion
                            // handler always reports on the latest device.
                            reprogrammingService = new ReprogrammingService(device, softwareFile);

                            reprogrammingService.Initialize();

                            var showMessage = new GenericMessage<bool>(sender, false);
                            // Page switching stays disabled until the run ends or aborts.
                            PresenterBinder.MessageBus.Send(showMessage, MessageTokens.EnableSwitchingPages);

                            PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, "Programming operation started on device " + targetDevice.SourceAddress), MessageTokens.UpdateStatusBar);

                            // the @event handler MUST be registered before starting the reprogramming on the reprogramming service.
                            reprogrammingService.ProgressChanged += this.ServiceOnProgressChanged;
                            // Handlers are attached to each new service before DoReprogramming
                            // starts it.
                            reprogrammingService.ReprogrammingCompleted += service_ReprogrammingCompleted;
                            reprogrammingService.DoReprogramming();
                        }
                        else
                        {
                            // A device with no connection releases the lock and sets the flag,
                            // so the next device or the final wait does not spin.
                            CurrentOperation.SetDormant(ToolsOperations.Reprogramming);
                            // A device with no connection releases the lock and sets the flag
                            // without programming anything.
                            programmingComplete = true;
                        }
                    }
                    // Waits for the last device before deleting the extracted files and
                    // re-enabling switching and polling.
                    while (!programmingComplete)
                    {
                        Application.DoEvents();
                    }
                    fileManager.cleanupTempFiles();

                    // notify that the switching operation is complete, can switch pages again
                    PresenterBinder.MessageBus.Send(new GenericMessage<bool>(sender, true), MessageTokens.EnableSwitchingPages);

                    // reenable device polling
                    PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
                }
                else
                {
                    // No usable file was chosen: release the lock and resume polling.
                    CurrentOperation.SetDormant(ToolsOperations.Reprogramming);
                    PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
                }
            }
            else
            {
                Log.Warn("Reprogramming not possible - ongoing operation");
            }
        }

        /// <summary>
        /// This is executed when reprogramming is complete.
        /// </summary>
        private void service_ReprogrammingCompleted(object sender, EventArgs e)
        {
            // programmingComplete is set only when releasing the Reprogramming operation succeeds.
            if (CurrentOperation.SetDormant(ToolsOperations.Reprogramming))
            {
                View.EnableOperationsOptions(true);

                string reprogrammingResultMessage = GetProgrammingResultMessage(reprogrammingService.ReprogrammingResult);
                // Success shows in black, any other result in red.
                var color = reprogrammingService.ReprogrammingResult == ReprogrammingResultCode.Success ? KnownColor.Black : KnownColor.Red;

                PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, reprogrammingResultMessage, color), MessageTokens.UpdateStatusBar);


                // The flag is set before the one-second sleep, which blocks the thread raising the
                // event.
                programmingComplete = true;
                // We need the devices to restart before recognizing them in the view.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Converts a programming result code to a meaninful message
        /// </summary>
        private string GetProgrammingResultMessage(ReprogrammingResultCode reprogrammingResult)
        {
            string message;
            // Any result code not listed falls to the default "Unknown Reason" message.
            switch (reprogrammingResult)
            {
                case ReprogrammingResultCode.Success:
                    message = "Programming Successful";
                    break;

                case ReprogrammingResultCode.TimedOut:
                    message = "Programming failed - Timed out while waiting for the device to respond.";
                    break;

                case ReprogrammingResultCode.CouldNotConnect:
                    message = "Programming failed - Unable to connect to the device for the reprogramming operation.";
                    break;

                case ReprogrammingResultCode.Reboot:
                    message = "Programming failed - Unable to reboot the device.";
                    break;

                case ReprogrammingResultCode.Erase:
                    message = "Programming failed - Unable to erase the device's memory.";
                    break;

                case ReprogrammingResultCode.Write:
                    message = "Programming failed - Unable to write the programming file on the device.";
                    break;

                case ReprogrammingResultCode.CRCVerificationFailed:
                    message = "Programming failed - CRC verification failed";
                    break;

                case ReprogrammingResultCode.WrongChecksum:
                    message = "Programming failed - The programming file was not intented for this device.";
                    break;

                default:
                    message = "Programming failed - Unknown Reason";
                    break;
            }
            return message;
        }

        /// <summary>
        /// Updates the view with the reprogramming progress
        /// </summary>
        private void ServiceOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            // Forwards the service's percentage unchanged to the view.
            View.UpdateReprogrammingProgress(progressChangedEventArgs.ProgressPercentage);
        }

        private void ActivateConnection(IDeviceConnection connection)
        {
            // connection will only be null when nothing is selected on the DevicesView.
            if (connection == null)
            {
                // A null selection is broadcast without touching application state.
                PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnection>(null), MessageTokens.ActiveConnectionChanged);
                return;
            }

            // remove any old item
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                // The old entry is removed first so state holds a single ActiveConnection item.
                PresenterBinder.ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
            }
            PresenterBinder.ApplicationState.AddItem("ActiveConnection", connection);

            // The broadcast reaches ActiveConnectionChangedHandler, which reads the connection
            // back from state.
            PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnection>(connection), MessageTokens.ActiveConnectionChanged);
        }
    }
}
