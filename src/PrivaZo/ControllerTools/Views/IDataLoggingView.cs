/*
 * Data logging page view. It raises download and erase requests, reports download progress,
 * toggles its controls, and updates when the log list changes.
 */
using System;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IDataLoggingView : IView<DataLoggingModel>, IMainPartView
    {
        event EventHandler LogDownload;

        event EventHandler LogErase;

        void UpdateDownloadProgress(int progress);

        void EnableControls(bool enable);

        void LogListUpdated();
    }
}
