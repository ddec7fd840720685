/*
 * Lists the tool's operations, namely polling, reprogramming, parameter reads and writes, and
 * device info, plus Dormant.
 */
namespace PrivaZo.ControllerTools.Presenters
{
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
}
