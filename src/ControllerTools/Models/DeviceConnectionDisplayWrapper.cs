/*
 * Wraps one device connection so it can be shown as a row of text columns, with each column named
 * by its DisplayName attribute. Each property reads Connection.ControllerInformation when it is
 * read, so values follow the connection. The exception is the software-name table, which is loaded
 * from a JSON file on first use and then kept. Slave devices are held as further wrappers, and
 * DeviceList flattens this wrapper and its slaves into one list. Properties that read controller
 * information assume it is not null; only SourceAddress checks for that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using ControllerTools.Common.Device;
using ControllerTools.Communication;
using Newtonsoft.Json;

namespace ControllerTools.Models
{
    public class DeviceConnectionDisplayWrapper
    {

        public IDeviceConnection Connection { get; private set; }
        public const string DefaultDeviceName = "Not set";

        public const string NoDeviceName = "Not available";
        public const string NoHardwareRevision = "Not available";
        /// <summary>
        /// Letters indexed by hardware revision number: revision 0 shows "A" and revision 2 shows
        /// "C"; revision 26 and above have no letter.
        /// </summary>
        public const string HardwareRevisionMap = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        public const string NoSerialNumber = "Not set";
        public const string NoSoftwareName = "Not available";
        /// <summary>
        /// Part-number-to-name table; null until SoftwareName first loads it.
        /// </summary>
        public List<SoftwareInfo> SoftwareNames;
        /// <summary>
        /// Slave devices reached through this connection; the first entry decides the HasController
        /// text.
        /// </summary>
        private List<DeviceConnectionDisplayWrapper> slavelist=new List<DeviceConnectionDisplayWrapper>();



        /// <summary>
        /// One JSON entry; name and partNumber are filled from the file by property name, and
        /// partNumber is held as text.
        /// </summary>
        public class SoftwareInfo
        {
            public string name { get; set; }
            public string partNumber { get; set; }
        }

        [DisplayName("Source Address")]
        public string SourceAddress
        {
            get
            {
                // Without controller information there is no address to show, so the column stays
                // blank.
                if (Connection.ControllerInformation == null)
                {
                    return string.Empty;
                }

                // J1939 connections show the destination address as two lowercase hex digits, so
                // 31 gives "0x1f"; other connections show the slave address in invariant decimal.
                J1939Connection j1939 = Connection as J1939Connection;
                return j1939 == null ? Connection.ControllerInformation.SlaveAddress.ToString(CultureInfo.InvariantCulture) : string.Format("0x{0:x2}", j1939.DestinationAddress);
            }
        }

        [DisplayName("HasController")]
        public string HasController
        {
            // Strips every '\0' and the surrounding whitespace from the first slave's serial
            // number, so "AB12\0\0" becomes "Connected AB12".
            get { if (slavelist.Count == 0) return "Not Connected"; return "Connected " + slavelist[0].SerialNumber.Replace("\0", string.Empty).Trim(); }
        }

        [DisplayName("Connection")]
        public string ConnectionType
        {
            get
            {
                // The first matching type wins; a connection of no listed type gives an empty
                // string.
                if (Connection is J1939Connection)
                {
                    return J1939ConnectionType;
                }

                if (Connection is UsbSlaveDeviceConnection)
                {
                    return String.Format("{0} - {1}", UsbConnectionType, SlaveConnectionType);
                }

                if (Connection is TcpSlaveDeviceConnection)
                {
                    return String.Format("{0} - {1}", WifiConnectionType, SlaveConnectionType);
                }

                if (Connection is UsbDeviceConnection)
                {
                    return UsbConnectionType;
                }

                if (Connection is TcpDeviceConnection)
                {
                    return WifiConnectionType;
                }

                return string.Empty;
            }
        }

        public const string J1939ConnectionType = "J1939";
        public const string WifiConnectionType = "WiFi";
        public const string UsbConnectionType = "USB";
        public const string SlaveConnectionType = "Slave";

        [DisplayName("Serial No")]
        public string SerialNumber
        {
            get
            {
                // Falls back to "Not set" when the controller reports no serial number.
                return Connection.ControllerInformation.IsSerialNumberAvailable() ? Connection.ControllerInformation.SerialNumber : NoSerialNumber;
            }
        }

        [DisplayName("Hardware Platform")]
        public string Platform
        {
            get
            {
                string platformString = NoDeviceName;
                // A null ID and an ID with no defined enum member both leave "Not available"; the
                // IsDefined check guards the cast.
                if (Connection.ControllerInformation.PlatformId != null && Enum.IsDefined(typeof(HardwarePlatform), Connection.ControllerInformation.PlatformId))
                {
                    platformString = FormatPlatform((HardwarePlatform)Connection.ControllerInformation.PlatformId.Value);
                }

                return platformString;
            }
        }

        [DisplayName("Hardware Rev")]
        public string HardwareRevision
        {
            get
            {
                string revision = NoHardwareRevision;
                if (Connection.ControllerInformation.IsHardwareRevisionAvailable())
                {
                    // Only revisions below 26 get a letter, for example 3 gives "D"; higher values
                    // keep "Not available".
                    if (Connection.ControllerInformation.HardwareRevision.Value < HardwareRevisionMap.Length)
                    {
                        revision = HardwareRevisionMap.Substring((int)Connection.ControllerInformation.HardwareRevision.Value, 1);
                    }
                }

                return revision;
            }
        }

        [DisplayName("Software Name")]
        public string SoftwareName
        {
            get
            {
                string name = NoSoftwareName;
                if (SoftwareNames == null)
                {
                    // A relative path, resolved against the process's current working directory.
                    String fileName = @"SoftwareNames.json";
                    try
                    {
                        var jsonString = File.ReadAllText(fileName);
                        SoftwareNames = JsonConvert.DeserializeObject<List<SoftwareInfo>>(jsonString);
                    }
                    catch (FileNotFoundException)
                    {
                        // A missing file leaves an empty list so later reads do not retry the
                        // file; other I/O or JSON errors propagate to the caller. If the JSON
                        // deserializes to null, the table stays null and is reloaded on the next
                        // read.
                        SoftwareNames = new List<SoftwareInfo>();
                    }                    
                }

                if (Connection.ControllerInformation.SoftwarePartNumber != null && SoftwareNames != null)
                {
                    // The part number is compared as invariant decimal text and the first matching
                    // entry wins; with no match the result stays "Not available".
                    SoftwareInfo info = SoftwareNames.Find(x => x.partNumber == Connection.ControllerInformation.SoftwarePartNumber.Value.ToString(CultureInfo.InvariantCulture));
                    if (info != null)
                    {
                        name = info.name;
                    }
                }

                return name;
            }
        }

        [DisplayName("Software #")]
        public string SoftwarePartNumber
        {
            get
            {
                // Empty when the controller reports no part number.
                return Connection.ControllerInformation.SoftwarePartNumber == null ? string.Empty : Connection.ControllerInformation.SoftwarePartNumber.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        [DisplayName("Software Ver")]
        public string SoftwareVersion
        {
            get
            {
                // Empty when the controller reports no version; otherwise it is split into major,
                // minor and build by FormatVersionNumber.
                return Connection.ControllerInformation.SoftwareVersion == null ? string.Empty : FormatVersionNumber(Connection.ControllerInformation.SoftwareVersion.Value);
            }
        }

        [DisplayName("Name")]
        public string DeviceName
        {
            get
            {
                return Connection.ControllerInformation.ExtractDeviceName();
            }
        }

        /// <summary>
        /// Set only by the constructor; the single-argument constructor makes it true.
        /// </summary>
        public bool isvisible { get; private set; }

        public DeviceConnectionDisplayWrapper(IDeviceConnection connection)
            :
                this(connection, true)
        { }

        public DeviceConnectionDisplayWrapper(IDeviceConnection connection,bool isvisible)
        {
            Connection = connection;
            this.isvisible = isvisible;
        }

        /// <summary>
        /// Static form of the connection-type text for callers that hold a connection but no
        /// wrapper.
        /// </summary>
        public static string GetConnectionTypeString(IDeviceConnection connection)
        {
            if (connection is J1939Connection)
            {
                return J1939ConnectionType;
            }

            if (connection is UsbDeviceConnection)
            {
                return UsbConnectionType;
            }

            if (connection is UsbSlaveDeviceConnection)
            {
                return String.Format("{0} - {1}", UsbConnectionType, SlaveConnectionType);
            }

            if (connection is TcpSlaveDeviceConnection)
            {
                return String.Format("{0} - {1}", WifiConnectionType, SlaveConnectionType);
            }

            if (connection is TcpDeviceConnection)
            {
                return WifiConnectionType;
            }


            return string.Empty;
        }

        private static string FormatVersionNumber(uint versionNumber)
        {
            // BitConverter gives the machine's byte order. On little-endian machines 0x0102000A
            // yields bytes 0A 00 02 01, and the method returns "1.2 Build 10": the top byte is
            // major, the next byte is minor and the low 16 bits are the build.
            byte[] c = BitConverter.GetBytes(versionNumber);
            UInt16 buildnumer = BitConverter.ToUInt16(c, 0);
            byte build3 = c[2];
            byte build4 = c[3];
            return string.Format("{0}.{1} Build {2}",build4,build3,buildnumer);
        }

        /// <summary>
        /// Gives display text for each listed platform and "Unknown" for any value without a case.
        /// </summary>
        private string FormatPlatform(HardwarePlatform platform)
        {
            switch (platform)
            {
                case HardwarePlatform.Falcon:
                    return "Falcon Controller";
                case HardwarePlatform.LoadCell:
                    return "Oriole Controller";
                case HardwarePlatform.Merlin:
                    return "Merlin Load Cell Interface Module";
                case HardwarePlatform.TestJig:
                    return "PELSALIX Test Jig";
                case HardwarePlatform.AteMux:
                    return "PELSALIX ATE Mux Board";
                case HardwarePlatform.Thrasher:
                    return "Thrasher";
                case HardwarePlatform.Robin:
                    return "Robin Controller";
                case HardwarePlatform.Undefined:
                    return "Undefined";
            }

            return "Unknown";
        }


        public List<DeviceConnectionDisplayWrapper> Slavelist
        {
            get { return slavelist; }
            // Replaces the whole list; HasController and DeviceList read whichever list is
            // current.
            set { slavelist = value; }
        }

        public List<DeviceConnectionDisplayWrapper> DeviceList
        {
            // Builds a new list on each read, with this wrapper first and then the slaves, so
            // changing the returned list does not change Slavelist.
            get { var devlist= new List<DeviceConnectionDisplayWrapper>{this};devlist.AddRange(slavelist);return devlist; }
        }
    }
}
