using System;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// This event is signalled when the master connection finds a connected slave connection
    /// over the shared FTDI interface
    /// </summary>
    public class SlaveDiscoveredEventArgs : EventArgs
    {
        /// <summary>
        /// Exposed as the general interface even though the constructor requires a slave
        /// connection.
        /// </summary>
        public readonly IDeviceConnection SlaveConnection;
        public SlaveDiscoveredEventArgs(SlaveDeviceConnection connection)
        {
            SlaveConnection = connection;
        }

    }
}
