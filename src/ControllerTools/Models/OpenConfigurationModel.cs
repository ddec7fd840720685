using System;
using System.Collections.Generic;

namespace ControllerTools.Models
{
    /// <summary>
    /// UseAsDefaultConfiguration starts true, so the chosen file also becomes the launch
    /// configuration unless the user clears it.
    /// </summary>
    public class OpenConfigurationModel
    {
        public string SelectedPath { get; set; }
        public IList<string> AvailableConfigurations { get; set; }
        public Boolean UseAsDefaultConfiguration { get; set; }

        /// <summary>
        /// Initializes a new instance of the OpenConfigurationModel by providing a default value
        /// for setting the selected configuration file as the current configuration file.
        /// </summary>
        public OpenConfigurationModel()
        {
            UseAsDefaultConfiguration = true;
        }
    }
}
