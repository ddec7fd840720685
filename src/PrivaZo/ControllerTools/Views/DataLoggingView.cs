/*
 * Turns the user's choices on two checkbox panels into download and erase requests that go to the
 * bound presenter through the LogDownload and LogErase events, each with its own event-args
 * object. Each group of checkboxes acts like radio buttons: a handler that sees its box checked
 * clears the other boxes in the group, and the click handlers reject any state with no box
 * checked. LogListUpdated reads Model.LogFiles to show how many logs exist and to limit all four
 * date pickers to the span of those logs. UpdateDownloadProgress may be called from any thread and
 * moves itself onto the UI thread before touching the progress bar.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    [PresenterBinding(typeof(DataLoggingPresenter))]
    public partial class DataLoggingView : DataLoggingViewSlice, IDataLoggingView
    {
        #region Events
        /// <summary>
        /// Raised with a LogDownloadEventArgs once a save path has been chosen; LogErase carries a
        /// LogEraseEventArgs, so handlers cast the EventArgs to the type they expect.
        /// </summary>
        public event EventHandler LogDownload;
        public event EventHandler LogErase;
        #endregion

        #region Constructor
        public DataLoggingView()
        {
            InitializeComponent();
            // These defaults let the first Download or Erase click succeed with no further
            // choices; setting Checked runs the CheckedChanged handlers, which clear the other
            // boxes in each group.
            tabDelimitedCheckBox.Checked = true;
            allLogsCheckBox.Checked = true;
            OnlyDownloadedEraseCheckBox.Checked = true;
        }
        #endregion

        #region IView Methods
        public void LogListUpdated()
        {
            if (Model.LogFiles != null)
            {
                availableLogsTextBox.Text = Model.LogFiles.Count.ToString();
                if (Model.LogFiles.Count != 0)
                {
                    // The last entry is taken as the oldest log and the first as the newest. If
                    // the two are equal, out of order, or either is null (a lifted comparison is
                    // then false), the pickers keep their previous limits.
                    DateTime? Start = Model.LogFiles.Last().Created;
                    DateTime? Stop = Model.LogFiles.First().Created;
                    if (Start < Stop)
                    {
                        // MaxDate is first raised to the largest allowed value so that assigning a
                        // MinDate later than the old MaxDate does not throw, since DateTimePicker
                        // requires MinDate <= MaxDate at every step.
                        downloadDateTimePickerTo.MaxDate = DateTimePicker.MaximumDateTime;
                        downloadDateTimePickerTo.MinDate = (DateTime)Model.LogFiles.Last().Created;
                        downloadDateTimePickerTo.MaxDate = (DateTime)Model.LogFiles.First().Created;
                        downloadDateTimePickerFrom.MaxDate = DateTimePicker.MaximumDateTime;
                        downloadDateTimePickerFrom.MinDate = (DateTime)Model.LogFiles.Last().Created;
                        downloadDateTimePickerFrom.MaxDate = (DateTime)Model.LogFiles.First().Created;
                        eraseDateTimePickerTo.MaxDate = DateTimePicker.MaximumDateTime;
                        eraseDateTimePickerTo.MinDate = (DateTime)Model.LogFiles.Last().Created;
                        eraseDateTimePickerTo.MaxDate = (DateTime)Model.LogFiles.First().Created;
                        eraseDateTimePickerFrom.MaxDate = DateTimePicker.MaximumDateTime;
                        eraseDateTimePickerFrom.MinDate = (DateTime)Model.LogFiles.Last().Created;
                        eraseDateTimePickerFrom.MaxDate = (DateTime)Model.LogFiles.First().Created;
                    }
                }
            }
        }

        /// <summary>
        /// Only the two action buttons change; the mode and format checkboxes stay usable either
        /// way.
        /// </summary>
        public void EnableControls(bool enable)
        {
            downloadButton.Enabled = enable;
            eraseButton.Enabled = enable;
        }
        #endregion

        private void label5_Click(object sender, EventArgs e)
        {

        }

        private void downloadButton_Click(object sender, EventArgs e)
        {
            LogDownloadEventArgs downloadInfo = new LogDownloadEventArgs();

            // Exactly one mode must be checked. The sibling-clearing handlers prevent two from
            // being checked, but unchecking the current box leaves none, which falls through to
            // the final else.
            if (allLogsCheckBox.Checked && !mostRecentCheckBox.Checked && !dateRangeCheckBox.Checked)
            {
                downloadInfo.Mode = @"allLogs";
            }
            else if (mostRecentCheckBox.Checked && !dateRangeCheckBox.Checked && !allLogsCheckBox.Checked)
            {
                downloadInfo.Mode = @"mostRecent";
                int fileCount;
                // Only whether the text parses is checked: "5" gives FileCount 5, while "" or
                // "abc" shows a message and raises nothing.
                if (!int.TryParse(mostRecentTextbox.Text, out fileCount))
                {
                    // no valid number of logs entered
                    MessageBox.Show(@"Please enter the number of logs");
                    return;
                }
                downloadInfo.FileCount = fileCount;
            }
            else if (dateRangeCheckBox.Checked && !mostRecentCheckBox.Checked && !allLogsCheckBox.Checked)
            {
                downloadInfo.Mode = @"dateRange";
                downloadInfo.DateFrom = downloadDateTimePickerFrom.Value;
                downloadInfo.DateTo = downloadDateTimePickerTo.Value;
            }
            else
            {
                // no Mode is selected
                MessageBox.Show(@"Please select a Mode");
                return;
            }

            // clear the prior selected file
            saveFileToDownloadDialog.FileName = null;

            // Tab-delimited output is written with a .csv extension. The same dotted string
            // becomes both the dialog's default extension and the requested format.
            if (tabDelimitedCheckBox.Checked)
            {
                saveFileToDownloadDialog.DefaultExt = ".csv";
                downloadInfo.Format = ".csv";
            }
            else
                if (kmlCheckBox.Checked)
                {
                    saveFileToDownloadDialog.DefaultExt = ".kml";
                    downloadInfo.Format = ".kml";
                }
                else
                {
                    // no file format selected
                    MessageBox.Show(@"Please select a Format");
                    return;
                }

            // If the dialog is cancelled, no event is raised. For a chosen file C:\logs\a.csv,
            // FileDirectory becomes C:\logs.
            if (DialogResult.OK == saveFileToDownloadDialog.ShowDialog())
            {
                downloadInfo.FilePathOnHost = saveFileToDownloadDialog.FileName;
                downloadInfo.FileDirectory = System.IO.Path.GetDirectoryName(saveFileToDownloadDialog.FileName);
                this.LogDownload(this, downloadInfo);
            }
        }

        /// <summary>
        /// The two format boxes exclude each other. Unchecking one does not check the other, so
        /// both can end up clear, and the download click catches that case.
        /// </summary>
        private void tabDelimitedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (tabDelimitedCheckBox.Checked)
                kmlCheckBox.Checked = false;
        }

        private void kmlCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (kmlCheckBox.Checked)
                tabDelimitedCheckBox.Checked = false;
        }

        private void saveFileToDownloadDialog_FileOk(object sender, CancelEventArgs e)
        {

        }

        private void allLogsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (allLogsCheckBox.Checked)
            {
                mostRecentCheckBox.Checked = false;
                dateRangeCheckBox.Checked = false;
            }
        }

        private void mostRecentCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (mostRecentCheckBox.Checked)
            {
                allLogsCheckBox.Checked = false;
                dateRangeCheckBox.Checked = false;
            }
        }

        private void dateRangeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (dateRangeCheckBox.Checked)
            {
                allLogsCheckBox.Checked = false;
                mostRecentCheckBox.Checked = false;
            }
        }

        private delegate void SetProgressValue(int progressValue);

        /// <summary>
        /// Invoke re-enters this method on the UI thread with the same value. The value is then
        /// clamped to 0..100, because ProgressBar.Value throws outside Minimum..Maximum, which
        /// default to that range. For example, 130 becomes 100 and -5 becomes 0.
        /// </summary>
        public void UpdateDownloadProgress(int progress)
        {
            if (downloadProgressBar.InvokeRequired)
            {
                Invoke(new SetProgressValue(UpdateDownloadProgress), new object[] { progress });
            }
            else
            {
                if (progress > 100)
                {
                    progress = 100;
                }
                else
                    if (progress < 0)
                    {
                        progress = 0;
                    }
                downloadProgressBar.Value = progress;
            }
        }

        private void eraseButton_Click(object sender, EventArgs e)
        {
            LogEraseEventArgs eraseInfo = new LogEraseEventArgs();

            // Unlike download, the erase modes are tested in a fixed order without requiring the
            // other boxes to be clear: all logs, then only downloaded, then date range.
            if (allLogsEraseCheckBox.Checked)
            {
                eraseInfo.Mode = @"allLogs";
            }
            else if (OnlyDownloadedEraseCheckBox.Checked)
            {
                eraseInfo.Mode = @"onlyDownloaded";
            }
            else if (dateRangeEraseCheckBox.Checked)
            {
                eraseInfo.Mode = @"dateRange";
                eraseInfo.DateFrom = eraseDateTimePickerFrom.Value;
                eraseInfo.DateTo = eraseDateTimePickerTo.Value;
            }
            else
            {
                // no Mode is selected
                MessageBox.Show(@"Please select a Mode");
                return;
            }
            // The request is raised right away, with no confirmation step before the erase.
            this.LogErase(this, eraseInfo);
        }

        /// <summary>
        /// The three erase checkboxes use the same pattern: checking one clears the other two.
        /// </summary>
        private void allLogsEraseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (allLogsEraseCheckBox.Checked)
            {
                OnlyDownloadedEraseCheckBox.Checked = false;
                dateRangeEraseCheckBox.Checked = false;
            }
        }

        private void OnlyDownloadedEraseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (OnlyDownloadedEraseCheckBox.Checked)
            {
                allLogsEraseCheckBox.Checked = false;
                dateRangeEraseCheckBox.Checked = false;
            }
        }

        private void dateRangeEraseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (dateRangeEraseCheckBox.Checked)
            {
                OnlyDownloadedEraseCheckBox.Checked = false;
                allLogsEraseCheckBox.Checked = false;
            }
        }
    }


    /// <summary>
    /// Gives the view a non-generic base class that fixes MainPartView to DataLoggingModel, which
    /// is the source of the Model property used above.
    /// </summary>
    public class DataLoggingViewSlice : MainPartView<DataLoggingModel> { }
}
