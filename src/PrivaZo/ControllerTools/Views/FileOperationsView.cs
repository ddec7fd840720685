/*
 * Fills a list of the controller's files from the model and turns button clicks into events for
 * the presenter named in the PresenterBinding attribute. The presenter drives it back through
 * ModelUpdated, EnableControls and UpdateFileOperationProgress. Each list row keeps its
 * FileInformation in Tag, and SelectedFile reads it back to build the download and remove
 * requests. The upload, download and remove events are declared as EventHandler but carry
 * FileUploadEventArgs, FileDownloadEventArgs or FileRemoveEventArgs, so handlers must cast.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using NLog;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Files tab: the controller's files, and buttons to list, upload, download and delete them.
    /// </summary>
    [PresenterBinding(typeof(FileOperationsPresenter))]
    public partial class FileOperationsView : FileOperationsViewSlice, IFileOperationsView
    {
        private static readonly Logger Log = LogManager.GetLogger("FileOperationsView");

        public FileOperationsView()
        {
            InitializeComponent();
        }

        public event EventHandler DirectoryListRequested;

        public event EventHandler FileRemoveRequested;

        public event EventHandler FileUploadRequested;

        public event EventHandler FileDownloadRequested;

        public void UpdateFileOperationProgress(int progress)
        {
            // ProgressBar.Value throws outside Minimum..Maximum, so the value is clamped first:
            // with 0..100, 130 becomes 100 and -5 becomes 0.
            operationProgressBar.Value = Math.Max(operationProgressBar.Minimum, Math.Min(operationProgressBar.Maximum, progress));
        }

        public void EnableControls(bool enable)
        {
            refreshButton.Enabled = enable;
            uploadButton.Enabled = enable;
            // Download and delete also need a selected row; filesListView_SelectedIndexChanged
            // keeps the same rule as the selection changes.
            downloadButton.Enabled = enable && filesListView.SelectedItems.Count > 0;
            deleteButton.Enabled = enable && filesListView.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Lists the model's files by name, size and creation time.
        /// </summary>
        public void ModelUpdated()
        {
            // Redrawing is held off while the list is rebuilt; because it is cleared first, a null
            // model or a null Files list leaves it empty.
            filesListView.BeginUpdate();
            filesListView.Items.Clear();
            if (Model != null && Model.Files != null)
            {
                foreach (var file in Model.Files)
                {
                    var item = new ListViewItem(file.Name);
                    // An unknown size or creation time leaves its column blank rather than showing
                    // a default value.
                    item.SubItems.Add(file.Size.HasValue ? file.Size.Value.ToString(CultureInfo.CurrentCulture) : string.Empty);
                    item.SubItems.Add(file.Created.HasValue ? file.Created.Value.ToString(CultureInfo.CurrentCulture) : string.Empty);
                    item.Tag = file;
                    filesListView.Items.Add(item);
                }
            }
            filesListView.EndUpdate();
            Log.Debug("{0} files listed", filesListView.Items.Count);
        }

        private FileInformation SelectedFile
        {
            // Only the first selected row counts; this gives null when nothing is selected or the
            // Tag is not a FileInformation.
            get { return filesListView.SelectedItems.Count > 0 ? filesListView.SelectedItems[0].Tag as FileInformation : null; }
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            DirectoryListRequested?.Invoke(this, EventArgs.Empty);
        }

        private void uploadButton_Click(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog();
            // A cancelled dialog raises nothing.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                FileUploadRequested?.Invoke(this, new FileUploadEventArgs { FilePath = dlg.FileName });
            }
        }

        private void downloadButton_Click(object sender, EventArgs e)
        {
            var file = SelectedFile;
            if (file == null)
            {
                return;
            }

            // The save dialog proposes the last path segment of the device name, so
            // "logs/LOG0001.dl" suggests "LOG0001.dl".
            var dlg = new SaveFileDialog { FileName = Path.GetFileName(file.Name) };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // An unknown size is sent as 0.
                FileDownloadRequested?.Invoke(this, new FileDownloadEventArgs
                {
                    FilePathOnDevice = file.Name,
                    FilePathOnHost = dlg.FileName,
                    FileSize = file.Size ?? 0
                });
            }
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            var file = SelectedFile;
            if (file != null && MessageBox.Show(string.Format("Delete {0} from the controller?", file.Name), "Delete File", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                FileRemoveRequested?.Invoke(this, new FileRemoveEventArgs { FilePath = file.Name });
            }
        }

        private void filesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // refreshButton.Enabled holds the last EnableControls argument, so selecting a row
            // while controls are disabled leaves download and delete disabled.
            downloadButton.Enabled = refreshButton.Enabled && filesListView.SelectedItems.Count > 0;
            deleteButton.Enabled = downloadButton.Enabled;
        }
    }

    /// <summary>
    /// The Windows Forms designer cannot load a form whose direct base class is generic, so this
    /// closed, non-generic class sits between the view and MainPartView.
    /// </summary>
    public class FileOperationsViewSlice : MainPartView<FileOperationsModel> { }
}
