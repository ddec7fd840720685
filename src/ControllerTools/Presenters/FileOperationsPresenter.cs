using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ControllerTools.Common.Configuration;
using ControllerTools.Communication;
using ControllerTools.FileOperations;
using ControllerTools.Models;
using ControllerTools.Views;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;


namespace ControllerTools.Presenters
{
    /// <summary>
    /// FileOperations presenter class
    /// <para>
    /// This class is the presenter component of FileOperations MVP pattern.
    /// This class handle the communication between FileOperations view and model.
    /// </para>
    /// </summary>
    public class FileOperationsPresenter : Presenter<IFileOperationsView>, IMainPartPresenter
    {
        /// <summary>
        /// Taken from application state, not injected; it is cleared on deactivation and read again
        /// on activation or load.
        /// </summary>
        private IDeviceConnection currentConnection;
        private IDeviceRepository deviceRepository;
        private BackgroundWorker worker;
        private readonly IApplicationConfigurationService _configurationService;

        #region Logging
        /// <summary>
        /// The logger is named after the declaring type, so log entries from this presenter show
        /// under "FileOperationsPresenter".
        /// </summary>
        static readonly NLog.Logger Log = NLog.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);
        #endregion Logging

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FileOperationsPresenter" /> class.
        /// </summary>
        /// <param name="view">The view.</param>
        public FileOperationsPresenter(IFileOperationsView view)
            : base(view)
        {
            View.Load += ViewOnLoad;

            view.DirectoryListRequested += ViewOnDirectoryListRequested;
            view.FileRemoveRequested += ViewOnFileRemoveRequested;
            view.FileUploadRequested += ViewOnFileUploadRequested;
            view.FileDownloadRequested += ViewOnFileDownloadRequested;

            view.ViewDeactivated += ViewOnViewDeactivated;
            view.ViewActivated += ViewOnViewActivated;

            // The configuration service is only read here. If it is absent, _configurationService
            // stays null and WorkerOnDoWork will throw when it reads the device address.
            if (PresenterBinder.ApplicationState.HasItem("CurrentConfiguration"))
            {
                _configurationService = PresenterBinder.ApplicationState.GetItem<IApplicationConfigurationService>("CurrentConfiguration");
            }
        }
        #endregion Constructor

        #region Presenter members

