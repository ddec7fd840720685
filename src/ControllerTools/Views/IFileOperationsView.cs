/*
 * Contract for the file operations view. It raises listing, remove, upload and download requests.
 * It also shows operation progress, toggles its controls and reflects model changes.
 */
using System;
using ControllerTools.Communication;
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IFileOperationsView : IView<FileOperationsModel>, IMainPartView
    {
        event EventHandler DirectoryListRequested;
        event EventHandler FileRemoveRequested;
        event EventHandler FileUploadRequested;
        event EventHandler FileDownloadRequested;

        void UpdateFileOperationProgress(Int32 progress);
        void EnableControls(Boolean enable);
        void ModelUpdated();
    }
}
