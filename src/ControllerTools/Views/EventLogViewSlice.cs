/*
 * Fixes EventLogModel as the model type for EventLogView.
 */
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public class EventLogViewSlice : MainPartView<EventLogModel>
    {
    }
}
