/*
 * Handles device data logs for a WinForms view: it lists log files on the connected controller,
 * downloads them to a temporary folder, decodes them into CSV and KML output, parses log files
 * already on the PC, and erases logs on the device. Each device operation goes through
 * ExecuteFileOperation, which runs WorkerOnDoWork on a new BackgroundWorker and pumps UI messages
 * until it ends, so callers read results from the view model or the argument object right after it
 * returns. A directory listing fills Model.Files through DirectoryListCompleted, and UpdateLogList
 * narrows that to .dl and .hs files sorted newest first in Model.LogFiles, which download and
 * erase then choose from. Download decoding and CSV writing run on tasks while the UI thread loops
 * on Application.DoEvents, and they pass records through the deserializedData field. Page
 * switching is turned off over the message bus while a download runs and turned back on at its
 * end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ControllerTools.Common.Configuration;
using ControllerTools.Communication;
using ControllerTools.Models;
using ControllerTools.FileOperations;
using datalogging;
using ProtogenPortable;
using ControllerTools.DataLogging;
using ControllerTools.Views;
using WinFormsMvp;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;
using System.Text;
using NLog;
using System.IO;
using System.Threading.Tasks;

using SharpKml.Dom;
using SharpKml.Engine;
using SharpKml.Base;
using Vector = SharpKml.Base.Vector;

namespace ControllerTools.Presenters
{
    public class DataLoggingPresenter : Presenter<IDataLoggingView>
    {
        private static readonly Logger Log = LogManager.GetLogger("DataLoggingPresenter");
        private readonly IApplicationConfigurationService _configurationService;
        /// <summary>
        /// Connection taken from the shared application state under "ActiveConnection";
        /// WorkerOnDoWork does nothing while it is null, and it is used for the speed change rather
        /// than for choosing the device.
        /// </summary>
        private IDeviceConnection currentConnection;
        /// <summary>
        /// Worker of the operation in progress; each ExecuteFileOperation replaces it, and
        /// ViewOnCancel and the Read case of WorkerOnDoWork use it to request and detect
        /// cancellation.
        /// </summary>
        private BackgroundWorker worker;
        /// <summary>
        /// Set only in ViewOnViewActivated from "ActiveConnectionRepository"; WorkerOnDoWork looks
        /// up the target device through it.
        /// </summary>
        private IDeviceRepository deviceRepository;
        /// <summary>
        /// Logs chosen for the current download; ViewOnDownload fills it and DownloadRawFiles walks
        /// it in order.
        /// </summary>
        public List<FileInformation> filesInRange = null;
        /// <summary>
        /// Records decoded by DecodeLogFiles when files are not exported separately, later written
        /// out by GenerateCSV; the decode task ends before the CSV task starts, so the two never
        /// use it at once.
        /// </summary>
        private List<DataLogEntry> deserializedData = null;

        /// <summary>
        /// Wires each view event to its handler; no device work happens until the view loads or is
        /// activated.
        /// </summary>
        public DataLoggingPresenter(IDataLoggingView view, IApplicationConfigurationService configurationService)
            : base(view)
        {
            _configurationService = configurationService;
            View.Load += ViewOnLoad;
            View.LogDownload += ViewOnDownload;
            View.LogCancel += ViewOnCancel;
            View.LogErase += ViewOnErase;
            View.LogParse += ViewOnParse;
            View.ViewActivated += ViewOnViewActivated;
        }

        /// <summary>
        /// Converts log files already on the PC, one at a time, into the single output path from
        /// the event, then writes a KML file of the collected GPS segments when the format is KML
        /// or BOTH. Files ending in .hs are unpacked into a temporary file first; others are read
        /// as they are.
        /// </summary>
        private void ViewOnParse(object sender, EventArgs eventArgs)
        {
            string[] filePathsOnHost = (eventArgs as LogParseEventArgs).FilePathsOnHost;
            string fileDirectory = (eventArgs as LogParseEventArgs).FileDirectory;
            string fileFormat = (eventArgs as LogParseEventArgs).Format;
            string saveFileName = (eventArgs as LogParseEventArgs).SaveFileName;
            string savedFilePath = Path.Combine(fileDirectory, saveFileName);

            List<KmlSegment> segmentList = new List<KmlSegment>();
            double? lineWidth = 2;
            Color32? lineColor = new Color32(255, 255, 0, 0);


            // Remove files
            try
            {
                // Deleting an output still open in another program raises IOException, which stops
                // the parse before any file is read.
                File.Delete(savedFilePath);
            }
            catch (System.IO.IOException )
            {
                MessageBox.Show("Please close the output file and try again.");
                View.EnableControls(true);
                return;
            }
            string filePathCSV = Path.ChangeExtension(savedFilePath, ".csv");
            string filePathKML = Path.ChangeExtension(savedFilePath, ".kml");

            Boolean writeHeader = true;
            int fileprogress = 0;
            foreach( String file in filePathsOnHost)
            {
                DateTime? createdTime = File.GetCreationTime(file);

                
                FileInfo fi = new FileInfo(file);
                long filelength = fi.Length;
                // .hs files hold a run of chunks, each a 2-byte length in the machine's byte order
                // followed by that many compressed bytes. Each chunk is decompressed with
                // heatshrink and written back with a new 2-byte prefix holding its decoded length,
                // so the temporary file keeps the same framing with plain data that Deserialize
                // can read.
                if(Path.GetExtension(file) == ".hs")
                {
                    String tempfile = Path.GetTempFileName();  

                    FileStream encodedStream = File.OpenRead(file);
                    using (FileStream decodedStream = File.OpenWrite(tempfile))
                    {
                        while(encodedStream.Position < encodedStream.Length)
                        {
                            String tempFile1 = Path.GetTempFileName();
                            String tempFile2 = Path.GetTempFileName();
                            byte[] buffer = new byte[2];
                            // Example: prefix bytes 0x20 0x00 give chunkSize 32 on a little-endian
                            // machine, so the next 32 bytes form the chunk.
                            encodedStream.Read(buffer, 0, 2);
                            UInt16 chunkSize = BitConverter.ToUInt16(buffer, 0);
                            FileStream tempDecodeStream1 = File.OpenWrite(tempFile1);
                            byte[] chunkBuffer = new byte[chunkSize];
                            encodedStream.Read(chunkBuffer, 0, chunkSize);
                            MemoryStream m = new MemoryStream(chunkBuffer);
                            m.CopyTo(tempDecodeStream1);
                            tempDecodeStream1.Close();
                            // The decoder works on files, so the chunk goes in through tempFile1
                            // and its output comes back from tempFile2; both are deleted after
                            // each chunk.
                            DataLogging.Compression.heatshrink(DataLogging.CompressionConstants.Decode, tempFile1, tempFile2);
                            FileStream tempDecodeStream2 = File.OpenRead(tempFile2);
                            // The decoded length is cast to ushort, so the prefix can express up
                            // to 65535 bytes.
                            byte[] prefix = BitConverter.GetBytes((ushort)tempDecodeStream2.Length);
                            decodedStream.Write(prefix, 0, 2);
                            tempDecodeStream2.CopyTo(decodedStream);
                            tempDecodeStream2.Close();
                            File.Delete(tempFile1);
                            File.Delete(tempFile2);
                        }
                    }
                    encodedStream.Close();
                    // The variable is reused to read the unpacked temporary file, not the original
                    // .hs file.
                    encodedStream = File.OpenRead(tempfile);
                    Protobuf proto = new Protobuf();
                    try
                    {
                        // writeHeader is true only for the first file, and segmentList gathers GPS
                        // segments across all files for the KML step.
                        proto.Deserialize(encodedStream, fileFormat, createdTime, View.Model.parameterNames, writeHeader, savedFilePath, file, ref segmentList, View.Model.LogOptions);
                    }
                    catch (System.IO.IOException)
                    {
                        // An IOException while writing means the output is held open elsewhere;
                        // the parse stops and page switching and controls are turned back on.
                        MessageBox.Show("Please close the output file and try again.");
                        var message = new GenericMessage<bool>(sender, true);
                        PresenterBinder.MessageBus.Send(message, MessageTokens.EnableSwitchingPages);
                        View.EnableControls(true);
                        return;
                    }
                    catch (CorruptDataException cde)
                    {
                        // Corrupt data shows a message only when the exception has one, then the
                        // loop moves on to the next file, still counting it for progress.
                        if (!string.IsNullOrWhiteSpace(cde.Message))
                            MessageBox.Show("Data log file " + file + " contains corrupt data." + cde.Message);
                    }

                }
                else
                {
                    // Other files are deserialized straight from the host file, with the same
                    // error handling as the .hs branch.
                    Protobuf proto = new Protobuf();

                    using (FileStream fileOnHost = File.OpenRead(file))
                    try
                    {
                        proto.Deserialize(fileOnHost, fileFormat, createdTime, View.Model.parameterNames, writeHeader, savedFilePath, file, ref segmentList, View.Model.LogOptions);
                    }
                    catch (System.IO.IOException )
                    {
                        MessageBox.Show("Please close the output file and try again.");
                        var message = new GenericMessage<bool>(sender, true);
                        PresenterBinder.MessageBus.Send(message, MessageTokens.EnableSwitchingPages);
                        View.EnableControls(true);
                        return;
                    }
                    catch (CorruptDataException cde)
                    {
                        if (!string.IsNullOrWhiteSpace(cde.Message))
                            MessageBox.Show("Data log file " + file + " contains corrupt data." + cde.Message);
                    }
                }
                fileprogress++;
                // Progress is the share of files handled so far: with 3 files it reads 33, 66 and
                // 100.
                View.UpdateDownloadProgress((int)((float)fileprogress / (float)filePathsOnHost.Count() * 100));

                writeHeader = false;
            }


            // The KML document holds one style, sh_placemark, with the line colour and width set
            // above, and a style map, s_ylw-pushpin3, that points both its normal and highlight
            // states at that style; each placemark refers to the map.
            if ("KML" == fileFormat || "BOTH" == fileFormat)
            {

                var document = new Document();
                var lineStyleKML = new LineStyle();
                lineStyleKML.Color = lineColor;
                lineStyleKML.Width = lineWidth;
                StyleMapCollection smaps = new StyleMapCollection();
                smaps.Id = "s_ylw-pushpin3";
                Pair pair = new Pair();
                pair.StyleUrl = new Uri("#sh_placemark", UriKind.Relative);
                pair.State = StyleState.Normal;
                Pair pair1 = new Pair();
                pair1.StyleUrl = new Uri("#sh_placemark", UriKind.Relative);
                pair1.State = StyleState.Highlight;
                smaps.Add(pair);
                smaps.Add(pair1);

                // Create the Style.
                var lineStyle = new Style
                {
                    Id = "sh_placemark",
                    Line = lineStyleKML
                };

                // Add the Style to the root Document.
                document.AddStyle(lineStyle);
                document.AddStyle(smaps);

                int length = 0;

                // Each segment becomes one placemark whose line uses the segment's coordsShrunk
                // points and carries its extendedData; names count up from GPS Segment 0.
                foreach (var gpsSegment in segmentList)
                {
                    LineString line = new LineString();
                    line.Coordinates = gpsSegment.coordsShrunk;
                    var placemark = new Placemark();

                    placemark.Name = "GPS Segment " + length.ToString();
                    placemark.Geometry = line;
                    placemark.StyleUrl = new Uri("#s_ylw-pushpin3", UriKind.Relative);
                    
                    placemark.ExtendedData = gpsSegment.extendedData;

                    document.AddFeature(placemark);

                    length++;
                }

                // Create a KmlFile from the root and save it.
                var kmlFile = KmlFile.Create(new Kml { Feature = document }, false);

                // File.Create overwrites any existing KML at this path.
                using (FileStream stream = File.Create(filePathKML))
                {
                    kmlFile.Save(stream);
                }
            }

            MessageBox.Show("Operation Complete");
            // The progress bar resets only after the user closes the completion message, since
            // MessageBox.Show blocks until then.
            View.UpdateDownloadProgress(0);

        }

        /// <summary>
        /// Deletes logs on the device according to the erase mode, then refreshes the list. Each
        /// mode sets workerArgs to a list and an index range from oldestFileIndex up to but not
        /// including fileCount; the loop at the end removes every file in that range whose log type
        /// matches, one blocking device operation per file.
        /// </summary>
        private void ViewOnErase(object sender, EventArgs eventArgs)
        {
            string eraseType = (eventArgs as LogEraseEventArgs).Mode;
            string logType = (eventArgs as LogEraseEventArgs).LogType;

            int fileCount = 0;
            int oldestFileIndex = 0;

            List<FileInformation> workerArgs = new List<FileInformation>();

            // An unknown mode leaves fileCount at 0, so nothing is removed, but the completion
            // message and refresh still happen.
            switch (eraseType)
            {
                case "allLogs":
                    fileCount = View.Model.LogFiles.Count;
                    // workerArgs is the model's own list, not a copy.
                    workerArgs = View.Model.LogFiles;
                    break;

                case "onlyDownloaded":
                    // DownloadedLogFiles gathers every file DownloadRawFiles has fetched since the
                    // list was created, so this mode removes those.
                    if (View.Model.DownloadedLogFiles != null)
                    {
                        fileCount = View.Model.DownloadedLogFiles.Count;
                        workerArgs = View.Model.DownloadedLogFiles;
                    }
                    else
                    {
                        MessageBox.Show("No downloaded logs to delete");
                        return;
                    }
                    break;

                // Because LogFiles is sorted newest first, the in-range file nearest fromDate has
                // the highest index of the range and the one nearest toDate the lowest. Example:
                // with in-range files at indices 2, 3 and 4, minToIndex is 2 and minFromIndex is
                // 4, so the loop removes indices 2 to 4.
                case "dateRange":
                    workerArgs = View.Model.LogFiles;
                    DateTime toDate = (eventArgs as LogEraseEventArgs).DateTo;
                    DateTime fromDate = (eventArgs as LogEraseEventArgs).DateFrom;

                    if (fromDate <= toDate)
                    {
                        fileCount = View.Model.LogFiles.Count;

                        long fromDif = System.Int64.MaxValue;
                        int minFromIndex = System.Int32.MaxValue;
                        for (int i = 0; i < fileCount; i++)
                        {
                            // Files with no date in their directory entry, or dated outside the
                            // range, are skipped.
                            DateTime? created = View.Model.LogFiles.ElementAt(i).Created;
                            if (!created.HasValue || created.Value < fromDate || created.Value > toDate)
                                continue;
                            DateTime fileCreatedTime = created.Value;

                            if (Math.Abs(fromDate.Ticks - fileCreatedTime.Ticks) < fromDif)
                            {
                                fromDif = Math.Abs(fromDate.Ticks - fileCreatedTime.Ticks);
                                minFromIndex = i;
                            }
                        }

                        // Find closest to toDate
                        long toDif = System.Int64.MaxValue;
                        int minToIndex = System.Int32.MaxValue;
                        for (int i = 0; i < fileCount; i++)
                        {
                            DateTime? created = View.Model.LogFiles.ElementAt(i).Created;
                            if (!created.HasValue || created.Value < fromDate || created.Value > toDate)
                                continue;
                            DateTime fileCreatedTime = created.Value;

                            if (Math.Abs(toDate.Ticks - fileCreatedTime.Ticks) < toDif)
                            {
                                toDif = Math.Abs(toDate.Ticks - fileCreatedTime.Ticks);
                                minToIndex = i;
                            }
                        }
                        oldestFileIndex = minToIndex;
                        // When no file falls in the range, minFromIndex stays at Int32.MaxValue,
                        // fileCount becomes 0 and oldestFileIndex is Int32.MaxValue, so the loop
                        // body never runs.
                        fileCount = (minFromIndex == System.Int32.MaxValue) ? 0 : minFromIndex + 1;

                    }
                    else
                    {
                        MessageBox.Show("Invalid date range. From date can not be greater than To date.");
                        return;
                    }
                    break;

                // Debug logs are any .log files in the full device listing, not only LogFiles; the
                // log type test is bypassed for them below.
                case "debugLogs":
                    foreach (FileInformation logFile in View.Model.Files)
                    {
                        if (".log" == Path.GetExtension(logFile.Name))
                        {
                            workerArgs.Add(logFile);
                        }
                    }
                    fileCount = workerArgs.Count;
                    break;

                default:
                    break;
            }

            while (oldestFileIndex < fileCount)
            {
                string fileName = workerArgs.ElementAt(oldestFileIndex).Name;

                // The log type is the part of the name before the first underscore, so
                // ENGINE_0001.dl is type ENGINE, and a name with no underscore counts as its whole
                // name. Choosing All removes files of every type.
                if (logType == fileName.Split('_')[0] || eraseType == "debugLogs" || logType == "All")
                {
                    FileRemoveArguments arg = new FileRemoveArguments
                    {
                        FilePathOnDevice = workerArgs.ElementAt(oldestFileIndex).Name
                    };

                    // Each removal blocks until its worker finishes; its result is not checked.
                    ExecuteFileOperation(arg);
                }

                oldestFileIndex++;
            }

            MessageBox.Show("Files Erased");
            View.EnableControls(true);
            // Refreshing rebuilds LogFiles so the erased files disappear from the view.
            UpdateLogList();
        }

        /// <summary>
        /// Downloads the selected device logs to a new temporary folder, decodes them, and writes
        /// CSV, KML or both to the chosen output path. Selection first keeps logs of the chosen
        /// type, then narrows by mode; files are fetched oldest first, decoded on a task, and
        /// turned into outputs, while the UI thread keeps pumping messages.
        /// </summary>
        public void ViewOnDownload(object sender, EventArgs eventArgs)
        {
            string directory;

            String filePathOnHost = (eventArgs as LogDownloadEventArgs).FilePathOnHost;
            String fileDirectory = (eventArgs as LogDownloadEventArgs).FileDirectory;
            String mode = (eventArgs as LogDownloadEventArgs).Mode;
            String logType = (eventArgs as LogDownloadEventArgs).LogType;
            String fileFormat = (eventArgs as LogDownloadEventArgs).Format;
            Boolean exportSeparate = (eventArgs as LogDownloadEventArgs).ExportSeparate;
            var segmentList = new List<KmlSegment>();
            filesInRange = new List<FileInformation>();
            double? lineWidth = 2;
            Color32? lineColor = new Color32(255, 255, 0, 0);

            // Remove files
            try
            {
                File.Delete(filePathOnHost);
            }
            catch (System.IO.IOException)
            {
                MessageBox.Show("Please close the output file and try again.");
                View.EnableControls(true);
                return;
            }
            string filePathCSV = Path.ChangeExtension(filePathOnHost, ".csv");
            string filePathKML = Path.ChangeExtension(filePathOnHost, ".kml");
            // With BOTH, the outputs go to the .csv and .kml siblings of the chosen path, so those
            // are cleared too.
            if ("BOTH" == fileFormat)
            {                
                try
                {
                    File.Delete(filePathCSV);
                    File.Delete(filePathKML);
                }
                catch (System.IO.IOException)
                {
                    MessageBox.Show("Please close the output file and try again.");
                    View.EnableControls(true);
                    return;
                }
            }
            // A missing list triggers one refresh; if the device still gives none, nothing is
            // downloaded.
            if (View.Model.LogFiles == null)
            {
                UpdateLogList();
                if (View.Model.LogFiles == null)
                {
                    MessageBox.Show("No log files to download or no connection");
                    return;
                }
            }

            // filesInRange refers to the model's LogFiles list, so RemoveAll changes that list in
            // place, and so does Reverse when the mode leaves filesInRange unreplaced, until
            // UpdateLogList rebuilds it at the end.
            filesInRange = View.Model.LogFiles;

            filesInRange.RemoveAll(x => x.Name.Split('_')[0] != logType);

            switch (mode)
            {
                case "mostRecent":
                {
                    int fileCount = (eventArgs as LogDownloadEventArgs).FileCount;
                    // LogFiles is newest first, so this takes up to the fileCount newest logs the
                    // filtered list holds.
                    filesInRange = filesInRange.GetRange(0, Math.Min(fileCount, filesInRange.Count));
                }
                break;

                case "dateRange":
                    DateTime toDate = (eventArgs as LogDownloadEventArgs).DateTo;
                    DateTime fromDate = (eventArgs as LogDownloadEventArgs).DateFrom;            
                    // Created is nullable, so a file with no date compares false on both sides and
                    // is left out.
                    filesInRange = filesInRange.Where(x => x.Created >= fromDate && x.Created <= toDate).ToList();
                    break;
                case "allLogs":
                    // download all the files listed
                    break;
            }   
            
            // false tells the message bus to block page switching until the message with true sent
            // at the end.
            var message = new GenericMessage<bool>(sender, false);
            PresenterBinder.MessageBus.Send(message, MessageTokens.EnableSwitchingPages);
            View.EnableDownloadStopButton(true);
            FileReadArguments workerArgs = null;

            // LogFiles is newest first, so reversing makes the download and its progress run from
            // oldest to newest.
            filesInRange.Reverse();

            // GetRandomFileName gives a new folder name under the temp path for this download
            // alone.
            directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Log.Info("Downloading files to {0}", directory);

            FileInformation cancelledFile = new FileInformation();
            // workerArgs and cancelledFile come back by ref: workerArgs holds the last read's
            // arguments with their cancel flag, and cancelledFile is the log being read when the
            // user stopped.
            int downloadedFiles = DownloadRawFiles(directory, ref workerArgs, ref cancelledFile);

            if (workerArgs != null && workerArgs.OperationCancelled)
            {
                // The interrupted file would otherwise be decoded with the rest, since the decoder
                // reads every file in the folder.
                File.Delete(Path.Combine(directory, cancelledFile.Name));
                Log.Info("File download canceled, discarding {0}", cancelledFile.Name);
            }

            Log.Info("{0} Files downloaded to {1}", downloadedFiles, directory);

            // Launch another background worker to decode in order to keep UI responsive
            var decodeFileTask = Task.Factory.StartNew(() =>{
                                                                return DecodeLogFiles(sender, directory, exportSeparate, fileFormat, filePathOnHost, segmentList);
                                                            });

            // Decoding runs off the UI thread; this loop pumps messages so the view stays
            // responsive until the task ends.
            while (!decodeFileTask.IsCompleted && !decodeFileTask.IsCanceled && !decodeFileTask.IsFaulted)
            {
                Application.DoEvents();
            }
            if (!decodeFileTask.IsCompleted)
            {
                Log.Error("Failed to decode the files");
            }

            // Item1 is the success flag, Item2 the number of files decoded and Item3 the GPS
            // segments for the KML step.
            var decodeFileTaskResult = decodeFileTask.Result;
            decodeFileTask.Dispose();

            bool success = decodeFileTaskResult.Item1;
            int filesDecoded = decodeFileTaskResult.Item2;
            segmentList = decodeFileTaskResult.Item3;

            Log.Info("{0} Files Decoded", filesDecoded);

            if ("CSV" == fileFormat || "BOTH" == fileFormat)
            {
                // The CSV is built from deserializedData, which DecodeLogFiles fills only for
                // files decoded without separate export.
                if (filesDecoded > 0)
                {
                    var csvTask = Task.Factory.StartNew(() =>
                    {
                        GenerateCSV(filePathCSV);
                    });

                    while (!csvTask.IsCompleted && !csvTask.IsCanceled && !csvTask.IsFaulted)
                    {
                        Application.DoEvents();
                    }
                    // A faulted or cancelled task counts as completed too, so only a run to
                    // completion deletes the downloaded logs.
                    if (csvTask.Status != TaskStatus.RanToCompletion)
                    {
                        Log.Error("Failed to decode the files");
                    }
                    else
                    {
                        // The downloaded logs are removed only after the CSV is written.
                        try
                        {
                            Directory.Delete(directory, true);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Failed to delete data log download directory, {0}", directory);
                        }
                    }
                }
            }

            if ("KML" == fileFormat || "BOTH" == fileFormat)
            {
                var document = new Document();
                var lineStyleKML = new LineStyle();
                lineStyleKML.Color = lineColor;
                lineStyleKML.Width = lineWidth;
                StyleMapCollection smaps = new StyleMapCollection();
                smaps.Id = "s_ylw-pushpin3";
                Pair pair = new Pair();
                pair.StyleUrl = new Uri("#sh_placemark", UriKind.Relative);
                pair.State = StyleState.Normal;
                Pair pair1 = new Pair();
                pair1.StyleUrl = new Uri("#sh_placemark", UriKind.Relative);
                pair1.State = StyleState.Highlight;
                smaps.Add(pair);
                smaps.Add(pair1);

                // Create the Style.
                var lineStyle = new Style
                {
                    Id = "sh_placemark",
                    Line = lineStyleKML
                };

                // Add the Style to the root Document.
                document.AddStyle(lineStyle);
                document.AddStyle(smaps);

                int length = 0;

                foreach (var gpsSegment in segmentList)
                {
                    LineString line = new LineString();
                    line.Coordinates = gpsSegment.coordsShrunk;
                    var placemark = new Placemark();

                    placemark.Name = "GPS Segment " + length.ToString();
                    placemark.Geometry = line;
                    placemark.StyleUrl = new Uri("#s_ylw-pushpin3", UriKind.Relative);

                    placemark.ExtendedData = gpsSegment.extendedData;

                    document.AddFeature(placemark);

                    length++;
                }
                                
                // Create a KmlFile from the root and save it.
                var kmlFile = KmlFile.Create(new Kml { Feature = document }, false);

                using (FileStream stream = File.Create(filePathKML))
                {
                    kmlFile.Save(stream);
                }
            }

            // The last read's cancel flag decides which message shows.
            if (workerArgs != null && workerArgs.OperationCancelled)
                MessageBox.Show("Download Stopped");
            else
                MessageBox.Show("Files Downloaded");
            View.UpdateDownloadProgress(0);
            View.ClearFileProgress();
            // Page switching and the view controls are restored and the log list refreshed, which
            // also drops the filtering done above.
            var message1 = new GenericMessage<bool>(sender, true);
            PresenterBinder.MessageBus.Send(message1, MessageTokens.EnableSwitchingPages);
            View.EnableControls(true);
            View.EnableDownloadStopButton(false);
            UpdateLogList();
        }

        /// <summary>
        /// Writes the records gathered in deserializedData to one CSV file, reporting progress
        /// through ProgressChangedCSV; ViewOnDownload runs it on a task.
        /// </summary>
        private void GenerateCSV(string filePathCSV)
        {
            Protobuf proto = new Protobuf();
            proto.GenerateCSV(deserializedData, filePathCSV, View.Model.parameterNames, ProgressChangedCSV);
        }

        /// <summary>
        /// Callback handed to Protobuf.GenerateCSV; it forwards the message and percentage to the
        /// view.
        /// </summary>
        private int ProgressChangedCSV(string message, int progress)
        {
            View.UpdateCsvFileProgress(message, progress);

            return 0;
        }

        /// <summary>
        /// Decodes every downloaded file in the folder in order of creation time, which follows the
        /// download order. With exportSeparate each file is written to its own output beside the
        /// chosen path, passing segmentList on for GPS segments; otherwise its records are appended
        /// to deserializedData for one CSV later. It runs on a task, so message boxes go through
        /// View.Invoke.
        /// </summary>
        private Tuple<bool, int, List<KmlSegment>> DecodeLogFiles(object sender, string directory, bool exportSeparate, string fileFormat,
                                                                  string filePathOnHost, List<KmlSegment> segmentList)
        {
            Protobuf proto = new Protobuf();

            int filesDecoded = 0;
            // A new list on each call, so records from an earlier download are not written again.
            deserializedData = new List<DataLogEntry>();

            foreach (var file in Directory.GetFiles(directory).OrderBy(x => (new FileInfo(x)).CreationTime))
            {
                // The counter shows the number of the file being decoded out of all files in the
                // folder, zero-length ones included.
                View.UpdateDecodingFileProgress(filesDecoded+1, Directory.GetFiles(directory).ToList().Count);
                FileInfo fi = new FileInfo(file);
                // Zero-length files are skipped and not counted as decoded.
                if (fi.Length == 0)
                {
                    Log.Info("File to decode was zero length: " + fi.Name);
                    continue;
                }
                using (FileStream fileOnHost = File.OpenRead(file))
                {
                    try
                    {
                        if (exportSeparate)
                        {
                            // With separate export, each output takes the name of its downloaded
                            // file and the extension of the chosen output path, and is written in
                            // the folder of the chosen output path.
                            var hostFileName = Path.Combine(Path.GetDirectoryName(filePathOnHost),
                                                            Path.GetFileNameWithoutExtension(file) +
                                                            Path.GetExtension(filePathOnHost));
                            proto.Deserialize(fileOnHost, fileFormat, fi.CreationTime, View.Model.parameterNames, true,
                                              hostFileName, file, ref segmentList, View.Model.LogOptions);
                        }
                        else
                        {
                            proto.DeserializeDataOnly(fileOnHost, ref deserializedData, filePathOnHost);
                        }

                        filesDecoded++;
                    }
                    catch (IOException)
                    {
                        // A write failure shows a message on the UI thread and moves on to the
                        // next file without counting it.
                        var message = "Please close the output file and try again.";
                        View.Invoke(new System.Action(() => MessageBox.Show(message)));
                        var message1 = new GenericMessage<bool>(sender, true);
                        PresenterBinder.MessageBus.Send(message1, MessageTokens.EnableSwitchingPages);
                        View.EnableControls(true);
                        continue;
                    }
                    catch (CorruptDataException cde)
                    {
                        // Corrupt files show a message only when the exception has one, and are
                        // skipped without being counted.
                        if (!string.IsNullOrWhiteSpace(cde.Message))
                        {
                            var message = "Data log file " + Path.GetFileName(file) + " contains corrupt data.";
                            View.Invoke(new System.Action(() => MessageBox.Show( message + cde.Message)));
                        }

                        continue;
                    }
                }
            }

            // The first item is true on every path that returns.
            return new Tuple<bool, int, List<KmlSegment>>(true, filesDecoded, segmentList);
        }

        /// <summary>
        /// Reads each log in filesInRange from the device into directory, one blocking read per
        /// file, and returns how many were fetched. Each fetched log is added to the model's
        /// DownloadedLogFiles, which the onlyDownloaded erase mode uses; a cancelled read stops the
        /// loop and reports that log through cancelledFile.
        /// </summary>
        private int DownloadRawFiles(
            string directory, 
            ref FileReadArguments workerArgs, 
            ref FileInformation cancelledFile)
        {
            if (View.Model.DownloadedLogFiles == null)
                View.Model.DownloadedLogFiles = new List<FileInformation>();

            int filesDownloaded = 0;
            foreach (FileInformation logFile in filesInRange)
            {
                View.UpdateDownloadingFileProgress(filesDownloaded + 1, filesInRange.Count);

                // CreateDirectory does nothing when the folder exists, so only the first pass
                // creates it.
                Directory.CreateDirectory(directory);
                string hostFile = Path.Combine(directory, logFile.Name);

                // A device name such as ..\x.dl would resolve outside the download folder, so it
                // is skipped.
                if (!IsInsideDirectory(directory, hostFile))
                {
                    Log.Error("Skipping log file with invalid name: {0}", logFile.Name);
                    continue;
                }

                string deviceFile = logFile.Name;
                // Size must be set on every listed file; Value throws InvalidOperationException
                // when it is null.
                uint length = logFile.Size.Value;
                DateTime? created = logFile.Created;

                workerArgs = new FileReadArguments
                                 {
                                     FilePathOnDevice = deviceFile,
                                     FilePathOnHost = hostFile,
                                     FileSize = length
                                 };

                ExecuteFileOperation(workerArgs);

                // OperationCancelled is set by WorkerOnDoWork when a cancel was requested during
                // the read; the cancelled log is not added to DownloadedLogFiles.
                if (workerArgs.OperationCancelled)
                {
                    cancelledFile = logFile;
                    break;
                }

                View.Model.DownloadedLogFiles.Add(logFile);

                filesDownloaded++;
            }

            return filesDownloaded;
        }

        /// <summary>
        /// Tells whether path, once made absolute, lies under directory. A separator is appended to
        /// the base so a sibling with a longer name does not match: for base C:\tmp\abc,
        /// C:\tmp\abcdef\x fails and C:\tmp\abc\x passes. Case is ignored.
        /// </summary>
        private static bool IsInsideDirectory(string directory, string path)
        {
            string basePath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                              + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Asks the current worker to stop; for reads, WorkerOnDoWork checks CancellationPending
        /// after ReadFile returns and marks the operation cancelled.
        /// </summary>
        public void ViewOnCancel(object sender, EventArgs eventArgs)
        {
            if (worker != null)
                worker.CancelAsync();
        }

        /// <summary>
        /// Creates the model if needed, loads options and parameter names from configuration, tells
        /// the view the options changed, and refreshes the log list once a connection is known,
        /// either from an earlier load or from the shared application state.
        /// </summary>
        private void ViewOnLoad(object sender, EventArgs eventArgs)
        {
            if (View.Model == null)
                View.Model = new DataLoggingModel();

            View.Model.LogOptions = _configurationService.GetConfiguration().DataLogging;

            View.ViewOptionsUpdated();

            View.Model.parameterNames = _configurationService.GetConfiguration().Parameters;

            bool getList = false;

            if (currentConnection == null)
            {
                if (PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
                {
                    currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
                    if (currentConnection != null)
                        getList = true;
                }
            }
            else
            {
                getList = true;
            }

            if (getList)
            {
                UpdateLogList();
            }
        }

        /// <summary>
        /// Runs each time the view is activated: sets up the model as ViewOnLoad does, picks up the
        /// connection and device repository from the shared state if not yet held, and refreshes
        /// the log list.
        /// </summary>
        private void ViewOnViewActivated(object sender, EventArgs eventArgs)
        {
            if (View.Model == null)
            {
                View.Model = new DataLoggingModel();
                View.Model.LogOptions = _configurationService.GetConfiguration().DataLogging;
                View.ViewOptionsUpdated();
                View.Model.parameterNames = _configurationService.GetConfiguration().Parameters;
            }

            if ((currentConnection == null) && PresenterBinder.ApplicationState.HasItem("ActiveConnection"))
            {
                currentConnection = PresenterBinder.ApplicationState.GetItem<IDeviceConnection>("ActiveConnection");
            }

            if ((deviceRepository == null) && PresenterBinder.ApplicationState.HasItem("ActiveConnectionRepository"))
            {
                deviceRepository = PresenterBinder.ApplicationState.GetItem<IDeviceRepository>("ActiveConnectionRepository");
            }

            if (View.Model != null)
            {
                UpdateLogList();
            }
        }


        /// <summary>
        /// Lists the device's root directory, which replaces Model.Files through
        /// DirectoryListCompleted, then keeps .dl and .hs files in LogFiles, newest first. Undated
        /// files sort after dated ones, since null is the lowest value for OrderByDescending. Log
        /// type names are then added to the download and erase lists.
        /// </summary>
        private void UpdateLogList()
        {
            DirectoryListingArguments workerArgs = new DirectoryListingArguments();
            workerArgs.Path = string.Empty;

            // This blocks until the listing is done, so Model.Files below already holds its
            // result.
            ExecuteFileOperation(workerArgs);

            var tempArray = new List<FileInformation>();

            // Files is null only before the first listing completes; after a failed listing it is
            // an empty list.
            if (View.Model.Files != null)
            {
                if (View.Model.LogFiles == null)
                    View.Model.LogFiles = new List<FileInformation>();
                else
                    View.Model.LogFiles.Clear();

                for (int i = 0; i < View.Model.Files.Count; i++)
                {
                    string logType = View.Model.Files.ElementAt(i).Name;

                    if (".dl" == Path.GetExtension(logType) || ".hs" == Path.GetExtension(logType))
                    {
                        tempArray.Add(View.Model.Files.ElementAt(i));
                    }
                }
                    
                View.Model.LogFiles = tempArray.OrderByDescending(o => o.Created).ToList();

                // Both type lists are created together, with All first in the erase list; once
                // created, types are only added, never removed.
                if (View.Model.DownloadLogTypes == null || View.Model.EraseLogTypes == null)
                {
                    View.Model.DownloadLogTypes = new List<string>();
                    View.Model.EraseLogTypes = new List<string>();
                    View.Model.EraseLogTypes.Add("All");
                }


                for (int i = 0; i < View.Model.LogFiles.Count; i++)
                {
                    // Example: ENGINE_0001.dl and ENGINE_0002.hs both yield ENGINE, which is added
                    // once.
                    string name = View.Model.LogFiles.ElementAt(i).Name.Split('_')[0];
                    if (!View.Model.DownloadLogTypes.Contains(name))
                    {
                        View.Model.DownloadLogTypes.Add(name);
                        View.Model.EraseLogTypes.Add(name);
                    }
                }

                View.LogListUpdated();
            }
        }


        /// <summary>
        /// Runs on the worker thread and carries out one device file operation. It chooses the
        /// device by the configured address, raises the link speed, initializes the file service,
        /// runs the requested operation, stores its result for the completion handler, then
        /// restores the speed. Any early return leaves Result null.
        /// </summary>
        private void WorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var args = (FileOperationArguments)doWorkEventArgs.Argument;
            FileService fileService = null;

            if (args == null)
                return;
            if (currentConnection == null)
                return;

            // Get the connection based on the address in the config files
            int connectionAddress = _configurationService.GetConfiguration().CommDeviceID;
            // The configured address is cast to byte, so only its low 8 bits count: 300 becomes
            // 44.
            var connection = deviceRepository.GetByAddress((byte)connectionAddress);

            var connectionsB = deviceRepository.GetAllConnections();

            // When no device has the configured address, the first connection with a nonzero
            // address is used.
            foreach (var device in connectionsB)
            {
                if(connection == null && device.Address != 0)
                    connection = device;
            }

            if (connection == null)
                return;

            // Create file service
            fileService = new FileService(connection);

            if (fileService == null)
                return;

            var speed = new SpeedChange();

            bool ok, speedup;
            // SpeedUp reports whether it succeeded and whether the speed was raised. The work goes
            // on when both agree, both true or both false, and stops with a message when they
            // differ.
            speed.SpeedUp(currentConnection, out ok, out speedup);

            if ((!ok && speedup) || (ok && !speedup))
            {
                var message = "The PC failed to change the communication speed." + Environment.NewLine +
                              "Power cycle the display and reconnect USB to continue.";
                View.Invoke(new System.Action(() => MessageBox.Show(message)));
                return;
            }

            // Initialize
            try
            {
                // A failed initialization ends the operation silently with no result.
                fileService.Initialize();
            }
            catch (System.Exception )
            {
                return;   
            }
            

            switch (args.Operation)
            {
                case FileOperation.DirectoryListing:
                    doWorkEventArgs.Result = fileService.ListDirectory();
                    break;

                case FileOperation.Read:
                    doWorkEventArgs.Result = fileService.ReadFile(
                        sender,
                        (args as FileReadArguments).FilePathOnDevice,
                        (args as FileReadArguments).FilePathOnHost,
                        (args as FileReadArguments).FileSize);

                    // After the read returns, a pending cancel marks both the event args and the
                    // argument object, which DownloadRawFiles checks.
                    if (worker.CancellationPending)
                    {
                        doWorkEventArgs.Cancel = true;
                        args.OperationCancelled = true;
                    }

                    break;

                case FileOperation.Write:
                    doWorkEventArgs.Result = fileService.WriteFile(
                        sender,
                        (args as FileWriteArguments).FilePathOnDevice,
                        (args as FileWriteArguments).FilePathOnHost);
                    break;

                case FileOperation.Remove:
                    doWorkEventArgs.Result = fileService.RemoveFile(
                        (args as FileRemoveArguments).FilePathOnDevice);
                    break;
            }

            fileService.Dispose();

            // The speed is lowered again only when it was raised above.
            if (speedup)
            {
                bool speeddown, success;
                speed.SlowDown(currentConnection, out success, out speeddown);

                if (!speeddown || !success)
                {
                    var message = "The PC or Controller failed to change the communication speed." + Environment.NewLine +
                                  "Power cycle the display and reconnect USB to continue.";
                    View.Invoke(new System.Action(() => MessageBox.Show(message)));
                    return;
                }
            }
        }

        /// <summary>
        /// Passes the worker's progress percentage to the download progress bar.
        /// </summary>
        private void WorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            View.UpdateDownloadProgress(progressChangedEventArgs.ProgressPercentage);
        }

        /// <summary>
        /// Runs one device file operation on a new BackgroundWorker and blocks the caller until it
        /// ends, pumping UI messages meanwhile so progress and completion events are handled. Only
        /// a directory listing has a completion handler; other operations report back only through
        /// flags on the argument object.
        /// </summary>
        private bool ExecuteFileOperation(FileOperationArguments fileOpArgs)
        {
            // The flag is cleared so a reused argument object does not report an earlier cancel.
            fileOpArgs.OperationCancelled = false;
            // The new worker is kept in the field so ViewOnCancel can reach it.
            worker = new BackgroundWorker
                     {
                         WorkerSupportsCancellation = true,
                         WorkerReportsProgress = true
                     };

            var filesPresenter = new FileOperationsPresenter(new FileOperationsView());

            worker.DoWork += WorkerOnDoWork;
            worker.ProgressChanged += WorkerOnProgressChanged;
            switch (fileOpArgs.Operation)
            {
                case FileOperation.DirectoryListing:
                    worker.RunWorkerCompleted += DirectoryListCompleted;
                    break;

                case FileOperation.Read:
                    View.EnableControls(true);
                    break;
                
                case FileOperation.Write:
                    break;

                case FileOperation.CreateDirectory:
                    break;

                case FileOperation.Remove:
                    break;
            }

            // Controls stay off while the operation runs; the listing's completion handler or the
            // calling method turns them back on.
            View.EnableControls(false);
            worker.RunWorkerAsync(fileOpArgs);
            while (worker.IsBusy)
            {
                Application.DoEvents();
            }
            return true;
        }

        /// <summary>
        /// Turns the raw listing into FileInformation entries in Model.Files, unpacking each packed
        /// date and time. A failed, cancelled or empty result leaves an empty list, so
        /// UpdateLogList sees no files instead of stale ones.
        /// </summary>
        private void DirectoryListCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            View.EnableControls(true);

            if (e.Cancelled || e.Error != null || e.Result == null)
            {
                Log.Error("Directory Listing job failed.");
                View.Model.Files = new List<FileInformation>();
                return;
            }

            var fileInfo = (IList<ControllerFileInformation>)e.Result;
            FileInformation tempFilelogInfo = null;

            int year = 0;
            int month = 0;
            int day = 0;

            int hour = 0;
            int minutes = 0;
            int seconds = 0;

            if (fileInfo != null)
            {
                // Reset list
                View.Model.Files = new List<FileInformation>();

                foreach (var file in fileInfo)
                {
                    tempFilelogInfo = new FileInformation {Name = file.Name, Size = file.Size};

                    // Entries with a zero date or time keep Created null, which the date filters
                    // treat as undated.
                    if (0 != file.Date && 0 != file.Time)
                    {
                        // Date packs years after 1980 from bit 9 up, the month in bits 5 to 8 and
                        // the day in bits 0 to 4. Shifts bind tighter than &, so month is (Date >>
                        // 5) & 0xf.
                        year = (file.Date >> 9) + 1980;
                        day = file.Date & 0x1f;
                        month = file.Date >> 5 & 0xf;

                        // Time packs the hour from bit 11 up, minutes in bits 5 to 10 and the low
                        // four bits doubled as seconds. Example: Time 0x6A4C gives hour 13,
                        // minutes 18 and seconds 24.
                        hour = file.Time >> 11;
                        minutes = file.Time >> 5 & 0x3f;
                        seconds = (file.Time & 0xf)*2;

                        // An out-of-range field, such as month 0, makes the DateTime constructor
                        // throw ArgumentOutOfRangeException.
                        tempFilelogInfo.Created = new DateTime(year, month, day, hour, minutes, seconds);
                    }

                    View.Model.Files.Add(tempFilelogInfo);
                }
            }
            else
            {
                // Reset list
                View.Model.Files = new List<FileInformation>();
            }
        }
    }
}
