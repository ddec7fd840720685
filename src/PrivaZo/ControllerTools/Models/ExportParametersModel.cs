/*
 * Holds the export dialog state: the parameters to export, the export name, the target file name
 * and the configuration id.
 */
using System;
using System.Collections.Generic;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Models
{
    public class ExportParametersModel
    {
        public IList<ControllerParameter> Parameters { get; set; }

        public string Name { get; set; }

        public string FileName { get; set; }

        public Guid ConfigurationId { get; set; }
    }
}
