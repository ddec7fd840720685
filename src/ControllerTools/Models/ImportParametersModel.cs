/*
 * Model for the import dialog: file name, current configuration id, the import's nullable id, name
 * and timestamp, and a message list.
 */
using ControllerTools.Common.Parameters;
using System;
using System.Collections.Generic;

namespace ControllerTools.Models
{
    public class ImportParametersModel
    {
        public String FileName { get; set; }
        public Guid CurrentConfiguration { get; set; }
        public Guid? ImportConfiguration { get; set; }
        public String ImportName { get; set; }
        public DateTime? ImportTimestamp { get; set; }
        public IList<String> Messages { get; set; }
    }
}
