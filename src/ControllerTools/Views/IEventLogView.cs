/*
 * Internal view bound to EventLogModel; it raises ClearClicked and exposes RefreshMessages.
 */
using System;
using ControllerTools.Models;
using System.Windows.Forms;
using WinFormsMvp;

namespace ControllerTools.Views
{
    internal interface IEventLogView : IView<EventLogModel>, IMainPartView
    {
        event EventHandler ClearClicked;

        void RefreshMessages();
    }
}
