/*
 * Provides the log download, erase and offline parse screen. In the constructor, the default
 * checkboxes are ticked and optional controls are hidden; `ViewOptionsUpdated` reveals some of
 * them from `Model.LogOptions`, and `LogListUpdated` sizes the date pickers and fills the type
 * combo boxes from `Model`. The button handlers turn the mutually exclusive checkboxes into a
 * `LogDownloadEventArgs`, `LogEraseEventArgs` or `LogParseEventArgs` and raise the matching event.
 * The progress and enable methods marshal onto the UI thread with `Invoke` when called from
 * another thread.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ControllerTools.Models;
using ControllerTools.Presenters;
using NLog;
using WinFormsMvp;
using ControllerTools.DataLogging;

namespace ControllerTools.Views {
    [PresenterBinding(typeof (DataLoggingPresenter))]
    public partial class DataLoggingView : DataLoggingViewSlice, IDataLoggingView {
        /// <summary>
        /// Used only when the date bounds cannot be applied, to record each file's creation time.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("DataLoggingView");

        /// <summary>
        /// Starts with Tab Delimited and All Logs ticked, so a download can run without any other
        /// choice.
        /// </summary>
        public DataLoggingView() {
            InitializeComponent();

            tabDelimitedCheckBox.Checked = true;
            allLogsCheckBox.Checked = true;

            // Only Downloaded, Export Separate and the Options label are hidden and no method here
            // shows them again, so their checked state stays as set here or in the designer.
            OnlyDownloadedEraseCheckBox.Hide();
            OnlyDownloadedEraseCheckBox.Checked = false;

            // KML, Debug Logs and Raw stay hidden until `ViewOptionsUpdated` finds the matching
            // option.
            kmlCheckBox.Hide();
            kmlCheckboxLocal.Hide();

            debugLogsEraseCheckBox.Hide();

            rawCheckBox.Hide();

            exportSeparateCheckBox.Hide();

            optionsLabel.Hide();

            // A separate `BindingContext` gives this combo box its own currency manager, so its
            // selection does not follow other controls on the form that bind to the same list.
            eraseComboBox.BindingContext = new BindingContext();

            var message = "";
            downloadProgressBar.OverlayColor = System.Drawing.Color.Black;
            downloadProgressBar.Text = message;
        }

        /// <summary>
        /// Raised by the Download, Stop, Erase and Parse handlers with this view as sender; the
        /// download, erase and parse events carry their typed args.
        /// </summary>
        public event EventHandler LogDownload;
        public event EventHandler LogCancel;
        public event EventHandler LogErase;
        public event EventHandler LogParse;

        /// <summary>
        /// Only reveals controls, never hides them. An option `"kml"` shows both KML boxes,
        /// `"debug"` shows Debug Logs and Raw, and any other value is ignored. A null list changes
        /// nothing.
        /// </summary>
        public void ViewOptionsUpdated() {
            if (Model.LogOptions != null) {
                foreach (var option in Model.LogOptions) {
                    if (option.Option == "kml") {
                        kmlCheckBox.Show();
                        kmlCheckboxLocal.Show();
                    }

                    if (option.Option == "debug") {
                        debugLogsEraseCheckBox.Show();

                        rawCheckBox.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the available-log count, the date-range controls and both type lists from
        /// `Model`. The type lists are rebound even when `LogFiles` is null.
        /// </summary>
        public void LogListUpdated() {
            if (Model.LogFiles != null) {
                availableLogsTextBox.Text = Model.LogFiles.Count.ToString();

                // A date range needs at least two files, so with zero or one file the range
                // checkboxes and every date and time picker are disabled.
                if (Model.LogFiles.Count <= 1) {
                    dateRangeCheckBox.Enabled = false;
                    dateRangeEraseCheckBox.Enabled = false;

                    downloadDateTimePickerDatesTo.Enabled = false;
                    downloadDateTimePickerTimesTo.Enabled = false;

                    downloadDateTimePickerDatesFrom.Enabled = false;
                    downloadDateTimePickerTimesFrom.Enabled = false;

                    eraseDateTimePickerTo.Enabled = false;
                    eraseDateTimePickerFrom.Enabled = false;
                } else {
                    dateRangeCheckBox.Enabled = true;
                    dateRangeEraseCheckBox.Enabled = true;

                    downloadDateTimePickerDatesTo.Enabled = true;
                    downloadDateTimePickerTimesTo.Enabled = true;

                    downloadDateTimePickerDatesFrom.Enabled = true;
                    downloadDateTimePickerTimesFrom.Enabled = true;

                    eraseDateTimePickerTo.Enabled = true;
                    eraseDateTimePickerFrom.Enabled = true;
                }

                if (Model.LogFiles.Count != 0) {
                    // Bounds are set only when the last file is older than the first, which treats
                    // `LogFiles` as newest-first. For equal or ascending times, the earlier bounds
                    // stay.
                    if (Model.LogFiles.Last().Created < Model.LogFiles.First().Created) {
                        try {
                            // `MaxDate` is widened before `MinDate` is set, because a new minimum
                            // above the old maximum throws. For example, with an old maximum of
                            // day 10 and a new range of day 20 to day 30, setting the minimum to
                            // day 20 first would fail.
                            downloadDateTimePickerDatesTo.MaxDate = DateTimePicker.MaximumDateTime;
                            downloadDateTimePickerDatesTo.MinDate = Model.LogFiles.Last().Created.Value;
                            downloadDateTimePickerDatesTo.MaxDate = Model.LogFiles.First().Created.Value;

                            downloadDateTimePickerDatesFrom.MaxDate = DateTimePicker.MaximumDateTime;
                            downloadDateTimePickerDatesFrom.MinDate = Model.LogFiles.Last().Created.Value;
                            downloadDateTimePickerDatesFrom.MaxDate = Model.LogFiles.First().Created.Value;

                            eraseDateTimePickerTo.MaxDate = DateTimePicker.MaximumDateTime;
                            eraseDateTimePickerTo.MinDate = Model.LogFiles.Last().Created.Value;
                            eraseDateTimePickerTo.MaxDate = Model.LogFiles.First().Created.Value;

                            eraseDateTimePickerFrom.MaxDate = DateTimePicker.MaximumDateTime;
                            eraseDateTimePickerFrom.MinDate = Model.LogFiles.Last().Created.Value;
                            eraseDateTimePickerFrom.MaxDate = Model.LogFiles.First().Created.Value;
                        }
                        catch (ArgumentOutOfRangeException) {
                            dateRangeCheckBox.Enabled = false;
                            dateRangeEraseCheckBox.Enabled = false;

                            downloadDateTimePickerDatesTo.Enabled = false;
                            downloadDateTimePickerDatesFrom.Enabled = false;

                            eraseDateTimePickerTo.Enabled = false;
                            eraseDateTimePickerFrom.Enabled = false;

                            foreach (FileInformation file in Model.LogFiles) {
                                Log.Info("File Time: {0},{1}", file.Created.Value.ToShortDateString(), file.Created.Value.ToLongTimeString());
                            }
                        }
                    }
                }
            }

            if ((Model.DownloadLogTypes != null) || (Model.EraseLogTypes != null)) {
                // Clearing `DataSource` first forces a rebind even when the model hands back the
                // same list instance.
                downloadTypeComboBox.DataSource = null;
                downloadTypeComboBox.DataSource = Model.DownloadLogTypes;

                eraseComboBox.DataSource = null;
                eraseComboBox.DataSource = Model.EraseLogTypes;

                // Selects the first entry so the handlers read a type rather than an empty
                // selection; an empty list leaves no selection.
                if ((Model.DownloadLogTypes != null) && (Model.DownloadLogTypes.Count != 0)) {
                    downloadTypeComboBox.SelectedIndex = 0;
                }

                if ((Model.EraseLogTypes != null) && (Model.EraseLogTypes.Count != 0)) {
                    eraseComboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Re-enters itself through `Invoke` on the UI thread when called from a worker, then sets
        /// both buttons.
        /// </summary>
        public void EnableControls(Boolean enable) {
            if (downloadButton.InvokeRequired || eraseButton.InvokeRequired) {
                Invoke((MethodInvoker) (() => {
                    EnableControls(enable);
                }));

                return;
            }

            downloadButton.Enabled = enable;
            eraseButton.Enabled = enable;
        }

        /// <summary>
        /// Sets the Stop button directly without marshalling, so callers must already be on the UI
        /// thread.
        /// </summary>
        public void EnableDownloadStopButton(Boolean enable) {
            stopButton.Enabled = enable;
        }

        /// <summary>
        /// Matches `UpdateDownloadProgress` so it can be passed to `Invoke` with a boxed argument.
        /// </summary>
        private delegate void SetProgressValue(int progressValue);

        /// <summary>
        /// `Invoke` blocks the caller until the UI thread has applied the value. Out-of-range
        /// values are clamped, for example 130 to 100 and -4 to 0, so the bar's range is never
        /// exceeded.
        /// </summary>
        public void UpdateDownloadProgress(int progress) {
            if (downloadProgressBar.InvokeRequired) {
                SetProgressValue method = UpdateDownloadProgress;
                Invoke(method, new object[] { progress });
            }
            else {
                if (progress > 100) {
                    progress = 100;
                }
                else if (progress < 0) {
                    progress = 0;
                }
                downloadProgressBar.Value = progress;
            }
        }

        private delegate void SetFileProgress(int currentFileIndex, int totalFileCount);

        /// <summary>
        /// Shows the counts as given, for example 2 and 5 give "Downloading File 2 of 5". No
        /// conversion between 0-based and 1-based numbering is applied.
        /// </summary>
        public void UpdateDownloadingFileProgress(int currentFileIndex, int totalFileCount) {
            if (downloadProgressBar.InvokeRequired) {
                SetFileProgress method = UpdateDownloadingFileProgress;
                Invoke(method, new object[] { currentFileIndex, totalFileCount });
            }
            else {
                var message = "Downloading File " + currentFileIndex + " of " + totalFileCount;
                downloadProgressBar.OverlayColor = System.Drawing.Color.Black;
                downloadProgressBar.Text = message;
            }
        }

        /// <summary>
        /// Same as the downloading message, but labelled as decoding.
        /// </summary>
        public void UpdateDecodingFileProgress(int currentFileIndex, int totalFileCount) {
            if (downloadProgressBar.InvokeRequired) {
                SetFileProgress method = UpdateDecodingFileProgress;
                Invoke(method, new object[] { currentFileIndex, totalFileCount });
            }
            else {
                var message = "Decoding File " + currentFileIndex + " of " + totalFileCount;
                downloadProgressBar.OverlayColor = System.Drawing.Color.Black;
                downloadProgressBar.Text = message;
            }
        }

        private delegate void SetCsvProgress(string message, int progress);

        /// <summary>
        /// Combines a caller-supplied caption with a clamped percentage, marshalled like the other
        /// progress setters.
        /// </summary>
        public void UpdateCsvFileProgress(string message, int progress) {
            if (downloadProgressBar.InvokeRequired) {
                SetCsvProgress method = UpdateCsvFileProgress;
                Invoke(method, new object[] { message, progress });
            }
            else {
                downloadProgressBar.OverlayColor = System.Drawing.Color.Black;
                // Repeated calls with an unchanged caption move only the bar instead of
                // reassigning the text each time.
                if (!downloadProgressBar.Text.Equals(message)) {
                    downloadProgressBar.Text = message;
                }

                if (progress > 100) {
                    progress = 100;
                }
                else if (progress < 0) {
                    progress = 0;
                }

                downloadProgressBar.Value = progress;
            }
        }

        /// <summary>
        /// Replaces the caption but leaves the bar's value where the last update put it. There is
        /// no thread check here.
        /// </summary>
        public void ClearFileProgress() {
            var message = "Operation complete.";
            downloadProgressBar.OverlayColor = System.Drawing.Color.Black;
            downloadProgressBar.Text = message;
        }

        private void label5_Click(object sender, EventArgs e) {
        }

        /// <summary>
        /// Builds the download request: one mode, the log type, an output format and a save path.
        /// `LogDownload` is raised only after the user confirms the save dialog.
        /// </summary>
        private void downloadButton_Click(object sender, EventArgs e) {
            //Get download information
            var downloadLogArgs = new LogDownloadEventArgs();

            //Set download mode
            if (allLogsCheckBox.Checked && !mostRecentCheckBox.Checked && !dateRangeCheckBox.Checked) {
                downloadLogArgs.Mode = "allLogs";
            }
            else if (mostRecentCheckBox.Checked && !dateRangeCheckBox.Checked && !allLogsCheckBox.Checked) {
                try {
                    // Compares the requested count with the number shown as available. If there
                    // are 10 available, entering 3 gives `"mostRecent"` with `FileCount` 3, and
                    // entering 15 falls back to `"allLogs"`.
                    if ((Int32.Parse(mostRecentTextbox.Text) <= Int32.Parse(availableLogsTextBox.Text))) {
                        downloadLogArgs.Mode = "mostRecent";
                        try {
                            downloadLogArgs.FileCount = Int32.Parse(mostRecentTextbox.Text);
                        }
                        catch (FormatException) {
                            MessageBox.Show("Please enter a number of most recent files to download.");
                            return;
                        }
                    }
                    else {
                        downloadLogArgs.Mode = "allLogs";
                    }
                }
                catch (FormatException) {
                    MessageBox.Show("No log files to download or no connection");
                    return;
                }
            }
            else if (dateRangeCheckBox.Checked && !mostRecentCheckBox.Checked && !allLogsCheckBox.Checked) {
                downloadLogArgs.Mode = "dateRange";
                // Joins the date picked in one control with the time of day from the time-only
                // picker. For example, the chosen day at midnight plus 14:30:00 gives that day at
                // 14:30.
                downloadLogArgs.DateFrom = downloadDateTimePickerDatesFrom.Value.Date + downloadDateTimePickerTimesFrom.Value.TimeOfDay;
                downloadLogArgs.DateTo = downloadDateTimePickerDatesTo.Value.Date + downloadDateTimePickerTimesTo.Value.TimeOfDay;
            }
            else {
                MessageBox.Show("Please select a Mode");
                return;
            }

            // set export separate boolean
            downloadLogArgs.ExportSeparate = exportSeparateCheckBox.Checked;

            // Set log type
            downloadLogArgs.LogType = downloadTypeComboBox.GetItemText(downloadTypeComboBox.SelectedItem);

            //Set download format
            saveFileToDownloadDialog.FileName = null;

            // CSV and KML set the dialog's extension and filter. `"BOTH"` and `"RAW"` leave
            // whatever extension and filter the dialog last had.
            if (tabDelimitedCheckBox.Checked && !kmlCheckBox.Checked) {
                saveFileToDownloadDialog.DefaultExt = ".csv";
                saveFileToDownloadDialog.Filter = "Comma Separated Files (*.CSV)|*.CSV;";

                downloadLogArgs.Format = "CSV";
            }
            else if (kmlCheckBox.Checked && !tabDelimitedCheckBox.Checked) {
                saveFileToDownloadDialog.DefaultExt = ".kml";
                saveFileToDownloadDialog.Filter = "GPS Files (*.KML)|*.KML;";

                downloadLogArgs.Format = "KML";
            }
            else if (kmlCheckBox.Checked && tabDelimitedCheckBox.Checked) {
                downloadLogArgs.Format = "BOTH";
            }
            else if (rawCheckBox.Checked && !kmlCheckBox.Checked && !tabDelimitedCheckBox.Checked) {
                downloadLogArgs.Format = "RAW";
            }
            else {
                MessageBox.Show("Please select a Format");
                return;
            }

            if (DialogResult.OK == saveFileToDownloadDialog.ShowDialog()) {
                downloadLogArgs.FilePathOnHost = saveFileToDownloadDialog.FileName;
                // The directory is taken from the chosen path, so the presenter gets both the full
                // file path and its folder.
                downloadLogArgs.FileDirectory = Path.GetDirectoryName(saveFileToDownloadDialog.FileName);
                LogDownload(this, downloadLogArgs);
            }
        }

        /// <summary>
        /// Tab Delimited and KML may both be ticked, giving `"BOTH"`; either one clears Raw.
        /// </summary>
        private void tabDelimitedCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (tabDelimitedCheckBox.Checked) {
                rawCheckBox.Checked = false;
            }
        }

        private void kmlCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (kmlCheckBox.Checked) {
                rawCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Raw clears both text formats. The unchecks it causes fire those handlers, but they act
        /// only on a check.
        /// </summary>
        private void rawCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (rawCheckBox.Checked) {
                tabDelimitedCheckBox.Checked = false;
                kmlCheckBox.Checked = false;
            }
        }

        private void saveFileToDownloadDialog_FileOk(object sender, CancelEventArgs e) {
        }

        /// <summary>
        /// Ticking a mode clears the other two, but unticking leaves none selected. The cascade
        /// stops because each handler acts only when its own box becomes checked.
        /// </summary>
        private void allLogsCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (allLogsCheckBox.Checked) {
                mostRecentCheckBox.Checked = false;
                dateRangeCheckBox.Checked = false;
            }
        }

        private void mostRecentCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (mostRecentCheckBox.Checked) {
                allLogsCheckBox.Checked = false;
                dateRangeCheckBox.Checked = false;
            }
        }

        private void dateRangeCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (dateRangeCheckBox.Checked) {
                allLogsCheckBox.Checked = false;
                mostRecentCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// The first ticked mode in the order All, Only Downloaded, Date Range, Debug wins.
        /// `LogErase` is raised at once, with no confirmation dialog.
        /// </summary>
        private void eraseButton_Click(object sender, EventArgs e) {
            //Get erase information
            var eraseLogsArgs = new LogEraseEventArgs();

            //Set Erase mode
            if (allLogsEraseCheckBox.Checked) {
                eraseLogsArgs.Mode = "allLogs";
            }
            else if (OnlyDownloadedEraseCheckBox.Checked) {
                eraseLogsArgs.Mode = "onlyDownloaded";
            }
            else if (dateRangeEraseCheckBox.Checked) {
                eraseLogsArgs.Mode = "dateRange";
                // Unlike the download range, these pickers have no time-only partner, so the full
                // picker values are passed as they are.
                eraseLogsArgs.DateFrom = eraseDateTimePickerFrom.Value;
                eraseLogsArgs.DateTo = eraseDateTimePickerTo.Value;
            }
            else if (debugLogsEraseCheckBox.Checked) {
                eraseLogsArgs.Mode = "debugLogs";
            }
            else {
                MessageBox.Show("Please select a Mode");
                return;
            }

            // set log type
            eraseLogsArgs.LogType = eraseComboBox.GetItemText(eraseComboBox.SelectedItem);

            LogErase(this, eraseLogsArgs);
        }

        /// <summary>
        /// Keeps the four erase modes mutually exclusive in the same way as the download modes.
        /// </summary>
        private void allLogsEraseCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (allLogsEraseCheckBox.Checked) {
                OnlyDownloadedEraseCheckBox.Checked = false;
                dateRangeEraseCheckBox.Checked = false;
                debugLogsEraseCheckBox.Checked = false;
            }
        }

        private void OnlyDownloadedEraseCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (OnlyDownloadedEraseCheckBox.Checked) {
                allLogsEraseCheckBox.Checked = false;
                dateRangeEraseCheckBox.Checked = false;
                debugLogsEraseCheckBox.Checked = false;
            }
        }

        private void dateRangeEraseCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (dateRangeEraseCheckBox.Checked) {
                OnlyDownloadedEraseCheckBox.Checked = false;
                allLogsEraseCheckBox.Checked = false;
                debugLogsEraseCheckBox.Checked = false;
            }
        }

        private void debugLogsEraseCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (debugLogsEraseCheckBox.Checked) {
                OnlyDownloadedEraseCheckBox.Checked = false;
                allLogsEraseCheckBox.Checked = false;
                dateRangeEraseCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// The local format boxes exclude each other, so at most one of CSV or KML is chosen for
        /// parsing.
        /// </summary>
        private void tabDelimitedCheckboxLocal_CheckedChanged(object sender, EventArgs e)
        {
            if (tabDelimitedCheckboxLocal.Checked)
            {
                kmlCheckboxLocal.Checked = false;
            }
        }

        private void kmlCheckboxLocal_CheckedChanged(object sender, EventArgs e)
        {
            if (kmlCheckboxLocal.Checked)
            {
                tabDelimitedCheckboxLocal.Checked = false;
            }
        }

        /// <summary>
        /// Asks for one or more `.DL`/`.HS` logs, then an output name, and raises `LogParse` only
        /// if both dialogs return OK.
        /// </summary>
        private void parseButton_Click(object sender, EventArgs e) {
            //Get parsing (offline) information
            var parseLogArgs = new LogParseEventArgs();

            //Set offline operations info
            openFileParseDialog.FileName = null;
            saveFileParseDialog.FileName = null;
            if (tabDelimitedCheckboxLocal.Checked) {
                saveFileParseDialog.DefaultExt = ".csv";
                saveFileParseDialog.Filter = "Comma Separated Files (*.CSV)|*.CSV;";

                parseLogArgs.Format = "CSV";
            }
            else if (kmlCheckboxLocal.Checked) {
                saveFileParseDialog.DefaultExt = ".kml";
                saveFileParseDialog.Filter = "GPS Files (*.KML)|*.KML;";

                parseLogArgs.Format = "KML";
            }
            else {
                MessageBox.Show("Please select a Format");
                return;
            }

            openFileParseDialog.Filter = "Log Files (*.DL;*HS;)|*.DL;*.HS;";
            openFileParseDialog.Multiselect = true;

            if (DialogResult.OK == openFileParseDialog.ShowDialog()) {
                parseLogArgs.FilePathsOnHost = openFileParseDialog.FileNames;
                // `FileName` holds the first selected file, so the folder of that file is sent as
                // the directory of the whole selection.
                parseLogArgs.FileDirectory = Path.GetDirectoryName(openFileParseDialog.FileName);
                if (DialogResult.OK == saveFileParseDialog.ShowDialog()) {
                    // Only the file name of the save path is passed, not its folder; the directory
                    // sent is the input files' folder.
                    var fileName = Path.GetFileName(saveFileParseDialog.FileName);
                    if ((fileName != null) && (fileName != string.Empty)) {
                        parseLogArgs.SaveFileName = fileName;
                    }
                    else {
                        // Falls back to a `.csv` name even when KML was chosen.
                        parseLogArgs.SaveFileName = "parsedLogs.csv";
                    }
                    LogParse(this, parseLogArgs);
                }
            }
        }

        private void stopButton_Click(object sender, EventArgs e) {
            // Sends no event args; the presenter receives only the sender.
            LogCancel(this, null);
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e) {

        }

        private void availableLogsTextBox_TextChanged(object sender, EventArgs e) {

        }
    }
}
