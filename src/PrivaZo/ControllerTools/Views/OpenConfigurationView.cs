/*
 * A dialog that lists the model's available configuration names, lets the user pick one and
 * optionally mark it as the default, and closes with OK or Cancel through the buttons'
 * DialogResult values. OpenConfigurationPresenter is bound through the PresenterBinding attribute.
 * BindModel fills the list, and the Open click writes the checkbox state back to the model.
 */
using System;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Configuration;
using PrivaZo.ControllerTools.Models;
using PrivaZo.ControllerTools.Presenters;
using WinFormsMvp;
using WinFormsMvp.Forms;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Closes the generic MvpForm over OpenConfigurationModel so that the view's partial class has
    /// a non-generic base.
    /// </summary>
    public class OpenConfigurationViewSlice : MvpForm<OpenConfigurationModel>
    {

    }

    [PresenterBinding(typeof(OpenConfigurationPresenter))]
    public partial class OpenConfigurationView : OpenConfigurationViewSlice, IOpenConfigurationView
    {

        public OpenConfigurationView()
        {
            InitializeComponent();
        }

        public event EventHandler OpenSelected
        {
            add => throw new NotSupportedException();
            remove { }
        }

        public event EventHandler CancelSelected;

        /// <summary>
        /// Null when nothing is selected or when the selected item is not a string.
        /// </summary>
        public String SelectedFile => configurationsListBox.SelectedItem as String;

        /// <summary>
        /// With an empty list nothing is selected, so Open and the default checkbox are disabled;
        /// the checkbox is cleared on every bind.
        /// </summary>
        public void BindModel()
        {
            configurationsListBox.DataSource = Model.AvailableConfigurations;
            var enabled = (configurationsListBox.SelectedItem != null);

            saveAsDefaultConfigurationCheckBox.Enabled = enabled;
            saveAsDefaultConfigurationCheckBox.Checked = false;
            openButton.Enabled = enabled;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            CancelSelected?.Invoke(this, EventArgs.Empty);
        }

        private void configurationsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The button's DialogResult is OK, so the dialog closes after this handler copies the
        /// checkbox into the model.
        /// </summary>
        private void openButton_Click(object sender, EventArgs e)
        {

            Model.UseAsDefaultConfiguration = saveAsDefaultConfigurationCheckBox.Checked;

        }

        /// <summary>
        /// IndexFromPoint gives -1 when the click is not over an item; otherwise the item is
        /// selected and the same Open click path runs.
        /// </summary>
        private void configurationsListBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var index = configurationsListBox.IndexFromPoint(e.Location);
            if (index >= 0)
            {
                var item = configurationsListBox.Items[index];
                if (item != null)
                {
                    configurationsListBox.SelectedItem = item;
                    openButton.PerformClick();
                }
            }
        }
    }
}
