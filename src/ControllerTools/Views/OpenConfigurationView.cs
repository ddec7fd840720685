/*
 * Dialog that lists the configurations from its Model in a ListBox and lets the user open one,
 * optionally as the default. The presenter is attached through WinFormsMvp's PresenterBinding
 * attribute. The Open button carries DialogResult.OK, so a click closes a modal dialog after
 * openButton_Click copies the checkbox state into the model.
 */
using System;
using System.Windows.Forms;
using ControllerTools.Common;
using ControllerTools.Models;
using WinFormsMvp;
using ControllerTools.Presenters;

namespace ControllerTools.Views
{
    [PresenterBinding(typeof(OpenConfigurationPresenter))]
    public partial class OpenConfigurationView : OpenConfigurationViewSlice, IOpenConfigurationView
    {
        #region Public Properties

        /// <summary>
        /// Null when nothing is selected or the selected item is not a string.
        /// </summary>
        public string SelectedFile { get { return configurationsListBox.SelectedItem as string; } }

        #endregion Public Properties

        #region Constructor

        public OpenConfigurationView()
        {
            InitializeComponent();
        }

        #region IOpenConfigurationView Members

        public event EventHandler OpenSelected
        {
            add{}
            remove{}
        }

        public event EventHandler CancelSelected;

        /// <summary>
        /// After binding, an empty list leaves no selection, so Open and the default checkbox stay
        /// disabled; the checkbox is cleared on every bind.
        /// </summary>
        public void BindModel()
        {
            configurationsListBox.DataSource = Model.AvailableConfigurations;
            var itemSelected = configurationsListBox.SelectedItem != null;
            saveAsDefaultConfigurationCheckBox.Enabled = itemSelected;
            saveAsDefaultConfigurationCheckBox.Checked = false;
            openButton.Enabled = itemSelected;
        }

        #endregion IOpenConfigurationView Members

        #region Event Handlers

        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (CancelSelected != null)
            {
                CancelSelected(this, EventArgs.Empty);
            }
        }

        private void configurationsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        #endregion Event Handlers

        #endregion Constructor

        private void openButton_Click(object sender, EventArgs e)
        {
            Model.UseAsDefaultConfiguration = saveAsDefaultConfigurationCheckBox.Checked;
        }

        private void configurationsListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint gives -1 when the pointer is over no item; otherwise the item is
            // selected and the Open button clicked, so a double-click follows the same path as
            // Open.
            var index = this.configurationsListBox.IndexFromPoint(e.Location);
            if (index >= 0)
            {
                object o = this.configurationsListBox.Items[index];
                if (o != null)
                {
                    this.configurationsListBox.SelectedItem = o;
                    this.openButton.PerformClick();
                }
            }        
        }
    }
}
