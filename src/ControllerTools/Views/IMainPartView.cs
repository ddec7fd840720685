using System;

namespace ControllerTools.Views
{
    /// <summary>
    /// A marker interface used to signal to the MainWindowPresenter that a particular
    /// view needs to be wrapped in a panel and displayed in the MainWindow.
    /// </summary>
    /// <remarks>
    /// UserControl views need to be wrapped in a container before they
    /// can be displayed correctly in the MainWinow.
    /// </remarks>
    public interface IMainPartView : IViewInvoker
    {
        /// <summary>
        /// Raised when the part gains or loses focus in the main window, so a presenter can start
        /// or stop work such as polling.
        /// </summary>
        event EventHandler ViewActivated;
        event EventHandler ViewDeactivated;

        void Activated();
        void Deactivated();
    }
}