        /// <summary>
        /// Activate this presenter instance.
        /// </summary>
        public void Activate()
        {
            // Reads the connection from shared state again each time, so a connection made or
            // dropped while this page was inactive is picked up.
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

        /// <summary>
        /// Deactivate this presenter instance.
        /// </summary>
        public void Deactivate()
        {
        }
        #endregion

        #region Imlementing view event handling methods

        /// <summary>
        /// Views the on view activated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewOnViewActivated(object sender, EventArgs eventArgs)
        {
            // Activation can arrive before ViewOnLoad has created the model. Without this guard,
            // the Files assignment below would throw.
            if (View.Model == null)
                return;

            if (currentConnection == null)
            {
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                {
                    currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
                }
            }

            // With a connection, the listing is refreshed straight away. Without one, the list is
            // emptied so files from an earlier device are not shown.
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

        /// <summary>
        /// The connection is dropped on deactivation so a stale link is not reused.
        /// ViewOnViewActivated looks it up again.
        /// </summary>
        private void ViewOnViewDeactivated(object sender, EventArgs eventArgs)
        {
            currentConnection = null;
        }

        /// <summary>
        /// Views the on load.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            CheckForConnection();

            // The model must exist before any listing runs, because DirectoryListCompleted writes
            // into View.Model.Files.
            View.Model = new FileOperationsModel();
            if (currentConnection == null)
            {
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                {
                    currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
                    if (currentConnection != null)
                        ViewOnDirectoryListRequested(sender, eventArgs);
                }
            }
            else
            {
                ViewOnDirectoryListRequested(sender, eventArgs);
            }
        }

        /// <summary>
        /// Executes the file operation.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="doWorkEventArgs">The do work event arguments.</param>
        private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var fileOpArgs = (FileOperationArguments)doWorkEventArgs.Argument;
            FileService fileOps = null;
            string messageString;

            if (fileOpArgs == null)
                return;

            if (currentConnection == null)
                return;

            // The repository is cached after the first successful lookup. If it cannot be found,
            // nothing runs and the completion handler sees a null Result.
            if (deviceRepository == null)
            {
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnectionRepository"))
                {
                    deviceRepository = PresenterBinder.ApplicationState.GetItem<IDeviceRepository>("ActiveConnectionRepository");
                }

                if (deviceRepository == null)
                {
                    return;
                }
            }

            // The address is narrowed to a byte for the lookup, so only the low 8 bits of
            // CommDeviceID are used. For example, 0x0105 looks up 0x05.
            int addr = _configurationService.GetConfiguration().CommDeviceID;

            var connection = deviceRepository.GetByAddress((byte)addr);
            // When no device has the configured address, the first connection with a non-zero
            // address is used.
            foreach (IDeviceConnection thisConnection in deviceRepository.GetAllConnections())
            {
                if (connection == null && thisConnection.Address != 0x00)
                {
                    connection = thisConnection;
                }
            }

            if (connection == null)
                return;

            fileOps = new FileService(connection);

            if (fileOps == null)
                return;

            // Communication speed change on multiple file operations
            var commSpeedChange = new SpeedChange();

            // Speed changes are applied to currentConnection, while the file transfer itself uses
            // the connection chosen above.
            bool isSpeedUp, isSlowDown;
            // Speed up the communication first
            // isSpeedUp returns true if either speed up or not required (true)
            commSpeedChange.SpeedUp(currentConnection, out isSpeedUp, out isSlowDown);

            // A result where exactly one of the two flags is true counts as a failed speed change.
            // The operation is then abandoned before Initialize, so no file work runs at an
            // uncertain link speed.
            if (!isSpeedUp && isSlowDown || isSpeedUp && !isSlowDown)
            {
                messageString = "The PC failed to change the communication speed." + Environment.NewLine + "Power cycle the display and reconnect USB to continue.";
                View.Invoke(() => { MessageBox.Show(messageString); });
                return;
            }

            try
            {
                // Initialize is called only after the link speed is settled, so the file service
                // starts at the final transfer speed.
                fileOps.Initialize();

                switch (fileOpArgs.Operation)
                {
                    case FileOperation.ListDirectory:
                        doWorkEventArgs.Result = fileOps.ListDirectory();
                        break;

                    case FileOperation.ReadFile:
                        // Receives the worker as sender so the read and write operations can report
                        // progress through ProgressChanged. The argument object is cast to the subtype
                        // matching Operation, and a mismatch throws, which surfaces as e.Error.
                        doWorkEventArgs.Result = fileOps.ReadFile(sender,
                            ((FileReadArguments) fileOpArgs).FilePathOnDevice, ((FileReadArguments)fileOpArgs).FilePathOnHost, ((FileReadArguments)fileOpArgs).FileSize);
                        break;

                    case FileOperation.WriteFile:
                        doWorkEventArgs.Result = fileOps.WriteFile(sender,
                            ((FileWriteArguments)fileOpArgs).FilePathOnDevice, ((FileWriteArguments)fileOpArgs).FilePathOnHost);
                        break;

                    case FileOperation.RemoveFile:
                        doWorkEventArgs.Result = fileOps.RemoveFile(((FileRemoveArguments)fileOpArgs).FilePathOnDevice);
                        break;

                    default:
                        break;
                }
            }
            finally
            {
                // Dispose is called before the speed is restored. Both run even if an operation
                // throws.
                fileOps.Dispose();


                // The speed is lowered back only when SpeedUp reported that a slow-down will be
                // needed. Both flags must come back true for the restore to count as a success.
                if (isSlowDown)
                {
                    bool isSpeedUp2, isSlowDown2;

                    commSpeedChange.SlowDown(currentConnection, out isSpeedUp2, out isSlowDown2);

                    if (!isSlowDown2 || !isSpeedUp2)
                    {
                        messageString = "The PC or Controller failed to change the communication speed." + Environment.NewLine + "Power cycle the display and reconnect USB to continue.";
                        View.Invoke(() => { MessageBox.Show(messageString); });
                    }
                }
            }
        }

