/*
 * Event argument carrying a log erase request: erase mode, log type and date range.
 */
using System;

namespace ControllerTools.Presenters
{
    public class LogEraseEventArgs : EventArgs
    {
        public string Mode { get; set; }
        public DateTime DateTo { get; set; }
        public DateTime DateFrom { get; set; }
        public string LogType { get; set; }
    }
}
