/*
 * Contract for the data logging view. It raises download, cancel, erase and parse requests.
 * Callers report download, decoding and CSV progress through it, clear progress, toggle controls
 * and the stop button, and signal option or log list changes.
 */
using System;
using WinFormsMvp;
using ControllerTools.Models;

namespace ControllerTools.Views
{
    public interface IDataLoggingView : IView<DataLoggingModel>, IMainPartView
    {
        event EventHandler LogDownload;
        event EventHandler LogCancel;
        event EventHandler LogErase;
        event EventHandler LogParse;

        void UpdateDownloadProgress(int progress);
        void UpdateDownloadingFileProgress(int currentFileIndex, int totalFileCount);
        void UpdateDecodingFileProgress(int currentFileIndex, int totalFileCount);
        void UpdateCsvFileProgress(string message, int progress);
        void ClearFileProgress();
        void EnableControls(bool enable);
        void EnableDownloadStopButton(bool enable);
        void ViewOptionsUpdated();
        void LogListUpdated();
    }
}
