/*
 * Live data view contract: raises PageSelected, binds the page tree and current page, and updates
 * that page.
 */
using System;
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface ILiveDataView : IView<LiveDataPagesModel>, IMainPartView
    {
        event EventHandler PageSelected;

        void BindCurrentPage();
        void BindPagesTree();
        void UpdateCurrentPage();
    }
}
