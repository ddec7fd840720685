/*
 * Describes the main window: its title and configuration description, which feature pages are
 * enabled, the known devices, and the logo, background colour and taskbar icon.
 */
using System.Collections.Generic;
using System.Drawing;
using PrivaZo.ControllerTools.Communication;

namespace PrivaZo.ControllerTools.Models
{
    public class MainWindowConfigurationModel
    {
        public string Title { get; set; }

        public string ConfigurationDescription { get; set; }

        public bool EnableDebugMode { get; set; }

        public bool EnableReprogramming { get; set; }

        public bool EnableDateTime { get; set; }

        public bool EnableFiles { get; set; }

        public bool EnableMessages { get; set; }

        /// <summary>
        /// This property has no setter and always returns true, so the event log page cannot be
        /// disabled through this model, unlike the other pages.
        /// </summary>
        public bool EnableEventLog
        {
            get { return true; }
        }

        public bool EnableParameters { get; set; }

        public bool EnableDataLogging { get; set; }

        public bool EnableLiveData { get; set; }

        public bool EnableChangeConfiguration { get; set; }

        public IList<IDeviceConnection> Devices { get; set; }

        public Image LogoImage { get; set; }

        public Color LogoBackground { get; set; }

        public Icon TaskbarIcon { get; set; }

        public string TaskbarIconName { get; set; }
    }
}
