/*
 * Holds the event log page state. The constructor starts with no active connection, an empty
 * connection list and an empty BindingList of LoggedEvent. The BindingList raises ListChanged, so
 * bound controls see entries as they are added.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PrivaZo.ControllerTools.Communication;

namespace PrivaZo.ControllerTools.Models
{
    public class EventLogModel
    {
        public EventLogModel()
        {
            ActiveConnection = null;
            Connections = new List<IDeviceConnection>();
            Messages = new BindingList<LoggedEvent>();
        }

        public IDeviceConnection ActiveConnection { get; set; }

        public IList<IDeviceConnection> Connections { get; set; }

        public IBindingList Messages { get; set; }
    }
}
