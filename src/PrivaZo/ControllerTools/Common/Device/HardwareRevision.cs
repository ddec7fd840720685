/*
 * Numbered hardware revisions, each pairing a board revision with its communication option.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public enum HardwareRevision
    {
        RevAYamarPowerline = 0x00,
        RevBNoCommunication = 0x01,
        RevBMicrochipBluetooth = 0x02,
        RevBYamarPowerline = 0x03,
        RevBMicrochipWifi = 0x04,
    }
}
