/*
 * Result byte of a program-done reply: success, CRC failure or wrong hardware platform.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public enum ProgramDoneResultCode
    {
        Success = 0x00,
        CrcFailed = 0x01,
        HardwarePlatformWrong = 0x02,
    }
}
