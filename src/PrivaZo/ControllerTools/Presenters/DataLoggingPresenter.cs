/*
 * Lists, downloads and erases data log files on a connected controller. Every device action goes
 * through ExecuteFileOperation, which runs a BackgroundWorker and pumps the UI message loop until
 * the worker is done, so the handlers run step by step. UpdateLogList asks for a directory
 * listing, and DirectoryListCompleted turns the raw entries into View.Model.Files. UpdateLogList
 * then filters those to .dl and .hs files, sorted newest first, into LogFiles. Download and erase
 * pick their files by index from LogFiles. The connection is taken from the application state item
 * "ActiveConnection".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.DataLogging;
using PrivaZo.ControllerTools.FileOperations;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Views;
using ProtogenPortable;
using WinFormsMvp;
using WinFormsMvp.Binder;

namespace PrivaZo.ControllerTools.Presenters
{
	public class DataLoggingPresenter : Presenter<IDataLoggingView>
	{
		/// <summary>
		/// Once taken from application state, this connection is kept. While it is null,
		/// WorkerOnDoWork returns without doing any operation.
		/// </summary>
		private IDeviceConnection currentConnection;

		private readonly IApplicationConfigurationService _configurationService;

		/// <summary>
		/// Replaced on each ExecuteFileOperation call. Only one worker runs at a time, because the
		/// caller waits for it to finish.
		/// </summary>
		private BackgroundWorker worker;

		public DataLoggingPresenter(IDataLoggingView view, IApplicationConfigurationService configurationService) : base(view)
		{
			this._configurationService = configurationService;

			View.Load += this.ViewOnLoad;
			View.LogDownload += this.ViewOnDownload;
			View.LogErase += this.ViewOnErase;

            View.ViewActivated += this.ViewOnViewActivated;
		}

	    private void ViewOnErase(object sender, EventArgs eventArgs)
	    {
	        // Any mode not listed below leaves the count at zero and so erases nothing, but the
	        // message box and list refresh still run.
	        string methodToUse = (eventArgs as LogEraseEventArgs).Mode;

	        int numberOfFilesToErase = 0;

	        List<FileInformation> filesToErase = new List<FileInformation>();

            switch (methodToUse)
	        {
	            case "allLogs":
	                numberOfFilesToErase = View.Model.LogFiles.Count;
	                filesToErase = View.Model.LogFiles;
	                break;
                case "onlyDownloaded":
	                numberOfFilesToErase = View.Model.DownloadedLogFiles.Count;
	                filesToErase = View.Model.DownloadedLogFiles;
	                break;
                case "dateRange":
	                int first;
	                int end;
	                SelectDateRange((eventArgs as LogEraseEventArgs).DateFrom, (eventArgs as LogEraseEventArgs).DateTo, out first, out end);
	                // end is one past the last index, so Take(end - first) takes exactly the
	                // range. With no match, first is Int32.MaxValue and end is 0, so nothing is
	                // taken.
	                filesToErase = View.Model.LogFiles.Skip(first).Take(end - first).ToList();
	                numberOfFilesToErase = filesToErase.Count;
	                break;
	            default:
	                break;
	        }

	        // Each file is removed by its name on the device, one background operation after
	        // another.
	        for (int i = 0; i < numberOfFilesToErase; i++)
	        {
	            var currentFileEraseArg = new FileRemoveArguments();
	            currentFileEraseArg.FilePathOnDevice = filesToErase.ElementAt(i).Name;

	            ExecuteFileOperation(currentFileEraseArg);
	        }

	        MessageBox.Show("Files Erased");

	        View.EnableControls(true);
	        // The list is read again from the device, so erased files drop out of the view.
	        UpdateLogList();

            return;
        }

		private void ViewOnDownload(object sender, EventArgs eventArgs)
		{
			var filePathOnHost = (eventArgs as LogDownloadEventArgs).FilePathOnHost;
			var fileDirectory = (eventArgs as LogDownloadEventArgs).FileDirectory;
			var methodToUse = (eventArgs as LogDownloadEventArgs).Mode;

            int fileCount = 0;
            int firstFileIndex = 0;

            // With no list yet, one fetch is tried before giving up.
            if (View.Model.LogFiles == null)
            {
                UpdateLogList();
                if (View.Model.LogFiles == null)
                { 
			        MessageBox.Show("No log files to download or no connection");
			        return;
                }
            }

			switch (methodToUse)
			{
				case "allLogs":
				    fileCount = View.Model.LogFiles.Count;

					break;

				// LogFiles is sorted newest first, so indexes counted from 0 give the most recent
				// logs.
				case "mostRecent":
					// At most the logs there are.
					fileCount = Math.Min((eventArgs as LogDownloadEventArgs).FileCount, View.Model.LogFiles.Count);

					break;

                case "dateRange":
	                // Here fileCount receives the exclusive end index rather than a count. That is
	                // why the loop below starts at firstFileIndex and stops before fileCount.
	                SelectDateRange((eventArgs as LogDownloadEventArgs).DateFrom, (eventArgs as LogDownloadEventArgs).DateTo, out firstFileIndex, out fileCount);
					break;

				default:

					break;
			}

			// Passed to Deserialize, and true only for the first file written in this download.
			var first = true;
            for (int i = firstFileIndex; i < fileCount; i++)
			{
				if (View.Model.DownloadedLogFiles == null)
				{
					View.Model.DownloadedLogFiles = new List<FileInformation>();
				}

				string fileOnDevice = View.Model.LogFiles.ElementAt(i).Name;
				uint fileSize = View.Model.LogFiles.ElementAt(i).Size.Value;
				DateTime? dateAndTime = View.Model.LogFiles.ElementAt(i).Created;

				// The file is recorded as downloaded before it is read, so an "onlyDownloaded"
				// erase will later include it.
				View.Model.DownloadedLogFiles.Add(View.Model.LogFiles.ElementAt(i));
	

				// Two temporary files: one holds the raw copy from the device, the other holds the
				// heatshrink output when the file is compressed.
				var tempFileOnHost = Path.GetTempFileName();
				var temphsOut = Path.GetTempFileName();

				var fileReadArgs = new FileReadArguments();
				fileReadArgs.FilePathOnDevice = fileOnDevice;
				fileReadArgs.FilePathOnHost = tempFileOnHost;
				fileReadArgs.FileSize = fileSize;

				ExecuteFileOperation(fileReadArgs);	

                        // Files with the extension hs are decoded with heatshrink, and the decoded
                        // file becomes the one parsed below.
                        if ("hs" == fileOnDevice.Split('.')[1])
                        {
                            Compression.heatshrink(CompressionConstants.Decode, tempFileOnHost, temphsOut);

                            tempFileOnHost = temphsOut;
                        }
				

				var protobuf = new Protobuf();
				using (var fileReader = File.OpenRead(tempFileOnHost))
				{

                    try
                    {
                        // Every file's CSV text is appended to the same host file, so one download
                        // produces a single CSV.
                        File.AppendAllText(filePathOnHost, protobuf.Deserialize(fileReader, "CSV", dateAndTime, View.Model.parameterNames, first));
                    }
                    catch (IOException)
                    {
                        // An IOException while appending, for example because the CSV is open in
                        // another program, ends the whole download. Text from files already
                        // processed stays in the CSV.
                        MessageBox.Show("Please close the .CSV file and try again.");
                        View.EnableControls(true);

                        return;
                    }

                    
                    
				}

				File.Delete(tempFileOnHost);
				first = false;
			}

			MessageBox.Show("Files Downloaded");

			View.EnableControls(true);

			UpdateLogList();
		}

		/// <summary>
		/// The logs of a date range as indexes into LogFiles: from first up to, not including,
		/// end. Both the Date Range download and the Date Range erase take their logs from here.
		/// </summary>
		private void SelectDateRange(DateTime dateFrom, DateTime dateTo, out int first, out int end)
		{
			int fileCount = View.Model.LogFiles.Count;

			// Picks the index whose Created time is nearest to dateFrom. LogFiles is
			// sorted newest first, so this index is usually the higher one and becomes the
			// last index of the range.
			long diff = Int64.MaxValue;
			int nearestFromIndex = Int32.MaxValue;

			for (int k = 0; k < fileCount; ++k)
			{
				// Logs with no date and time (DirectoryListCompleted leaves Created unset when
				// either field is zero), or made on a day outside the range, are skipped.
				DateTime? created = View.Model.LogFiles.ElementAt(k).Created;
				if (!created.HasValue || created.Value.Date < dateFrom.Date || created.Value.Date > dateTo.Date)
					continue;
				DateTime fileTime = created.Value;

				// Example: with dateFrom at 08:00 and files created at 07:50 and 09:00 on that
				// day, the 07:50 file wins with a gap of 10 minutes against 60.
				if (Math.Abs(dateFrom.Ticks - fileTime.Ticks) < diff)
				{
					diff = Math.Abs(dateFrom.Ticks - fileTime.Ticks);
					nearestFromIndex = k;
				}
			}

			diff = Int64.MaxValue;
			int nearestToIndex = Int32.MaxValue;

			for (int j = 0; j < fileCount; j++)
			{
				DateTime? created = View.Model.LogFiles.ElementAt(j).Created;
				if (!created.HasValue || created.Value.Date < dateFrom.Date || created.Value.Date > dateTo.Date)
					continue;
				DateTime fileTime = created.Value;

				if (Math.Abs(dateTo.Ticks - fileTime.Ticks) < diff)
				{
					diff = Math.Abs(dateTo.Ticks - fileTime.Ticks);
					nearestToIndex = j;
				}
			}

			// The file nearest dateTo is the start index and the file nearest dateFrom
			// the last. For example, with the files nearest dateTo at index 2 and dateFrom
			// at index 5, indexes 2, 3, 4 and 5 are taken. With no log in the range none is.
			first = nearestToIndex;
			end = (nearestFromIndex == Int32.MaxValue) ? 0 : nearestFromIndex + 1;
		}

		private void ViewOnLoad(object sender, EventArgs eventArgs)
		{
			if (View.Model == null)
			{
				View.Model = new DataLoggingModel();
			}

		    // Parameter names are reloaded on every load, because they are passed to Deserialize
		    // for each downloaded file.
		    View.Model.parameterNames = _configurationService.GetConfiguration().Parameters;

		    bool connectonSetUpNeeded = false;
			// A connection already held always triggers a refresh. Otherwise one is taken from
			// application state only when that item exists and is not null.
			if (currentConnection == null)
			{
				if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
				{
					currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
				    if (currentConnection != null)
				    {
				        connectonSetUpNeeded = true;
				    }
				}		
			}
			else
			{
			    connectonSetUpNeeded = true;
			}

			if (connectonSetUpNeeded)
			{

				UpdateLogList();
			}
		}

		private void ViewOnViewActivated(object sender, EventArgs eventArgs)
		{
            if (View.Model == null)
			{
                View.Model = new DataLoggingModel();
                View.Model.parameterNames = _configurationService.GetConfiguration().Parameters;
            }

            // Unlike ViewOnLoad, the list is refreshed on activation even with no connection. In
            // that case WorkerOnDoWork returns no result, Files is left as it was, and LogFiles is
            // rebuilt from it.
            if (currentConnection == null)
			{
				if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
				{
					currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
				}
			}

            if (View.Model != null)
			{
				UpdateLogList();
			}
		}

		private void UpdateLogList()
		{
			var dirListArgs = new DirectoryListingArguments();
			dirListArgs.Path = string.Empty;

			// Returns only after the worker is done. The completion handler runs while messages
			// are pumped, so Files holds the new listing when one was received.
			ExecuteFileOperation(dirListArgs);

			List<FileInformation> logList = new List<FileInformation>();

			if (View.Model.Files != null)
			{
				if (View.Model.LogFiles == null)
				{
					View.Model.LogFiles = new List<FileInformation>();
				}
				else
				{
					View.Model.LogFiles.Clear();
				}

				for (int i = 0; i < View.Model.Files.Count; i++)
				{
				    string name = View.Model.Files.ElementAt(i).Name;

					// The second dot-separated part of the name is compared, so "a.dl" matches but
					// "a.b.dl" does not.
					if ("dl" == name.Split('.')[1] || "hs" == name.Split('.')[1])
					{
						logList.Add(View.Model.Files.ElementAt(i));
					}
				}

                // Sorted by Created, newest first. Files with no Created value sort last.
                View.Model.LogFiles = logList.OrderByDescending(o => o.Created).ToList();

				View.LogListUpdated();
			}
		}

        private bool ExecuteFileOperation(FileOperationArguments fileOpArgs)
		{
			// A new worker is created per call, so handlers never pile up on an earlier worker.
			worker = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = true };

			worker.DoWork += this.WorkerOnDoWork;
			worker.ProgressChanged += this.WorkerOnProgressChanged;

			switch (fileOpArgs.Operation)
			{
				case FileOperation.DirectoryListing:
					// Only a listing gets a completion handler. The results of the other
					// operations are not read.
					worker.RunWorkerCompleted += this.DirectoryListCompleted;
					break;

				case FileOperation.OpenFileRead:
					View.EnableControls(true);
					break;

				case FileOperation.OpenFileWrite:
					break;

				case FileOperation.RemoveFile:
					break;
			}

			View.EnableControls(false);

			worker.RunWorkerAsync(fileOpArgs);

			// Pumping messages while waiting keeps the UI responding and lets progress show, yet
			// the caller continues only once the operation has finished.
			while (worker.IsBusy)
			{
				Application.DoEvents();
			}

			return true;
		}

		private void DirectoryListCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			var fileListing = (IList<ControllerFileInformation>)e.Result;

			FileInformation currentFileInfo;

			int year;
			int month;
			int day;
			int hours;
			int mins;
			int secs;

			View.EnableControls(true);

			if (fileListing != null)
			{
				View.Model.Files = new List<FileInformation>();

				foreach (var item in fileListing)
				{
					currentFileInfo = new FileInformation();
					currentFileInfo.Name = item.Name;
					currentFileInfo.Size = item.Size;

					// Date and Time are packed bit fields. Date holds years since 1980 in bits
					// 15–9, the month in bits 8–5 and the day in bits 4–0. Time holds hours in
					// bits 15–11, minutes in bits 10–5 and seconds divided by two in bits 4–0.
					// Example: Time 0x6C0F gives 13 hours, 32 minutes and 15 × 2 = 30 seconds.
					if ((item.Date != 0) && (item.Time != 0))
					{
						year = (item.Date >> 9) + 1980;
						month = (item.Date >> 5) & 0xf;
						day = (item.Date) & 0x1f;
						hours = (item.Time >> 11);
						mins = (item.Time >> 5) & 0x3f;
						secs = (item.Time & 0x1f) << 1;

						currentFileInfo.Created = new DateTime(year, month, day, hours, mins, secs);
					}

					View.Model.Files.Add(currentFileInfo);
				}
			}
		}

		private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
		{
			// Runs on the worker thread. A null argument or no connection leaves Result null,
			// which DirectoryListCompleted treats as no listing.
			var fileOpArgs = (FileOperationArguments)doWorkEventArgs.Argument;

			FileService op = null;

			if (fileOpArgs == null)
			{
				return;
			}

			if (currentConnection == null)
			{
				return;
			}

			// A fresh FileService is made for each operation, initialized before use and disposed
			// at the end.
			op = new FileService(currentConnection);

			if (op == null)
			{
				return;
			}

			op.Initialize();

			switch (fileOpArgs.Operation)
			{
				case FileOperation.DirectoryListing:
					doWorkEventArgs.Result = op.ListDirectory();
					break;

				case FileOperation.OpenFileRead:
					doWorkEventArgs.Result = op.ReadFile(sender, (fileOpArgs as FileReadArguments).FilePathOnDevice,
						(fileOpArgs as FileReadArguments).FilePathOnHost, (fileOpArgs as FileReadArguments).FileSize);
					break;

				case FileOperation.OpenFileWrite:
					doWorkEventArgs.Result = op.WriteFile(sender, (fileOpArgs as FileWriteArguments).FilePathOnDevice,
						(fileOpArgs as FileWriteArguments).FilePathOnHost);
					break;

				case FileOperation.RemoveFile:
					doWorkEventArgs.Result = op.RemoveFile((fileOpArgs as FileRemoveArguments).FilePathOnDevice);
					break;
			}

			op.Dispose();
		}

		private void WorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
		{
			// BackgroundWorker raises this on the thread that started it, here the UI thread, so
			// the view can be updated directly.
			View.UpdateDownloadProgress(progressChangedEventArgs.ProgressPercentage);
		}
	}
}
