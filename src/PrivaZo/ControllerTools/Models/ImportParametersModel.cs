/*
 * Holds the import dialog state: the chosen file, the current configuration id, and the file's
 * configuration id, name and timestamp. Those three file values are nullable so they can be
 * absent. It also holds the messages to show.
 */
using System;
using System.Collections.Generic;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Models
{
    public class ImportParametersModel
    {
        public string FileName { get; set; }

        public Guid CurrentConfiguration { get; set; }

        public Guid? ImportConfiguration { get; set; }

        public string ImportName { get; set; }

        public DateTime? ImportTimestamp { get; set; }

        public IList<string> Messages { get; set; }
    }
}
