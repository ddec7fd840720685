/*
 * One event log entry: the device address, the time it was logged, the message text and the
 * severity level.
 */
using System;
using PrivaZo.ControllerTools.Common.Device;

namespace PrivaZo.ControllerTools.Models
{
    public class LoggedEvent
    {
        public byte DeviceAddress { get; set; }

        public DateTime Timestamp { get; set; }

        public string Message { get; set; }

        public EventLogLevel Level { get; set; }
    }
}
