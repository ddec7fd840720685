/*
 * Holds the data logging page state: the connection, channel and parameter lists, and three file
 * lists. There is no constructor, so every list starts null until something assigns it.
 */
using System.Collections.Generic;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.DataLogging;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Models
{
    public class DataLoggingModel
    {
        public IDeviceConnection Connection { get; set; }

        public IList<DataLoggingId> channelNames { get; set; }

        public IList<ParameterCategory> parameterNames { get; set; }

        public List<FileInformation> Files;

        public List<FileInformation> LogFiles;

        public List<FileInformation> DownloadedLogFiles;
    }
}
