/*
 * Identifies the hardware platform with a 32-bit unsigned code. Undefined is the all-ones value
 * 0xFFFFFFFF, outside the platform codes 1 to 5.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public enum HardwarePlatform : uint
    {
        FalconController = 0x00000001,
        OrioleController = 0x00000002,
        MerlinLoadCellModule = 0x00000003,
        TestJig = 0x00000004,
        MuxBoard = 0x00000005,
        Undefined = 0xFFFFFFFF,
    }
}
