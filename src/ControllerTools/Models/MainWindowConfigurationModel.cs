using ControllerTools.Communication;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ControllerTools.Models
{
    /// <summary>               
    /// Defines the information needed to configure WindForms-MVP based
    /// view.
    /// </summary>
    /// <remarks>
    /// The name of the fields matches the name of the controls and UI
    /// elements in the actual view.
    /// </remarks>
    public class MainWindowConfigurationModel
    {
        /// <summary>
        /// Gets or sets the text for the title bar.
        /// Corresponds to the exe name if omitted.
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// Gets or sets the text in the configuration tooltip.
        /// Corresponds to the product code if omitted.
        /// </summary>
        public String ConfigurationDescription { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Debug Mode ribbon item is visible.
        /// </summary>
        public Boolean EnableDebugMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Reprogramming ribbon item is visible.
        /// </summary>
        public Boolean EnableReprogramming { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Date/Time ribbon item is visible.
        /// </summary>
        public Boolean EnableDateTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Files ribbon item is visible.
        /// </summary>
        public Boolean EnableFiles { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Messages ribbon item is visible.
        /// </summary>
        public Boolean EnableMessages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Parameters ribbon item is visible.
        /// </summary>
        public Boolean EnableParameters { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Data Logging ribbon item is visible.
        /// </summary>
        public Boolean EnableDataLogging { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Controller Diagnostics ribbon item is visible.
        /// </summary>
        public Boolean EnableControllerDiagnostics { get; set; }

        /// <summary>
        /// Gets a value indicating whether the Event Log ribbon item is visible.
        /// </summary>
        /// <value>
        ///   Always <c>true</c>.
        /// </value>
        public bool EnableEventLog { get; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the Live Data panel is displayed.
        /// </summary>
        public Boolean EnableLiveData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Change Configuration ribbon item is visible.
        /// </summary>
        public Boolean EnableChangeConfiguration { get; set; }

        /// <summary>
        /// Gets or set the list of devices to display on initialization.
        /// </summary>
        public IList<IDeviceConnection> Devices { get; set; }

        /// <summary>
        /// Gets or sets the image to display within the application.
        /// </summary>
        public Image LogoImage { get; set; }

        /// <summary>
        /// Gets or sets the background color of the logo.
        /// </summary>
        public Color LogoBackground { get; set; }

        /// <summary>
        /// Gets or sets the icon to be used on the taskbar.
        /// </summary>
        public Icon TaskbarIcon { get; set; }

        /// <summary>
        /// Gets or sets the file name of the icon to be used on the taskbar.
        /// </summary>
        public String TaskbarIconName { get; set; }
    }
} 
