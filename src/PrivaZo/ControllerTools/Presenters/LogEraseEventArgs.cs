using System;

namespace PrivaZo.ControllerTools.Presenters
{
    /// <summary>
    /// Carries the erase mode as a string, and the date range for the "dateRange" mode.
    /// </summary>
    public class LogEraseEventArgs : EventArgs
    {
        public string Mode { get; set; }
        public DateTime DateTo { get; set; }
        public DateTime DateFrom { get; set; }
    }


}
