/*
 * Startup view contract: raises AdvanceConfiguration, updates its status and can be closed.
 */
using System;
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IInitializationView : IView<InitializationModel>
    {
        event EventHandler AdvanceConfiguration;

        void UpdateStatus();
        void Close();
    }
}
