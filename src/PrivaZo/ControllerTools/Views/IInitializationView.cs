using System;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Splash view whose progress is updated step by step during startup.
    /// </summary>
    public interface IInitializationView : IView<InitializationModel>
    {
        /// <summary>
        /// Hook to end the initializing application services (while presenter the is configuring tool parts)
        /// and advance progress to loading the configuration.
        /// </summary>
        event EventHandler AdvanceConfiguration;

        void UpdateStatus();

        void Close();
    }
}