        /// <summary>
        /// Reports the file operation progress to the view.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="progressChangedEventArgs">The <see cref="ProgressChangedEventArgs"/> instance containing the event data.</param>
        private void WorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            View.UpdateFileOperationProgress(progressChangedEventArgs.ProgressPercentage);
        }

        /// <summary>
        /// Executes the file operation.
        /// </summary>
        /// <param name="fileOpArgs">The file op arguments.</param>
        /// <returns></returns>
        private bool ExecuteFileOperation(FileOperationArguments fileOpArgs)
        {
            // A new worker is created per operation, and the handlers are attached to this
            // instance only, so completion handlers do not pile up across calls.
            worker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };

            worker.DoWork += WorkerOnDoWork;
            worker.ProgressChanged += WorkerOnProgressChanged;

            switch (fileOpArgs.Operation)
            {
                case FileOperation.ListDirectory:
                    worker.RunWorkerCompleted += DirectoryListCompleted;
                    break;

                case FileOperation.ReadFile:
                case FileOperation.WriteFile:
                case FileOperation.RemoveFile:
                    worker.RunWorkerCompleted += FileOperationCompleted;
                    break;
            }

            // Controls are disabled before the worker starts. The completion handlers turn them
            // back on.
            View.EnableControls(false);

            worker.RunWorkerAsync(fileOpArgs);

            // Pumps the message loop until the worker finishes. This makes the call synchronous
            // for the caller while progress and completion events still reach the UI thread. The
            // callers rely on this to re-enable page switching only after the transfer ends.
            while (worker.IsBusy)
            {
                System.Windows.Forms.Application.DoEvents();
            }

            return true;
        }

        /// <summary>
        /// Views the on directory list requested.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewOnDirectoryListRequested(object sender, EventArgs eventArgs)
        {
            // An empty path asks for the device's default directory listing.
            var directoryArguments = new DirectoryListingArguments()
                                        {
                                            Path = string.Empty
                                        };

            ExecuteFileOperation(directoryArguments);
        }

        /// <summary>
        /// Views the on file remove requested.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewOnFileRemoveRequested(object sender, EventArgs eventArgs)
        {
            var filePath = (eventArgs as FileRemoveEventArgs).FilePath;

            var removeArguments = new FileRemoveArguments()
                                  {

                                  };

            // An empty path is ignored without any message to the user.
            if (string.IsNullOrEmpty(filePath))
                return;

            removeArguments.FilePathOnDevice = filePath;

            ExecuteFileOperation(removeArguments);
        }

        /// <summary>
        /// Views the on file upload requested.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewOnFileUploadRequested(object sender, EventArgs eventArgs)
        {
            string fileName = null;
            var filePath = (eventArgs as FileUploadEventArgs).FilePath;

            var writeArguments = new FileWriteArguments()
                                 {

                                 };

            if (string.IsNullOrEmpty(filePath))
                return;

            fileName = System.IO.Path.GetFileName(filePath);

            // Names longer than 32 characters are refused before any transfer starts. Only the
            // file name, not the directory, is stored on the device.
            if (fileName.Length >32)
            {
                MessageBox.Show(string.Format("{0} is too long. Please contact PELSALIX Electronics for support.", fileName),
                                "Unacceptable file name");
                return;
            }

            writeArguments.FilePathOnDevice = fileName;
            writeArguments.FilePathOnHost = filePath;

            // Add a generic message to the message bus to tell the main presenter that
            // we started transferring a file to the device and disable page switching.
            GenericMessage<bool> message = new GenericMessage<bool>(sender, false);
            // Page switching is blocked for the length of the transfer. The matching re-enable
            // below is reached only because ExecuteFileOperation waits for the worker to finish.
            PresenterBinder.MessageBus.Send(message, MessageTokens.EnableSwitchingPages);

            ExecuteFileOperation(writeArguments);

            message = new GenericMessage<bool>(sender, true);
            PresenterBinder.MessageBus.Send(message, MessageTokens.EnableSwitchingPages);
        }

        /// <summary>
        /// Handles the FileDownloadRequested event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewOnFileDownloadRequested(object sender, EventArgs eventArgs)
        {
            var filePathOnDevice = (eventArgs as FileDownloadEventArgs).FilePathOnDevice;
            var filePathOnHost = (eventArgs as FileDownloadEventArgs).FilePathOnHost;
            var fileSize = (eventArgs as FileDownloadEventArgs).FileSize;
            var fileCreatedTime = (eventArgs as FileDownloadEventArgs).FileCreatedTime;

            var readArguments = new FileReadArguments()
            {

            };

            if (string.IsNullOrEmpty(filePathOnDevice))
                return;

            if (string.IsNullOrEmpty(filePathOnHost))
                return;

            readArguments.FilePathOnDevice = filePathOnDevice;
            readArguments.FilePathOnHost = filePathOnHost;
            // The expected size goes with the read request. The created time is read from the
            // event but not passed on.
            readArguments.FileSize = fileSize;

            // Add a generic message to the message bus to tell the main presenter that
            // we started transferring a file from the device and disable page switching.
            GenericMessage<bool> message = new GenericMessage<bool>(sender, false);
            PresenterBinder.MessageBus.Send(message, MessageTokens.EnableSwitchingPages);

            ExecuteFileOperation(readArguments);

            message = new GenericMessage<bool>(sender, true);
            PresenterBinder.MessageBus.Send(message, MessageTokens.EnableSwitchingPages);
        }

        #endregion Imlementing view event handling methods

        #region Helper methods

        /// <summary>
        /// Handles listing directory operation completion.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void DirectoryListCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            View.EnableControls(true);

            // A null Result means WorkerOnDoWork returned early, for example with no connection or
            // a failed speed change. The current list is then kept unchanged.
            if (e.Cancelled || e.Error != null || e.Result == null)
            {
                Log.Error("Directory Listing job failed.");
                return;
            }

            // Copied into a new list because groupAndSortFiles removes items from the list it is
            // given.
            List<FileOperations.ControllerFileInformation> files =
                new List<FileOperations.ControllerFileInformation>((IList<FileOperations.ControllerFileInformation>)e.Result);

            FileInformation fileInfo = null;

            //group config files, log files and parameter records together
            files = groupAndSortFiles(files);

            if (files != null)
            {
                View.Model.Files = new List<FileInformation>();

                foreach (var file in files)
                {
                    fileInfo = new FileInformation();
                    fileInfo.Name = file.Name;
                    fileInfo.Size = file.Size;
                    fileInfo.Created = ExtractFileDateTimeInformation(file.Date, file.Time);

                    View.Model.Files.Add(fileInfo);
                }
            }

            View.ModelUpdated();
        }

        /// <summary>
        /// Extracts the file date and time information.
        /// </summary>
        /// <returns></returns>
        public static DateTime? ExtractFileDateTimeInformation(ushort date, ushort time)
        {
            DateTime? dateCreated = null;
            int year = 0;
            int day = 0;
            int month = 0;
            int hours = 0;
            int mins = 0;
            int secs = 0;

            if ((date != 0x0000) && (time != 0x0000))
            {
                year = (date >> 9) + 1980;
                month = (date >> 5) & 0x0f;
                day = date & 0x1f;

                hours = time >> 11;
                mins = (time >> 5) & 0x3f;
                // Seconds are stored halved, so the result is always even, from 0 to 62.
                secs = (time & 0x1f) << 1;
                
                try
                {
                    // An out-of-range part, such as month 0 or 13, or 62 seconds, makes the
                    // constructor throw. That case is logged and gives null rather than failing
                    // the whole listing.
                    dateCreated = new DateTime(year, month, day, hours, mins, secs);
                }
                catch (ArgumentOutOfRangeException aooex)
                {
                    Log.Warn("Argument out of range while parsing file date time", aooex);
                }
            }

            return dateCreated;
        }

        private static void sortFilesByNameAscending(List<ControllerFileInformation> files)
        {
            // Uses culture-sensitive string comparison, and is case-sensitive only as far as the
            // current culture's ordering is.
            files.Sort((x, y) => x.Name.CompareTo(y.Name));
        }

        /// <summary>
        /// Splits files by suffix into three groups and sorts each group by name. The order is:
        /// files that are neither .log nor .dl, then .log files, then .dl files. The suffix match
        /// is case-sensitive, and the input list is changed in place.
        /// </summary>
        private static List<ControllerFileInformation> groupAndSortFiles(List<ControllerFileInformation> files)
        {
            List<ControllerFileInformation> sortedFiles = new List<ControllerFileInformation>();

            List<ControllerFileInformation> logFiles = files.Where(file => file.Name.EndsWith(".log")).ToList();
            files.RemoveAll(file => file.Name.EndsWith(".log"));

            //find all parameter records
            List<ControllerFileInformation> parameterRecords = files.Where(file => file.Name.EndsWith(".dl")).ToList();
            files.RemoveAll(file => file.Name.EndsWith(".dl"));

            //anything left over gets treated as a configuration file
            List<ControllerFileInformation> configFiles = files;

            sortFilesByNameAscending(logFiles);
            sortFilesByNameAscending(parameterRecords);
            sortFilesByNameAscending(configFiles);

            sortedFiles.AddRange(configFiles);
            sortedFiles.AddRange(logFiles);
            sortedFiles.AddRange(parameterRecords);

            return sortedFiles;
        }

        /// <summary>
        /// Handles writing/reading operation completion.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void FileOperationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            View.EnableControls(true);

            if (e.Cancelled || e.Error != null)
            {
                Log.Error("File Operation job failed.");
                return;
            }

            // Only a Result of true triggers a refresh of the listing. False, null or a non-bool
            // result leaves the list as it is.
            bool updateFileListing = e.Result is bool && (bool) e.Result;

            if (updateFileListing)
                ViewOnDirectoryListRequested(sender, null);
        }
        #endregion

        private void CheckForConnection()
        {
            if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }
            else
            {
                currentConnection = null;
            }
        }
    }
}
