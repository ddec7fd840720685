/*
 * Open-configuration dialog that binds its model and raises open or cancel events.
 */
using System;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IOpenConfigurationView : IView<OpenConfigurationModel>
    {
        void BindModel();

        event EventHandler OpenSelected;

        event EventHandler CancelSelected;
    }
}
