/*
 * Dialog that shows what a chosen parameters file holds: its name, its creation time, the
 * configuration it was made for beside the current one, and the model's messages. The presenter
 * named in the PresenterBinding attribute fills the model and calls UpdateDisplay. Choosing a file
 * writes the path into the model before FileNameChanged is raised. The Import and Close buttons
 * only raise ImportClicked and CancelClicked.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using WinFormsMvp;
using WinFormsMvp.Forms;

namespace PrivaZo.ControllerTools.Views
{
    [PresenterBinding(typeof(ImportParametersPresenter))]
    public partial class ImportParametersView : ImportParametersViewSlice, IImportParametersView
    {
        public ImportParametersView()
        {
            InitializeComponent();
        }

        public event EventHandler ImportClicked;

        public event EventHandler CancelClicked;

        public event EventHandler FileNameChanged;

        /// <summary>
        /// Shows the file read, the configuration it was made for against the current one, and
        /// the messages; Import is enabled once a file is chosen.
        /// </summary>
        public void UpdateDisplay()
        {
            filenameTextBox.Text = Model.FileName ?? string.Empty;
            importNameTextBox.Text = Model.ImportName ?? string.Empty;
            timestampTextBox.Text = Model.ImportTimestamp.HasValue ? Model.ImportTimestamp.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            importConfigurationTextBox.Text = Model.ImportConfiguration.HasValue ? Model.ImportConfiguration.Value.ToString("B") : string.Empty;
            currentConfigurationTextBox.Text = Model.CurrentConfiguration.ToString("B");
            // A mismatch shows in red; a file with no configuration, or one that matches the
            // current one, keeps the normal text colour.
            importConfigurationTextBox.ForeColor = Model.ImportConfiguration.HasValue && Model.ImportConfiguration.Value != Model.CurrentConfiguration
                ? System.Drawing.Color.Red
                : System.Drawing.SystemColors.WindowText;

            // The list is rebuilt on every call; a null Messages leaves it empty.
            messagesListBox.Items.Clear();
            if (Model.Messages != null)
            {
                foreach (var message in Model.Messages)
                {
                    messagesListBox.Items.Add(message);
                }
            }

            // Import stays disabled, as the designer starts it, until the model has a non-blank
            // file name.
            importButton.Enabled = !string.IsNullOrWhiteSpace(Model.FileName);
        }

        /// <summary>
        /// Opens a file dialog filtered to .jcp files, starting in the folder of the file shown;
        /// only OK changes the model's file name.
        /// </summary>
        private void selectFileButton_Click(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = @"PELSALIX Parameters Files|*.jcp";

            // The dialog opens on the previous file's folder and name only when there is one;
            // otherwise it opens wherever the dialog defaults.
            if (!string.IsNullOrWhiteSpace(Model.FileName))
            {
                dlg.FileName = Path.GetFileName(Model.FileName);
                dlg.InitialDirectory = Path.GetDirectoryName(Model.FileName);
            }

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The model is updated before the event, so a handler reads the new path from
                // Model.
                Model.FileName = dlg.FileName;
                FileNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            ImportClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This button is also the form's CancelButton, so pressing Esc clicks it too:
        /// CancelClicked is raised either way, and its DialogResult.Cancel closes the dialog when
        /// it is shown modally.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ImportParametersViewSlice : MvpForm<ImportParametersModel> { }
}
