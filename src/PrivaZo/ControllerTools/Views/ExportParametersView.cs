/*
 * A dialog that collects an export name and a target file, copies them into the model and raises
 * ExportClicked for the bound presenter. UpdateDisplay mirrors the model into the text boxes and
 * enables Export only once a file name is set. The file name changes only through the save dialog,
 * since its text box is read-only. The presenter reports problems through ResetParameterWarnings
 * and AddParameterWarning, which fill the list box.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using NLog;
using WinFormsMvp;
using WinFormsMvp.Forms;

namespace PrivaZo.ControllerTools.Views
{
    [PresenterBinding(typeof(ExportParametersPresenter))]
    public partial class ExportParametersView : ExportParametersViewSlice, IExportParametersView
    {
        private static readonly Logger Log = LogManager.GetLogger("ExportParametersView");

        public ExportParametersView()
        {
            InitializeComponent();
        }

        public event CancelEventHandler ExportClicked;

        /// <summary>
        /// Whitespace-only model values show as empty text, so a blank file name keeps Export
        /// disabled.
        /// </summary>
        public void UpdateDisplay()
        {
            if (string.IsNullOrWhiteSpace(Model.FileName))
            {
                filenameTextBox.Text = string.Empty;
            }
            else
            {
                filenameTextBox.Text = Model.FileName;
            }

            if (string.IsNullOrWhiteSpace(Model.Name))
            {
                exportNameTextBox.Text = string.Empty;
            }
            else
            {
                exportNameTextBox.Text = Model.Name;
            }

            okButton.Enabled = !string.IsNullOrWhiteSpace(filenameTextBox.Text);
        }

        public void ResetParameterWarnings()
        {
            messagesListBox.Items.Clear();
        }

        public void AddParameterWarning(string description)
        {
            messagesListBox.Items.Add(description);
        }

        /// <summary>
        /// Export stays disabled without a file name, but this check still stops the export and
        /// warns if the model has none.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Model.FileName))
            {
                MessageBox.Show("You must enter/select a filename before the export can be completed", "Export Parameters", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The name is copied from its editable box only here, so edits reach the model only
            // when Export is clicked.
            Model.Name = exportNameTextBox.Text;
            Model.FileName = filenameTextBox.Text;
            var handler = ExportClicked;
            if (handler != null)
            {
                // A fresh CancelEventArgs is passed, and this method does not read it afterwards.
                handler(this, new CancelEventArgs());
            }
        }

        private void ExportParametersView_Validating(object sender, CancelEventArgs e)
        {
            Log.Debug("ExportParametersView_Validating");
        }

        private void selectFileButton_Click(object sender, EventArgs e)
        {
            var dlg = new SaveFileDialog();
            dlg.Filter = @"PELSALIX Parameters Files|*.jcp";

            if (!string.IsNullOrWhiteSpace(Model.FileName))
            {
                // Seeds the dialog with the current file so a second pick starts in the same
                // folder.
                dlg.FileName = Path.GetFileName(Model.FileName);
                dlg.InitialDirectory = Path.GetDirectoryName(Model.FileName);
            }

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Only an OK result changes the model; cancelling leaves the earlier file and
                // display as they were.
                Model.FileName = dlg.FileName;
                UpdateDisplay();
            }
        }
    }

    public class ExportParametersViewSlice : MvpForm<ExportParametersModel> { }
}
