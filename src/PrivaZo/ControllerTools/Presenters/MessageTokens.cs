/*
 * Message identifiers covering reprogramming, the status bar, page switching, parameter selection,
 * device polling and changes of the active connection.
 */
namespace PrivaZo.ControllerTools.Presenters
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
        ConnectionManagerStarted
    }
}
