using System;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Interface for the event log view that displays the events that have been
    /// logged for the connections that were detected on the port.
    /// </summary>
    interface IEventLogView : IView<EventLogModel>, IMainPartView
    {
        /// <summary>
        /// Redraws the list after the model's messages change.
        /// </summary>
        void RefreshMessages();
        event EventHandler ClearClicked;
    }
}
