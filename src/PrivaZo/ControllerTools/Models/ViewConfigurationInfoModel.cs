/*
 * Configuration details for the info view. The id and date are nullable so they can be absent.
 */
using System;

namespace PrivaZo.ControllerTools.Models
{
    public class ViewConfigurationInfoModel
    {
        public Guid? Id { get; set; }

        public string Version { get; set; }

        public string Name { get; set; }

        public DateTime? Date { get; set; }

        public string ApplicationVersion { get; set; }
    }
}
