/*
 * Devices page view. It raises requests for reprogramming, activating a device, opening a device
 * terminal and showing device info. It binds and refreshes the device list, and reports
 * reprogramming progress and results.
 */
using System;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IDevicesView : IView<DevicesModel>, IMainPartView
    {
        event EventHandler<ReprogrammingRequestEventArgs> ReprogrammingRequested;

        event EventHandler<ActivateDeviceEventArgs> ActivateDeviceRequested;

        event EventHandler<ActivateDeviceEventArgs> DeviceTerminalRequested;

        event EventHandler<ActivateDeviceEventArgs> DeviceInfoRequested;

        void BindDevicesList();

        void DevicesUpdated();

        /// <summary>
        /// Receives the last used path and returns the chosen reprogramming file as a string.
        /// </summary>
        string GetReprogrammingFile(string lastPath);

        void ShowProgrammingResult(ReprogrammingResultCode result);

        void UpdateReprogrammingProgress(int progress);

        void EnableOperationsOptions(bool enable);

        void ShowTerminalNotSupported();

        void ShowOpenTerminalFailed();

        /// <summary>
        /// Takes the concrete DeviceInfoView type rather than an interface.
        /// </summary>
        void ShowDialog(DeviceInfoView dialogWindow);
    }
}
