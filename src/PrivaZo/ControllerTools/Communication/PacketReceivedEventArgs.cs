using System;
using PrivaZo.ControllerTools.Common.Device;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// These event arguments will pass the received packet that was
    /// received by the connection.
    /// </summary>
    public class PacketReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The field is read-only, but the packet object itself is shared with every subscriber.
        /// </summary>
        public readonly ReceivedPacket ReceivedPacket;
        public PacketReceivedEventArgs(ReceivedPacket p)
        {
            ReceivedPacket = p;
        }
    }

    /// <summary>
    /// These event arguments will pass event log information
    /// received from the device if it supports logging at the EventLog
    /// packet level.
    /// </summary>
    public class DebugMessageReceivedEventArgs : EventArgs
    {
        public readonly DateTime Timestamp;
        /// <summary>
        /// Level is mutable, unlike the other fields.
        /// </summary>
        public Common.Device.EventLogLevel Level;
        public readonly string Message;
        public DebugMessageReceivedEventArgs(Common.Device.EventLogLevel logLevel, string message)
        {
            // The timestamp is the local time at which the arguments were created, not the
            // device's time.
            Timestamp = DateTime.Now;
            Level = logLevel;
            Message = message;
        }

    }
}
