/*
 * Contract for the devices view. It raises reprogramming, activation, terminal and device info
 * requests and binds and refreshes the device list. It also asks for a reprogramming file and
 * shows reprogramming progress, results and terminal failures.
 */
using System;
using System.Windows.Forms;
using ControllerTools.Communication;
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IDevicesView : IView<DevicesModel>, IMainPartView
    {
        event EventHandler<ReprogrammingRequestEventArgs> ReprogrammingRequested;
        event EventHandler<ActivateDeviceEventArgs> ActivateDeviceRequested;
        event EventHandler<ActivateDeviceEventArgs> DeviceTerminalRequested;
        event EventHandler<ActivateDeviceEventArgs> DeviceInfoRequested;

        void BindDevicesList();
        void DevicesUpdated();
        String GetReprogrammingFile(String lastPath);
        void ShowProgrammingResult(ReprogrammingResultCode result);
        void UpdateReprogrammingProgress(Int32 progress);
        void EnableOperationsOptions(Boolean enable);
        void ShowTerminalNotSupported();
        void ShowOpenTerminalFailed();

        /// <summary>
        /// Takes the concrete DeviceInfoView class rather than an interface, so callers must pass
        /// that form.
        /// </summary>
        void ShowDialog(DeviceInfoView dialogWindow);
    }
}
