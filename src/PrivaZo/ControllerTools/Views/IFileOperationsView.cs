/*
 * File operations page view. It raises requests to list the directory and to remove, upload or
 * download files. It shows operation progress, toggles its controls, and updates when the model
 * changes.
 */
using System;
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IFileOperationsView : IView<FileOperationsModel>, IMainPartView
    {
        event EventHandler DirectoryListRequested;

        event EventHandler FileRemoveRequested;

        event EventHandler FileUploadRequested;

        event EventHandler FileDownloadRequested;

        void UpdateFileOperationProgress(int progress);

        void EnableControls(bool enable);

        void ModelUpdated();
    }
}
