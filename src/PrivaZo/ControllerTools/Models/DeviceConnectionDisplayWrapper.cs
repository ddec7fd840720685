/*
 * Wraps a device connection and presents its controller details as display strings, with
 * DisplayName attributes supplying the captions. Every getter reads
 * Connection.ControllerInformation at the moment it is called, so the values follow the current
 * controller information rather than a snapshot. Missing values become placeholder constants or
 * empty strings. A static helper labels a connection's type without needing a wrapper.
 */
using System.ComponentModel;
using System.Globalization;
using PrivaZo.ControllerTools.Communication;

namespace PrivaZo.ControllerTools.Models
{
    public class DeviceConnectionDisplayWrapper
    {
        public const string DefaultDeviceName = "Not set";
        public const string NoDeviceName = "Not available";
        public const string NoHardwareRevision = "Not available";

        /// <summary>
        /// Indexed by hardware revision number, so each revision maps to one letter.
        /// </summary>
        public const string HardwareRevisionMap = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public const string NoSerialNumber = "Not set";

        public const string J1939ConnectionType = "J1939";
        public const string WifiConnectionType = "WiFi";
        public const string UsbConnectionType = "USB";

        public const string SlaveConnectionType = "Slave";

        /// <summary>
        /// Tests the connection types in sequence and returns the label of the first match. For
        /// example, a TcpSlaveDeviceConnection yields "WiFi - Slave". Any other type, including a
        /// null connection, yields an empty string because "is" is false for null.
        /// </summary>
        public static string GetConnectionTypeString(IDeviceConnection connection)
        {
            if (connection is J1939Connection)
                return J1939ConnectionType;

            if (connection is UsbDeviceConnection)
                return UsbConnectionType;

            if (connection is UsbSlaveDeviceConnection)
                return string.Format("{0} - {1}", UsbConnectionType, SlaveConnectionType);

            if (connection is TcpSlaveDeviceConnection)
                return string.Format("{0} - {1}", WifiConnectionType, SlaveConnectionType);

            if (connection is TcpDeviceConnection)
                return WifiConnectionType;

            return string.Empty;
        }

        public DeviceConnectionDisplayWrapper(IDeviceConnection connection)
        {
            Connection = connection;
        }

        public IDeviceConnection Connection { get; private set; }

        [DisplayName("Source Address")]
        public string SourceAddress
        {
            get
            {
                // Without controller information, the address is shown as an empty string.
                if (this.Connection.ControllerInformation == null)
                    return "";
                J1939Connection connection = Connection as J1939Connection;
                // Non-J1939 connections show the slave address as a decimal number formatted with
                // the invariant culture.
                if (connection == null)
                    return this.Connection.ControllerInformation.SlaveAddress.ToString(CultureInfo.InvariantCulture);
                // J1939 connections show the destination address as two-digit lowercase hex; for
                // example, 10 becomes "0x0a".
                return string.Format("0x{0:x2}", connection.DestinationAddress);
            }
        }

        [DisplayName("Connection")]
        public string ConnectionType
        {
            get
            {
                // In this property the slave types are tested before the plain USB and TCP types.
                // A slave connection therefore gets the combined label even if its class derives
                // from the plain type.
                if (Connection is J1939Connection)
                    return J1939ConnectionType;

                if (Connection is UsbSlaveDeviceConnection)
                    return string.Format("{0} - {1}", UsbConnectionType, SlaveConnectionType);

                if (Connection is TcpSlaveDeviceConnection)
                    return string.Format("{0} - {1}", WifiConnectionType, SlaveConnectionType);

                if (Connection is UsbDeviceConnection)
                    return UsbConnectionType;

                if (Connection is TcpDeviceConnection)
                    return WifiConnectionType;

                return string.Empty;
            }
        }

        [DisplayName("Serial No")]
        public string SerialNumber
        {
            get
            {
                // Shows the "Not set" placeholder when the controller reports that no serial
                // number is available.
                return Connection.ControllerInformation.IsSerialNumberAvailable()
                    ? Connection.ControllerInformation.SerialNumber
                    : NoSerialNumber;
            }
        }

        [DisplayName("Hardware Rev")]
        public string HardwareRevision
        {
            get
            {
                var displayValue = NoHardwareRevision;

                // The revision number indexes HardwareRevisionMap: 0 gives "A" and 25 gives "Z".
                // Values of 26 or more, or an unavailable revision, leave "Not available".
                if (Connection.ControllerInformation.IsHardwareRevisionAvailable())
                {
                    if (Connection.ControllerInformation.HardwareRevision.Value < HardwareRevisionMap.Length)
                    {
                        displayValue = HardwareRevisionMap.Substring((int) Connection.ControllerInformation.HardwareRevision.Value, 1);
                    }
                }

                return displayValue;
            }
        }

        [DisplayName("Software #")]
        public string SoftwarePartNumber
        {
            get
            {
                // Returns an empty string when no part number is present; otherwise returns the
                // number in invariant-culture decimal.
                if (!Connection.ControllerInformation.SoftwarePartNumber.HasValue)
                {
                    return string.Empty;
                }

                return Connection.ControllerInformation.SoftwarePartNumber.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        [DisplayName("Software Ver")]
        public string SoftwareVersion
        {
            get
            {
                if (!Connection.ControllerInformation.SoftwareVersion.HasValue)
                {
                    return string.Empty;
                }

                // Splits the packed 32-bit version into major, minor and build through
                // FormatVersionNumber.
                return FormatVersionNumber(Connection.ControllerInformation.SoftwareVersion.Value);
            }
        }

        [DisplayName("Name")]
        public string DeviceName
        {
            get
            {
                // The name comes entirely from ExtractDeviceName on the controller information.
                return Connection.ControllerInformation.ExtractDeviceName();
            }
        }

        /// <summary>
        /// BitConverter follows the machine's byte order. On a little-endian machine, the low 16
        /// bits become the build, byte 2 the minor and byte 3 the major. For example, 0x0102000A
        /// gives bytes 0A 00 02 01 and the string "1.2 Build 10".
        /// </summary>
        static string FormatVersionNumber(uint versionNumber)
        {
            var bytes = System.BitConverter.GetBytes(versionNumber);
            
            var build = System.BitConverter.ToUInt16(bytes, 0);
            var minor = bytes[2];
            var major = bytes[3];

            return string.Format("{0}.{1} Build {2}", major, minor, build);
        }
    }
}
