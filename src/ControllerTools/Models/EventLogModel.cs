/*
 * LoggedEvent records one message with its device address, time and level. EventLogModel holds the
 * known connections, the selected one, and a bindable message list.
 */
using ControllerTools.Communication;
using ControllerTools.Common.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ControllerTools.Models
{
    public class LoggedEvent
    {
        /// <summary>
        /// A Byte, so addresses range from 0 to 255.
        /// </summary>
        public Byte DeviceAddress        { get; set; }
        public DateTime Timestamp        { get; set; }
        public String Message            { get; set; }
        public EventLogLevel Level       { get; set; }
    }

    public class EventLogModel
    {
        public IDeviceConnection ActiveConnection { get; set; }
        public IList<IDeviceConnection> Connections { get; set; }
        public IBindingList Messages { get; set; }

        public EventLogModel()
        {
            ActiveConnection = null;
            Connections = new List<IDeviceConnection>();
            // Typed as IBindingList so bound controls are told of list changes; this instance
            // holds LoggedEvent items.
            Messages = new BindingList<LoggedEvent>();
        }
    }
}
