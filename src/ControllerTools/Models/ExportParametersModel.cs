/*
 * Model for the export dialog: the parameters to export, a name, the target file name and a
 * configuration id.
 */
using ControllerTools.Common.Parameters;
using System;
using System.Collections.Generic;

namespace ControllerTools.Models
{
    public class ExportParametersModel
    {
        public IList<ControllerParameter> Parameters { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        public Guid ConfigurationId { get; set; }
    }
}
