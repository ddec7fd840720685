/*
 * MessageTokens names notifications about reprogramming, polling, parameter selection and
 * connection changes. ToolsOperations names the tool's current activity. IMainPartPresenter is the
 * activate and deactivate contract.
 */
using ControllerTools.Common.Device;
using ControllerTools.Communication;

namespace ControllerTools.Presenters
{
    public enum MessageTokens
    {
        ReprogrammingStarted,
        ReprogrammingCompleted,
        UpdateStatusBar,
        EnableSwitchingPages,
        ParameterSelected,
        ParameterUnselected,
        DevicePollingStarted,
        DevicePollingCompleted,
        DevicePollingStopped,
        ControlDevicePolling,
        ActiveConnectionChanged,
        ConnectionManagerStarted,
    }

    /// <summary>
    /// Dormant is the first member, so a default ToolsOperations value is Dormant.
    /// </summary>
    public enum ToolsOperations
    {
        Dormant,
        DevicePolling,
        Reprogramming,
        WritingParameters,
        ReadingParameters,
        SettingParameters,
        ViewDeviceInfo
    }

    public interface IMainPartPresenter
    {
        void Activate();
        void Deactivate();
    }
}
