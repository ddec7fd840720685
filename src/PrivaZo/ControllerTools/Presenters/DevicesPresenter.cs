/*
 * Keeps the view's device list in step with the repository's connections after each enumeration
 * pass, and handles the user's device actions: selecting the active device, showing a device info
 * dialog, opening a serial terminal and reprogramming from a file. It talks to the rest of the
 * application through the shared message bus (ControlDevicePolling, EnableSwitchingPages,
 * UpdateStatusBar, ActiveConnectionChanged) and through the shared ApplicationState item
 * "ActiveConnection". Device info and reprogramming claim the global CurrentOperation gate with
 * SetOperation and give it back with SetDormant. Enumeration results are applied only when that
 * gate is dormant or can be released from polling. The view's Load must run before results arrive,
 * because Load creates the model and its device list.
 */
namespace PrivaZo.ControllerTools.Presenters
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Drawing;
  using System.Linq;
  using System.Reflection;
  using System.Threading.Tasks;
  using System.Windows.Forms;

  using PrivaZo.ControllerTools.Communication;
  using PrivaZo.ControllerTools.Models;
  using PrivaZo.ControllerTools.Services;
  using PrivaZo.ControllerTools.Views;

  using NLog;

  using WinFormsMvp;
  using WinFormsMvp.Binder;
  using WinFormsMvp.Messaging;

  public class DevicesPresenter : Presenter<IDevicesView>, IMainPartPresenter {
    private static readonly Logger                Log = LogManager.GetLogger("DevicesPresenter");
    private const           int                   PollingInterval = 5000;
    private const           string                HexNumberPrefix = "0x";
    private                 IDeviceRepository     _deviceRepository;
    private                 ISettingsStorage      _settingsStorage;

    /// <summary>
    /// Only wires view events and message-bus handlers; the model does not exist until the view
    /// raises Load.
    /// </summary>
    public DevicesPresenter(IDevicesView view, IDeviceRepository deviceRepository, ISettingsStorage settingsStorage) : base(view) {
      Log.Debug("Inside DevicesPresenter constructor");
      _deviceRepository = deviceRepository;
      _settingsStorage = settingsStorage;
      View.ViewActivated       += ViewOnViewActivated;
      View.ViewDeactivated     += ViewOnViewDeactivated;
      view.Load                += ViewOnLoad;
      view.ReprogrammingRequested += ViewReprogrammingRequested;
      base.View.ActivateDeviceRequested += ViewOnActivateDeviceRequested;
      base.View.DeviceTerminalRequested += ViewOnDeviceTerminalRequested;
      View.DeviceInfoRequested  += ViewOnDeviceInfoRequested;
      RegisterMessages();
    }

    /// <summary>
    /// Makes up to 5 attempts to claim the ViewDeviceInfo operation, waiting 500 ms after each
    /// failure, so the calling thread can block for about 2.5 s. If every attempt fails, no dialog
    /// is shown and only warnings are logged.
    /// </summary>
    private void ViewOnDeviceInfoRequested(object sender, ActivateDeviceEventArgs activateDeviceEventArgs) {
      // Sent on every request, before the operation is claimed.
      PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
      var operationHandled = false;
      for (var i = 0; i < 5 && !operationHandled; i++) {
        if (CurrentOperation.SetOperation(ToolsOperations.ViewDeviceInfo)) {
          var connection = activateDeviceEventArgs.Device.Connection;
          var deviceInfoView = new DeviceInfoView();
          if (deviceInfoView != null) {
            var deviceInfoModel = new DeviceInfoModel();
            deviceInfoModel.Connection = connection;
            deviceInfoView.Model = deviceInfoModel;
            base.View.ShowDialog(deviceInfoView);
          }
          else {
            if (Log.IsErrorEnabled) {
              Log.Error("Failed to create DeviceInfoView");
            }
          }
          // The operation is released once ShowDialog returns. A failed release is logged, but the
          // loop still ends because operationHandled is set below.
          if (CurrentOperation.SetDormant(ToolsOperations.ViewDeviceInfo) == false) {
            if (Log.IsErrorEnabled) {
              Log.Error("Failed to set application operation dormant - check for proper locking");
            }
          }
          operationHandled = true;
        }
        else {
          if (Log.IsWarnEnabled) {
            Log.Warn("Failed to set required operation state, waiting to try again");
          }
          // Wait() blocks the calling thread for the whole delay rather than yielding.
          Task.Delay(500).Wait();
        }
      }
    }

    /// <summary>
    /// Launches a putty terminal window configured for the target device.
    /// The device connection is closed first to free up the serial port
    /// for the terminal.
    /// </summary>
    private void ViewOnDeviceTerminalRequested(object sender, ActivateDeviceEventArgs activateDeviceEventArgs) {
      var connection = activateDeviceEventArgs.Device.Connection;
      // A device with no connection and a connection that cannot host a terminal get the same
      // notice.
      if (connection == null || !connection.SupportsTerminal) {
        base.View.ShowTerminalNotSupported();
        return;
      }
      // The port name is read before Close so it is still at hand for the terminal arguments.
      var portToUse = connection.SerialPort;
      connection.Close();
      // Blocking pause between closing the port and starting the terminal that will open it.
      Task.Delay(500).Wait();
      var processStartInfo = new ProcessStartInfo();
      // Both settings use 115200 baud, 8 data bits and no flow control. With a serial number
      // available, the line uses odd parity and 2 stop bits; otherwise it uses no parity and 1
      // stop bit.
      if (connection.ControllerInformation.IsSerialNumberAvailable()) {
        processStartInfo.Arguments = string.Format("-serial {0} -sercfg 115200,8,o,2,N", portToUse);
      }
      else {
        processStartInfo.Arguments = string.Format("-serial {0} -sercfg 115200,8,n,1,N", portToUse);
      }
      processStartInfo.CreateNoWindow   = false;
      processStartInfo.UseShellExecute  = false;
      processStartInfo.FileName         = "putty.exe";
      processStartInfo.WindowStyle      = ProcessWindowStyle.Normal;
      try {
        // If the start throws, for example because putty.exe cannot be found, the error is logged
        // and the view is told. The device connection stays closed in that case.
        Process.Start(processStartInfo);
      }
      catch (Exception ex) {
        Log.Error(ex, "Failed to launch putty terminal");
        base.View.ShowOpenTerminalFailed();
      }
    }

    private void RegisterMessages() {
      // ConnectionManagerStarted lets this presenter hook enumeration results;
      // ActiveConnectionChanged keeps the model's active connection in step.
      PresenterBinder.MessageBus.Register<GenericMessage<IDeviceConnectionManager>>(this, MessageTokens.ConnectionManagerStarted, ConnectionManagerStarted);
      PresenterBinder.MessageBus.Register<GenericMessage<IDeviceConnection>>(this, MessageTokens.ActiveConnectionChanged, ActiveConnectionChangedHandler);
    }

    /// <summary>
    /// The message content is not read. The model mirrors the "ActiveConnection" item in
    /// ApplicationState and becomes null when that item is absent.
    /// </summary>
    private void ActiveConnectionChangedHandler(GenericMessage<IDeviceConnection> obj) {
      if (PresenterBinder.ApplicationState.HasItem("ActiveConnection")) {
        View.Model.ActiveConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
      }
      else {
        View.Model.ActiveConnection = null;
      }
    }

    private void ConnectionManagerStarted(GenericMessage<IDeviceConnectionManager> message) {
      if (message.Content.Enumerator != null) {
        // Each ConnectionManagerStarted message whose enumerator is non-null attaches another
        // handler to that enumerator.
        message.Content.Enumerator.EnumerationCompleted += DeviceEnumeratorOnEnumerationCompleted;
      }
    }

    private void ViewOnActivateDeviceRequested(object sender, ActivateDeviceEventArgs activateDeviceEventArgs) {
      Log.Info("Target device changed to {0}", activateDeviceEventArgs.Device.SourceAddress);
      var selectedConnection = ResolveConnection(activateDeviceEventArgs.Device);
      ActivateConnection(selectedConnection);
    }

    private IDeviceConnection ResolveConnection(DeviceConnectionDisplayWrapper controllerModel) {
      return controllerModel.Connection;
    }

    private void DeviceEnumeratorOnEnumerationCompleted(IDeviceEnumeratorService enumerator, IList<IDeviceConnection> discoveredDevices) {
      Log.Debug(MethodBase.GetCurrentMethod().Name);
      // If another operation holds the gate and polling cannot be released, the whole result is
      // skipped and the list stays as it was.
      if (CurrentOperation.IsDormant || CurrentOperation.SetDormant(ToolsOperations.DevicePolling)) {
        View.Model.CurrentState = DevicesModel.ModelState.PollingCompleted;
        View.EnableOperationsOptions(true);
        // The list is rebuilt from the repository's connections, not from the discoveredDevices
        // argument.
        var devices = _deviceRepository.Connections;
        // Clean up invalid current
        foreach (var device in View.Model.Devices.Where(d => !devices.Contains(d.Connection)).ToList()) {
          View.Model.Devices.Remove(device);
        }
        // Existing wrappers keep their place and new ones go to the end. For example, a model
        // holding A,B and a repository holding B,C ends as B,C.
        foreach (var device in devices) {
          if (View.Model.Devices.FirstOrDefault(d => d.Connection == device) == null) {
            // New Device connection
            View.Model.Devices.Add(new DeviceConnectionDisplayWrapper(device));
          }
        }

        View.DevicesUpdated();
      }
    }

    /// <summary>
    /// Orders wrappers by SourceAddress parsed as a byte. An unparsable first address returns -1
    /// before the second is checked. "10" against "3" gives 7, so the first sorts after.
    /// </summary>
    private int CompareDevices(DeviceConnectionDisplayWrapper controllerOne, DeviceConnectionDisplayWrapper controllerTwo) {
      byte deviceAddressOne;
      if (!byte.TryParse(controllerOne.SourceAddress, out deviceAddressOne)) {
        return -1;
      }
      byte deviceAddressTwo;
      if (!byte.TryParse(controllerTwo.SourceAddress, out deviceAddressTwo)) {
        return 1;
      }
      return deviceAddressOne - deviceAddressTwo;
    }
    private void ViewOnLoad(object sender, EventArgs eventArgs) {
      Log.Debug("DevicesPresenter::ViewOnLoad");
      // Each Load replaces the model with a new empty device list before binding.
      View.Model = new DevicesModel();
      View.Model.Devices = new List<DeviceConnectionDisplayWrapper>();
      View.BindDevicesList();
    }

    /// <summary>
    /// Holds the service from the latest reprogramming run; the completion handler reads its result
    /// from here.
    /// </summary>
    private ReprogrammingService reprogrammingService;

    private void ViewReprogrammingRequested(object sender, ReprogrammingRequestEventArgs e) {
      Log.Debug(MethodBase.GetCurrentMethod().Name);
      // Polling is paused before the gate is claimed. If the claim fails, only a warning is logged
      // and this method sends no resume message.
      PresenterBinder.MessageBus.Send(new GenericMessage<bool>(false), MessageTokens.ControlDevicePolling);
      if (CurrentOperation.SetOperation(ToolsOperations.Reprogramming)) {
        string initialDirectory = _settingsStorage.GetConfigurationLastReprogrammingPath();
        string fileName = View.GetReprogrammingFile(initialDirectory);
        // Cancelling the file dialog or choosing a missing file releases the operation and
        // resumes polling, as completion does, without starting anything.
        if (System.IO.File.Exists(fileName)) {
          // Remembers the file's folder as the start directory for the next file dialog.
          _settingsStorage.SetConfigurationLastReprogrammingPath(System.IO.Path.GetDirectoryName(fileName));
          var connection = e.RequestedTarget.Connection;
          if (connection != null) {
            reprogrammingService = new ReprogrammingService(connection, fileName);
            reprogrammingService.Initialize();
            var messageContent = new GenericMessage<bool>(sender, false);
            // Page switching is disabled for the duration of programming and re-enabled on
            // completion.
            PresenterBinder.MessageBus.Send(messageContent, MessageTokens.EnableSwitchingPages);
            PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, "Programming operation started"), MessageTokens.UpdateStatusBar);
            // Handlers are attached before DoReprogramming starts the work, so no progress or
            // completion event is missed.
            reprogrammingService.ProgressChanged      += ServiceOnProgressChanged;
            reprogrammingService.ReprogrammingCompleted += service_ReprogrammingCompleted;
            reprogrammingService.DoReprogramming();
          }
          else {
            // A target without a connection also releases the operation and resumes polling
            // without starting anything.
            CurrentOperation.SetDormant(ToolsOperations.Reprogramming);
            PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
          }
        }
        else {
          CurrentOperation.SetDormant(ToolsOperations.Reprogramming);
          PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
        }
      }
      else {
        Log.Warn("Reprogramming not possible - ongoing operation");
      }
    }

    private void service_ReprogrammingCompleted(object sender, EventArgs e) {
      // All follow-up runs only if the Reprogramming operation can be released: options are
      // re-enabled, the result goes to the status bar, and page switching and polling resume.
      if (CurrentOperation.SetDormant(ToolsOperations.Reprogramming)) {
        View.EnableOperationsOptions(true);
        var programmingResultMessage = GetProgrammingResultMessage(reprogrammingService.ReprogrammingResult);
        KnownColor color;
        // Success is shown in black and every other result in red.
        if (reprogrammingService.ReprogrammingResult == ReprogrammingResultCode.Success) {
          color = KnownColor.Black;
        }
        else {
          color = KnownColor.Red;
        }
        PresenterBinder.MessageBus.Send(new MainViewPresenter.UpdateStatusBarMessage(this, programmingResultMessage,color), MessageTokens.UpdateStatusBar);
        var messageContent = new GenericMessage<bool>(sender, true);
        PresenterBinder.MessageBus.Send(messageContent, MessageTokens.EnableSwitchingPages);
        PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
      }
    }

    /// <summary>
    /// Maps each result code to status bar text; any code not listed gives "Unknown Reason".
    /// </summary>
    private string GetProgrammingResultMessage(ReprogrammingResultCode reprogrammingResult) {
      string msg;
      switch (reprogrammingResult) {
        case ReprogrammingResultCode.Success:
          msg = "Programming Successful";
          break;
        case ReprogrammingResultCode.FailedTimeout:
          msg = "Programming failed - Timed out while waiting for the device to respond.";
          break;
        case ReprogrammingResultCode.FailedKeyValidation:
          msg = "Programming failed - Unable to connect to the device for the reprogramming operation.";
          break;
        case ReprogrammingResultCode.FailedReboot:
          msg = "Programming failed - Unable to reboot the device.";
          break;
        case ReprogrammingResultCode.FailedEraseSector:
          msg = "Programming failed - Unable to erase the device's memory.";
          break;
        case ReprogrammingResultCode.FailedDataWrite:
          msg = "Programming failed - Unable to write the programming file on the device.";
          break;
        case ReprogrammingResultCode.FailedCrcFailed:
          msg = "Programming failed - CRC verification failed";
          break;
        case ReprogrammingResultCode.FailedWrongPlatform:
          msg = "Programming failed - The programming file was not intented for this device.";
          break;
        default:
          msg = "Programming failed - Unknown Reason";
          break;
      }
      return msg;
    }

    private void ServiceOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs) {
      // Forwards the service's percentage unchanged to the view.
      View.UpdateReprogrammingProgress(progressChangedEventArgs.ProgressPercentage);
    }
    private void ActivateConnection(IDeviceConnection connection) {
      // A null connection only broadcasts null and leaves the "ActiveConnection" item in
      // ApplicationState as it is.
      if (connection == null) {
        PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnection>(null), MessageTokens.ActiveConnectionChanged);
      }
      else {
        // Any existing item is removed before the new one is added, so the key holds just the new
        // connection when the change is broadcast.
        if (PresenterBinder.ApplicationState.HasItem("ActiveConnection")) {
          PresenterBinder.ApplicationState.RemoveItem<IDeviceConnection>("ActiveConnection");
        }
        PresenterBinder.ApplicationState.AddItem<IDeviceConnection>("ActiveConnection", connection);
        PresenterBinder.MessageBus.Send(new GenericMessage<IDeviceConnection>(connection), MessageTokens.ActiveConnectionChanged);
      }
    }

    #region IMainPartPresenter

    public void Activate() {
    }

    public void Deactivate() {
    }
    #endregion

    public void ViewOnViewActivated(object sender, EventArgs e) {
      // Every activation of the view asks for polling to resume.
      PresenterBinder.MessageBus.Send(new GenericMessage<bool>(true), MessageTokens.ControlDevicePolling);
    }

    public void ViewOnViewDeactivated(object sender, EventArgs e) {
    }
  }
}
