using System;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Interface for the view that will display the live data received from the controller
    /// to the user in a group a parameters that can be easily distinguished from one another.
    /// </summary>
    public interface ILiveDataView : IView<LiveDataPagesModel>, IMainPartView
    {
        /// <summary>
        /// Raised when the user picks a page; the presenter then rebinds it and polls its values.
        /// </summary>
        event EventHandler PageSelected;

        void BindCurrentPage();

        void BindPagesTree();

        void UpdateCurrentPage();
    }
}
