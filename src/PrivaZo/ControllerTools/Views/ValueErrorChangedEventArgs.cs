using System;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Carries the new error state of an editing control's value.
    /// </summary>
    public class ValueErrorChangedEventArgs : EventArgs
    {
        public ValueErrorChangedEventArgs(bool valueError)
        {
            ValueError = valueError;
        }

        public bool ValueError { get; private set; }
    }
}
