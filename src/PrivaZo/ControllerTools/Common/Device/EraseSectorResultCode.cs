/*
 * Outcome of a sector erase; SectorEraseResultParser casts the reply's first payload byte to this
 * type.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public enum EraseSectorResultCode
    {
        Success = 0x00,
        Failed = 0x01,
    }
}
