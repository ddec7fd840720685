/*
 * Form for choosing an export name and target file, kept in step with an ExportParametersModel by
 * ExportParametersPresenter. UpdateDisplay copies the model's Name and FileName into the text
 * boxes and enables Export only when a filename is present. The filename box is read-only, so a
 * file can only be picked through the save dialog. Export copies the boxes back into the model and
 * then raises ExportClicked. The presenter fills the warning list with ResetParameterWarnings and
 * AddParameterWarning.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ControllerTools.Models;
using ControllerTools.Presenters;
using NLog;
using WinFormsMvp;

namespace ControllerTools.Views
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

        public void UpdateDisplay()
        {
            // Null or whitespace-only values show as an empty box.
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
            // Based on the box text, so a whitespace-only FileName keeps Export disabled.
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

        private void okButton_Click(object sender, EventArgs e)
        {
            // Guards the case where the model lost its filename after the button was enabled.
            if (string.IsNullOrWhiteSpace(Model.FileName))
            {
                MessageBox.Show("You must enter/select a filename before the export can be completed", "Export Parameters", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // FileName is refreshed from the read-only box, which UpdateDisplay last filled from
            // the model.
            Model.Name = exportNameTextBox.Text;
            Model.FileName = filenameTextBox.Text;

            var exportClickedEvent = ExportClicked;
            if (exportClickedEvent != null)
            {
                // A fresh CancelEventArgs is passed, and its Cancel flag is not read afterwards.
                exportClickedEvent(this, new CancelEventArgs());
            }
        }

        private void ExportParametersView_Validating(object sender, CancelEventArgs e)
        {
            // Only logs; it never cancels validation.
            Log.Debug("ExportParametersView_Validating");
        }

        private void selectFileButton_Click(object sender, EventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();
            // Lets the dialog offer only files with the .jcp extension.
            saveFileDialog.Filter = "PELSALIX Parameters Files|*.jcp";
            if (!string.IsNullOrWhiteSpace(Model.FileName))
            {
                // Starts the dialog at the current file's folder and name when one is set.
                saveFileDialog.FileName = Path.GetFileName(Model.FileName);
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(Model.FileName);
            }
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Only an OK result changes the model, so a cancelled dialog keeps the previous
                // file.
                Model.FileName = saveFileDialog.FileName;
                UpdateDisplay();
            }
        }
    }
}
