/*
 * Bundles what one read of a parameter file yields: its header, its parameter entries and its
 * processing messages.
 */
namespace PrivaZo.ControllerTools.Parameters {
    using System.Collections.Generic;

    public class ParameterFile {
        public IList<ParameterFileUnit> Items         { get; set; }

        public IList<string>            Messages      { get; set; }

        public ParameterFileHeaderData Header { get; set; }
    }
}
