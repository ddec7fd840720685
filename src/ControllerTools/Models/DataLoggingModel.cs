/*
 * Plain data holder: public list fields for file information and log-type names, which start out
 * null, plus settable properties for a device connection, logging options and parameter
 * categories.
 */
using System.Collections.Generic;
using ControllerTools.Common.Parameters;
using ControllerTools.Communication;
using ControllerTools.DataLogging;

namespace ControllerTools.Models
{
    public class DataLoggingModel
    {
        public List<FileInformation> Files;
        public List<FileInformation> LogFiles;
        public List<FileInformation> DownloadedLogFiles;
        public List<string> DownloadLogTypes;
        public List<string> EraseLogTypes;
        public IDeviceConnection Connection { get; set; }
        public IList<DataLoggingId> LogOptions { get; set; }
        public IList<ParameterCategory> parameterNames { get; set; }
    }
}
