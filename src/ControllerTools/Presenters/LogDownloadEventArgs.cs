/*
 * Event argument carrying a log download request from the host: source and destination paths, file
 * size and count, output format, date range, log type and whether to export files separately.
 */
using System;

namespace ControllerTools.Presenters
{
    public class LogDownloadEventArgs : EventArgs
    {
        public string FilePathOnHost { get; set; }
        public string FilePathOnDevice { get; set; }
        public uint FileSize { get; set; }
        public string Mode { get; set; }
        public int FileCount { get; set; }
        public string FileDirectory { get; set; }
        public string Format { get; set; }
        public DateTime DateTo { get; set; }
        public DateTime DateFrom { get; set; }
        public string LogType { get; set; }
        public bool ExportSeparate { get; set; }



    }
}
