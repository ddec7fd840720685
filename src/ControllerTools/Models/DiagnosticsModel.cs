/*
 * Model for the diagnostics view: device names as strings and a list of task info entries; both
 * start null.
 */
using System.Collections.Generic;
using ControllerTools.Common.Device;

namespace ControllerTools.Models
{
    public class DiagnosticsModel
    {
        public IList<string> Devices { get; set; }
        public IList<TaskInfo> TaskInfoList { get; set; }

        public DiagnosticsModel()
        {
            
        }
    }
}
