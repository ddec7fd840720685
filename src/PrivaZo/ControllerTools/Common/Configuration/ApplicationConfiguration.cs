using System.Collections.Generic;
using PrivaZo.ControllerTools.Common.LiveData;
using PrivaZo.ControllerTools.Common.Parameters;
using System.Drawing;
using PrivaZo.ControllerTools.DataLogging;

namespace PrivaZo.ControllerTools.Common.Configuration
{
    /// <summary>
    /// A general purpose data structure that holds the configuration for
    /// an application to be dynamically built.  The data structure holds
    /// both the UI structure of the application, in terms of which panels
    /// are included and how they are displayed, as well as the backend
    /// data, like which parameters and live data parameters are available.
    /// </summary>
    public class ApplicationConfiguration
    {
        /// <summary>
        /// Collections and settings objects start non-null, except DataLogging and DeviceMappings,
        /// which stay null until assigned.
        /// </summary>
        public ApplicationConfiguration()
        {
            MetaData = new ConfigurationMetaData();
            Parameters = new List<ParameterCategory>();
            DataPages = new List<DataPage>();
            ConnectionSettings = new ConnectionsConfiguration();
        }

        public string WindowTitle { get; set; }
        public bool EnableLiveData { get; set; }
        public bool EnableMessagesWindow { get; set; }
        public bool EnableParameters { get; set; }
        public bool EnableReprogramming { get; set; }
        public bool EnableDateTime { get; set; }
        public bool EnableFiles { get; set; }
        public bool EnableDataLogging { get; set; }
        public bool EnableMultipleConfigurations { get; set; }

        public ConfigurationMetaData MetaData { get; set; }

        public IList<ParameterCategory> Parameters { get; set; }

        public IList<DataPage> DataPages { get; set; }

        public IList<DataLoggingId> DataLogging { get; set; }

        public Image Logo { get; set; }
        public Color LogoBackColor { get; set; }

        public string TaskbarIconName { get; set; }
        public Icon TaskbarIcon { get; set; }

        public IList<DeviceNameMapping> DeviceMappings { get; set; }

        public ConnectionsConfiguration ConnectionSettings { get; set; }
    }

    /// <summary>
    /// Metadata read from the root element; every field is nullable because each attribute is
    /// optional.
    /// </summary>
    public class ConfigurationMetaData
    {
        public bool HasVersion()
        {
            return Version.HasValue;
        }

        public bool HasName()
        {
            // An empty name still counts as present; only a missing name attribute leaves this
            // null.
            return Name != null;
        }

        public bool HasGeneratedTimestamp()
        {
            return Generated.HasValue;
        }

        /// <summary>
        /// The unique id for this configuration file
        /// </summary>
        public System.Guid? Id { get; set; }

        /// <summary>
        /// A user-friendly name for the configuration file
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The exact date / time when the configuration file was created
        /// </summary>
        public System.DateTime? Generated { get; set; }

        /// <summary>
        /// A user friendly version number of the configuration file
        /// </summary>
        public int? Version { get; set; }
    }

    /// <summary>
    /// USB defaults to on so a configuration that omits connection options can still connect; J1939
    /// defaults to off and Wifi to null.
    /// </summary>
    public class ConnectionsConfiguration
    {
        public ConnectionsConfiguration()
        {
            EnableUsb = true;
        }

        public bool EnableUsb { get; set; }

        public bool EnableJ1939 { get; set; }

        public WifiConnectionSettings Wifi { get; set; }
    }

    /// <summary>
    /// Maps a hardware revision byte to a display name.
    /// </summary>
    public class DeviceNameMapping
    {
        public string Name { get; set; }
        public byte HardwareRevision { get; set; }
    }
}
