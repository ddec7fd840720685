/*
 * Outcome of a connect request: success, or the key check failed.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public enum ConnectResultCode
    {
        Success = 0x00,
        KeyValidationFailed = 0x01,
    }
}
