/*
 * Holds the open-configuration dialog state: the chosen path, the list of available
 * configurations, and whether to use the choice as the default. That flag starts true.
 */
using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Models
{
    public class OpenConfigurationModel
    {
        public OpenConfigurationModel()
        {
            this.UseAsDefaultConfiguration = true;
        }

        public string SelectedPath { get; set; }

        public IList<string> AvailableConfigurations { get; set; }

        public bool UseAsDefaultConfiguration { get; set; }
    }
}
