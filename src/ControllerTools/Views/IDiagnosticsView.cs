/*
 * View bound to DiagnosticsModel; it raises DeviceSelected and exposes ModelUpdated.
 */
using System;
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IDiagnosticsView : IView<DiagnosticsModel>, IMainPartView
    {
        event EventHandler<DeviceSelectedEventArgs> DeviceSelected;

        void ModelUpdated();
    }
}
