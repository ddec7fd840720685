/*
 * Fields for the configuration info view; Id and Date are nullable, so either may be absent.
 */
using System;

namespace ControllerTools.Models
{
    public class ViewConfigurationInfoModel
    {
        public Guid? Id { get; set; }
        public String Version { get; set; }
        public String Name { get; set; }
        public DateTime? Date { get; set; }
        public String ApplicationVersion { get; set; }
    }
}
