/*
 * Result byte of a program data reply: 0 is success, and 1 to 7 are busy or flash error codes.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public enum ProgramDataResultCode
    {
        Success = 0x00,
        FlashBusy = 0x01,
        FlashErrorPGS = 0x02,
        FlashErrorPGP = 0x03,
        FlashErrorPGA = 0x04,
        FlashErrorWRP = 0x05,
        FlashErrorProgram = 0x06,
        FlashErrorOperation = 0x07,
    }
}
