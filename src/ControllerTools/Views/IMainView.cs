using System;
using System.Drawing;
using ControllerTools.Communication;
using ControllerTools.Common.Configuration;
using ControllerTools.Models;
using WinFormsMvp;
using ControllerTools.Presenters;

namespace ControllerTools.Views
{
    /// <summary>
    /// Main window contract, bound to MainWindowConfigurationModel. It raises an event for each
    /// page the user picks and for opening a configuration. It toggles switching, shows
    /// configuration info, refreshes, and updates status and connection text.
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

        void EnableSwitching(Boolean enable);
        void ShowConfigurationInfoView();
        void UpdateView();
        /// <summary>
        /// Takes a KnownColor, the same type StatusMessageChangedEventArgs carries, so model status
        /// colors pass through unchanged.
        /// </summary>
        void UpdateStatusMessage(String message, KnownColor textColor);
        void UpdateCurrentConnection(string description);
    }
}
