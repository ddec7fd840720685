using System;

namespace PrivaZo.ControllerTools.Presenters
{
    /// <summary>
    /// Carries only the erase mode as a string.
    /// </summary>
    public class LogEraseEventArgs : EventArgs
    {
        public string Mode { get; set; }
    }


}
