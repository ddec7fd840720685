using System;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Represents <see cref="EventArgs"/> for a device selection.
    /// </summary>
    public class DeviceSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the selected row index.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSelectedEventArgs"/> class with the specified index.
        /// </summary>
        /// <param name="index">The selected row index.</param>
        public DeviceSelectedEventArgs(int index)
        {
            // The index is stored as given, with no range check against the device rows.
            this.Index = index;
        }
    }
}
