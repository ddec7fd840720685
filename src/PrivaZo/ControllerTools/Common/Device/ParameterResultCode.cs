/*
 * Named values for a per-parameter result byte, numbered from 0 Okay to 5 IncorrectFormat.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public enum ParameterResultCode
    {
        Okay = 0x00,
        Error = 0x01,
        InvalidParameter = 0x02,
        OutOfRange = 0x03,
        AccessDenied = 0x04,
        IncorrectFormat = 0x05
    }
}
