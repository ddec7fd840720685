/*
 * Describes a view bound to an open-configuration model that raises open and cancel events.
 */
using System;
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IOpenConfigurationView : IView<OpenConfigurationModel>
    {
        event EventHandler OpenSelected;
        event EventHandler CancelSelected;
        void BindModel();
    }
}
