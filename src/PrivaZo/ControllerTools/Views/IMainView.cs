using System;
using System.Drawing;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Main window: page switching events, status bar and the current connection label.
    /// </summary>
    public interface IMainView : IView<MainWindowConfigurationModel>
    {
        event EventHandler ViewDevicesSelected;

        event EventHandler ViewReprogrammingSelected;

        event EventHandler ViewParametersSelected;

        event EventHandler ViewDateTimeSelected;

        event EventHandler ViewMessagesSelected;

        event EventHandler ViewLiveDataSelected;

        event EventHandler ViewDataLoggingSelected;

        event EventHandler ViewConfigurationInfoSelected;

        event EventHandler OpenConfiguration;

        /// <summary>
        /// Turned off during long operations so the user cannot change pages.
        /// </summary>
        void EnableSwitching(bool enable);

        void ShowConfigurationInfoView();

        void UpdateView();

        /// <summary>
        /// Updates the status bar text.
        /// </summary>
        /// <param name="message">The status message to display.</param>
        /// <param name="textColor">The color to use.</param>
        void UpdateStatusMessage(string message, KnownColor textColor);

        /// <summary>
        /// Indicates the name of the device that the tool is connected to.
        /// </summary>
        /// <param name="description">The description to display.</param>
        void UpdateCurrentConnection(string description);
    }
}
