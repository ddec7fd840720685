/*
 * Event argument for a log parse: output format, host input files, output directory and file name.
 */
using System;

namespace PrivaZo.ControllerTools.Presenters
{
    public class LogParseEventArgs : EventArgs
    {
        public string Format { get; set; }
        public string[] FilePathsOnHost { get; set; }
        public string FileDirectory { get; set; }
        public string SaveFileName { get; set; }
    }
}
