using System.Linq;
using System.Text;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// What a controller reported about itself in its device information; a field it did not
    /// send stays null.
    /// </summary>
    public class PelsalixController
    {
        public byte SlaveAddress { get; set; }

        public string SerialNumber { get; set; }

        public uint? SoftwarePartNumber { get; set; }

        public uint? SoftwareVersion { get; set; }

        public byte[] DeviceName { get; set; }

        public byte? HardwareRevision { get; set; }

        public uint? PlatformId { get; set; }

        /// <summary>
        /// The accessories fitted, as the hardware revision tells them.
        /// </summary>
        public AccessoryFlags AccessoryFlags
        {
            get
            {
                switch ((Device.HardwareRevision?)HardwareRevision)
                {
                    case Device.HardwareRevision.RevAYamarPowerline:
                    case Device.HardwareRevision.RevBYamarPowerline:
                        return AccessoryFlags.PowerLineCommunication;
                    case Device.HardwareRevision.RevBMicrochipBluetooth:
                        return AccessoryFlags.Bluetooth;
                    case Device.HardwareRevision.RevBMicrochipWifi:
                        return AccessoryFlags.Wifi;
                    default:
                        return AccessoryFlags.None;
                }
            }
        }

        public bool IsSerialNumberAvailable()
        {
            return !string.IsNullOrEmpty(SerialNumber);
        }

        public bool IsHardwareRevisionAvailable()
        {
            return HardwareRevision.HasValue;
        }

        public bool IsDeviceNameAvailable()
        {
            return DeviceName != null;
        }

        /// <summary>
        /// A name of only zero bytes (or erased, 0xFF) has never been set.
        /// </summary>
        public bool IsDeviceNameSet()
        {
            return IsDeviceNameAvailable() && DeviceName.Any(b => b != 0x00 && b != 0xFF);
        }

        /// <summary>
        /// The name's text up to its first zero byte; empty when it is not set.
        /// </summary>
        public string ExtractDeviceName()
        {
            if (!IsDeviceNameSet())
            {
                return string.Empty;
            }

            var text = Encoding.ASCII.GetString(DeviceName);
            var end = text.IndexOf('\0');
            return end < 0 ? text : text.Substring(0, end);
        }
    }
}
