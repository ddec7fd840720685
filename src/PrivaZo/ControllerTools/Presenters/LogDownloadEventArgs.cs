/*
 * Event data for a log download request: host and device file paths, file size and count, a mode
 * and format string, a target directory, and a date range bounded by DateFrom and DateTo.
 */
using System;
using PrivaZo.ControllerTools.Presenters;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Presenters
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
    }
}
