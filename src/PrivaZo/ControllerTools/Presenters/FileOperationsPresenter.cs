/*
 * Runs the file-operations view for the connected device: listing, uploading, downloading and
 * removing files. The device connection is read from the shared application state under
 * "ActiveConnection" and cached in a field. The cache is cleared when the view is deactivated and
 * read again when it is activated. Each operation runs on a new BackgroundWorker that opens its
 * own FileService over that connection. The UI thread waits by pumping messages, so progress
 * updates reach the view. Two completion handlers re-enable the controls. One turns the device's
 * packed date and time into DateTime values for the file list. The other refreshes the listing
 * after a successful upload, download or remove.
 */
namespace PrivaZo.ControllerTools.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using Communication;
    using FileOperations;
    using Models;
    using NLog;
    using Views;
    using WinFormsMvp;
    using WinFormsMvp.Binder;

    public class FileRemoveEventArgs : EventArgs
    {
        public string FilePath { get; set; }

        public FileRemoveEventArgs()
        {
        }
    }

    public class FileUploadEventArgs : EventArgs
    {
        public string FilePath { get; set; }

        public FileUploadEventArgs()
        {
        }
    }

    /// <summary>
    /// Carries both ends of a download plus the expected size. All three are passed unchanged into
    /// FileReadArguments.
    /// </summary>
    public class FileDownloadEventArgs : EventArgs
    {
        public string FilePathOnHost { get; set; }

        public string FilePathOnDevice { get; set; }

        public uint FileSize { get; set; }

        public FileDownloadEventArgs()
        {
        }
    }

    public class FileOperationsPresenter : Presenter<IFileOperationsView>, IMainPartPresenter
    {
        private static readonly Logger Log = LogManager.GetLogger("FileOperationsPresenter");

        /// <summary>
        /// Cached connection, filled from application state on load, activation and Activate, and
        /// cleared on deactivation. The worker thread reads it when it builds the FileService.
        /// </summary>
        private IDeviceConnection currentConnection;
        /// <summary>
        /// Holds the most recently started worker. Each operation replaces it with a new one, so
        /// handlers are never added twice to the same worker.
        /// </summary>
        private BackgroundWorker worker;

        public FileOperationsPresenter(IFileOperationsView view)
            : base(view)
        {
            view.Load += ViewOnLoad;
            view.DirectoryListRequested += ViewOnDirectoryListRequested;
            view.FileRemoveRequested += ViewOnFileRemoveRequested;
            view.FileUploadRequested += ViewOnFileUploadRequested;
            view.FileDownloadRequested += ViewOnFileDownloadRequested;
            view.ViewDeactivated += ViewOnViewDeactivated;
            view.ViewActivated += ViewOnViewActivated;
        }

        private void ViewOnViewActivated(object sender, EventArgs eventArgs)
        {
            // Activation can fire before Load has created the model. Nothing is done until the
            // model exists.
            if (View.Model == null)
                return;

            if(currentConnection == null && PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }

            if (currentConnection != null)
            {
                View.EnableControls(true);
                ViewOnDirectoryListRequested(this, EventArgs.Empty);
            }
            else
            {
                View.EnableControls(false);
                View.Model.Files = new List<FileInformation>();
                View.ModelUpdated();
            }
        }

        private void ViewOnViewDeactivated(object sender, EventArgs eventArgs)
        {
            // Dropping the cached connection forces the next activation to read it from
            // application state again.
            currentConnection = null;
        }

        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            // CheckForConnection already fills the field from application state. The branch below
            // therefore fetches a listing only when a non-null connection is found.
            CheckForConnection();

            // This is also viewed as an on Activate, but this is the only place in the application where -
            // an active element is the initial view as opposed to a move to.
            View.Model = new FileOperationsModel();

            var goodToFetch = false;
            
            // If presenter has no connection try to get one if one exists.
            if (currentConnection == null)
            {
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                {
                    currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");

                    if (currentConnection != null)
                        goodToFetch = true;
                }
            }
            else
            {
                goodToFetch = true;
            }

            if (goodToFetch)
            {
                // The model was created above on purpose: the listing completion writes into
                // View.Model.Files.
                ViewOnDirectoryListRequested(sender, eventArgs);
            }
        }

        // For all async File Operations ---------------------------
        private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            // Runs on the worker's thread. When the arguments or the connection are missing it
            // returns with Result left null, and so does an unknown operation. The completion
            // handler then receives null.
            var opArgs = (FileOperationArguments)doWorkEventArgs.Argument;
            FileService fileService = null;

            if (opArgs == null)
                return;

            if (currentConnection == null)
                return;

            fileService = new FileService(currentConnection);

            if (fileService == null)
                return;

            fileService.Initialize();

            switch (opArgs.Operation)
            {
                case FileOperation.DirectoryListing:
                    doWorkEventArgs.Result = fileService.ListDirectory();
                    break;
                case FileOperation.OpenFileRead:
                    // The sender here is the BackgroundWorker itself, which is passed into the
                    // read and write calls.
                    doWorkEventArgs.Result = fileService.ReadFile(sender, ((opArgs as FileReadArguments)).FilePathOnDevice, ((opArgs as FileReadArguments)).FilePathOnHost, ((opArgs as FileReadArguments)).FileSize);
                    break;
                case FileOperation.OpenFileWrite:
                    doWorkEventArgs.Result = fileService.WriteFile(sender, ((opArgs as FileWriteArguments)).FilePathOnDevice, ((opArgs as FileWriteArguments)).FilePathOnHost);
                    break;
                case FileOperation.RemoveFile:
                    doWorkEventArgs.Result = fileService.RemoveFile(((opArgs as FileRemoveArguments)).FilePathOnDevice);
                    break;
            }
            
            // The service is created and disposed on every run, so no FileService outlives a
            // single operation.
            fileService.Dispose();
        }

        private void WorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            View.UpdateFileOperationProgress(progressChangedEventArgs.ProgressPercentage);
        }
        
        private bool ExecuteFileOperation(FileOperationArguments fileOpArgs)
        {
            // A new worker per call, with progress reporting enabled so WorkerOnProgressChanged
            // can drive the view's progress display.
            worker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true,
                WorkerReportsProgress = true
            };
            worker.DoWork += WorkerOnDoWork;
            worker.ProgressChanged += WorkerOnProgressChanged;

            // The completion handler depends on the kind of operation: the listing gets its own
            // parser, and the three file transfers share one handler.
            switch (fileOpArgs.Operation)
            {
                case FileOperation.DirectoryListing:
                    worker.RunWorkerCompleted += DirectoryListCompleted;
                    break;
                case FileOperation.OpenFileWrite:
                case FileOperation.OpenFileRead:
                case FileOperation.RemoveFile:
                    worker.RunWorkerCompleted += FileOperationCompleted;
                    break;
            }
            
            // Controls stay disabled until one of the completion handlers re-enables them.
            View.EnableControls(false);

            worker.RunWorkerAsync(fileOpArgs);
            // The caller blocks until the worker finishes, but Application.DoEvents keeps the UI
            // message loop running. Progress and completion callbacks posted to the UI thread are
            // handled during this loop.
            while(worker.IsBusy)
            {
                Application.DoEvents();
            }

            // The result is true on every path. Failures are reported only through the completion
            // handlers and the log.
            return true;
        }

        #region Event Handlers

        private void ViewOnDirectoryListRequested(object sender, EventArgs eventArgs)
        {
            var args = new DirectoryListingArguments();
            // An empty path asks for the device's default directory listing.
            args.Path = string.Empty;
            ExecuteFileOperation(args);
        }

        private void ViewOnFileRemoveRequested(object sender, EventArgs eventArgs)
        {
            var filePath = (eventArgs as FileRemoveEventArgs).FilePath;
            var args = new FileRemoveArguments();

            // A null or empty path is ignored without any message.
            if (string.IsNullOrEmpty(filePath))
                return;

            args.FilePathOnDevice = filePath;
            ExecuteFileOperation(args);
        }

        private void ViewOnFileUploadRequested(object sender, EventArgs eventArgs)
        {
            var fileName = string.Empty;
            var filePath = (eventArgs as FileUploadEventArgs).FilePath;
            var args = new FileWriteArguments();

            if (string.IsNullOrEmpty(filePath))
                return;

            // Only the file name is sent to the device; the host directory is dropped. For
            // example, "C:\data\settings.bin" becomes "settings.bin", 12 characters, which passes
            // the 32-character limit.
            fileName = Path.GetFileName(filePath);
            if (fileName.Length > 32)
            {
                // A message box reports file names longer than 32 characters, and nothing is
                // uploaded.
                MessageBox.Show(string.Format("{0} is too long. Please contact JCA Electronics for support.", fileName), "Unacceptable file name");
                return;
            }

            args.FilePathOnDevice = fileName;
            args.FilePathOnHost = filePath;
            ExecuteFileOperation(args);
        }

        private void ViewOnFileDownloadRequested(object sender, EventArgs eventArgs)
        {
            var filePathOnDevice = (eventArgs as FileDownloadEventArgs).FilePathOnDevice;
            var filePathOnHost = (eventArgs as FileDownloadEventArgs).FilePathOnHost;
            var fileSize = (eventArgs as FileDownloadEventArgs).FileSize;
            var args = new FileReadArguments();

            // Both the device path and the host path are required. If either is empty, the request
            // is dropped silently.
            if (string.IsNullOrEmpty(filePathOnDevice))
                return;

            if (string.IsNullOrEmpty(filePathOnHost))
                return;

            args.FilePathOnDevice = filePathOnDevice;
            args.FilePathOnHost = filePathOnHost;
            args.FileSize = fileSize;
            ExecuteFileOperation(args);
        }

        #endregion

        #region Async Completion Handlers

        private void DirectoryListCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Models.FileInformation model = null;

            int year = 0;
            int mon = 0;
            int day = 0;
            int hour = 0;
            int min = 0;
            int sec = 0;

            // regardless succ/fail re-enable gui
            View.EnableControls(true);

            // When the job fails, the controls are enabled but the previous file list stays in the
            // model.
            if (e.Cancelled || e.Error != null)
            {
                Log.Error("Directory Listing job failed.");
                return;
            }

            // A null result, as returned by an early exit in WorkerOnDoWork, leaves the list
            // unchanged. The view is still refreshed.
            var fileList = (IList<ControllerFileInformation>)e.Result;

            if (fileList != null)
            {
                View.Model.Files = new List<Models.FileInformation>();

                foreach (var fileInfo in fileList)
                {
                    model = new Models.FileInformation();
                    
                    model.Name = fileInfo.Name;
                    model.Size = fileInfo.Size;

                    // Date and Time use the packed DOS/FAT layout. Date holds years since 1980 in
                    // bits 9 and up, the month in bits 5 to 8 and the day in bits 0 to 4. Time
                    // holds the hour in bits 11 and up, minutes in bits 5 to 10 and two-second
                    // units in bits 0 to 4. For example, Time 25000 gives hour 25000>>11 = 12,
                    // minute (25000>>5)&63 = 13 and second (25000&31)*2 = 16. A zero in either
                    // field leaves Created unset.
                    if (fileInfo.Date != 0 && fileInfo.Time != 0)
                    {
                        year = (fileInfo.Date >> 9) + 1980;
                        mon = (int)(fileInfo.Date >> 5) & 15;
                        day = (int)fileInfo.Date & 31;
                        hour = fileInfo.Time >> 11;
                        min = fileInfo.Time >> 5 & 63;
                        // Out-of-range fields make the DateTime constructor throw.
                        sec = (int)(fileInfo.Time & 31) << 1;
                        
                        model.Created = new DateTime(year, mon, day, hour, min, sec);
                    }
                    
                    View.Model.Files.Add(model);
                }
            }

            View.ModelUpdated();
        }

        private void FileOperationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            View.EnableControls(true);

            if (e.Cancelled || e.Error != null)
            {
                Log.Error("File Operation job failed.");
                return;
            }

            // The file service's boolean result tells whether the operation succeeded.
            var success = (bool)e.Result;

            // if successfull - generate a directory list request
            if (success)
            {
                // Refreshes the listing after a successful change. Because this handler runs while
                // the previous call is still pumping messages, the refresh starts a nested worker
                // and replaces the worker field.
                ViewOnDirectoryListRequested(sender, null);
            }
        }

        #endregion

        private void CheckForConnection()
        {
            // Unlike the activation handler, this always overwrites the cached connection,
            // including with null when the key is absent.
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }
            else
            {
                currentConnection = null;
            }
        }

        public void Activate()
        {
            // Only the HasDeviceConnection flag is updated here. Controls and the listing are left
            // as they are.
            CheckForConnection();

            if (currentConnection == null)
            {
                View.Model.HasDeviceConnection = false;
            }
            else
            {
                View.Model.HasDeviceConnection = true;
            }

            View.ModelUpdated();
        }

        public void Deactivate()
        {
        }
    }
}
