using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ControllerTools.Common.Configuration;
using ControllerTools.Common.Parameters;

namespace ControllerTools.Views
{
    /// <summary>
    /// Represents a user control for displaying and editing a Boolean parameter.
    /// </summary>
    public partial class BooleanParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        /// <summary>
        /// Gets or sets the edited value.
        /// </summary>
        public object Value
        {
            get { return onRadioButton.Checked; }
            set
            {
                // Value must be a boxed bool, and null or any other type throws at the cast. Both
                // buttons are set so exactly one is checked.
                onRadioButton.Checked = (bool)value;
                offRadioButton.Checked = !(bool)value;
            }
        }

        public bool Include
        {
            get { return includeCheckBox.Checked; }
            set
            {
                includeCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanParameterDisplay"/> class with a given <see cref="BooleanParameterDescriptor"/>.
        /// </summary>
        /// <param name="descriptor">The descriptor of the displayed parameter.</param>
        /// <param name="includeVisible">Whether the include check box is shown.</param>
        public BooleanParameterDisplay(BooleanParameterDescriptor descriptor, bool includeVisible = true) : base(descriptor)
        {
            InitializeDisplayComponents(descriptor, includeVisible);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanParameterDisplay"/> class with a given <see cref="ControllerParameter"/>.
        /// </summary>
        /// <param name="parameter">The displayed parameter.</param>
        public BooleanParameterDisplay(ControllerParameter parameter) : base(parameter)
        {
            var descriptor = parameter.Descriptor as BooleanParameterDescriptor;
            if (descriptor == null)
                throw new ArgumentException("Not an boolean parameter type.", "parameter");
            InitializeDisplayComponents(descriptor);
        }

        private void InitializeDisplayComponents(BooleanParameterDescriptor descriptor, bool includeVisible = true)
        {
            // This must run first, because it creates the labels and buttons set below.
            InitializeComponent();

            parameterNameLabel.Text = ParameterName; 
            parameterDescriptionLabel.Text = descriptor.Description;

			onRadioButton.Text = descriptor.OnLabel;
			offRadioButton.Text = descriptor.OffLabel;

			includeCheckBox.Visible = includeVisible;

			// Starts on the off option, which raises the off button's CheckedChanged and so checks
			// the include box; a read-only parameter is excluded again below.
			Value = false;
            
			// Read-only parameters are excluded and every input is disabled, so the user cannot
			// change them.
			if (descriptor.ReadOnly)
			{
				Include = false;
				includeCheckBox.Enabled = false;
				offRadioButton.Enabled = false;
				onRadioButton.Enabled = false;
			}
        }

		public void ShowValidation(bool isValid, string result)
		{
			if (!isValid)
			{
				onRadioButton.ForeColor = Color.Red;
				offRadioButton.ForeColor = Color.Red;
                // A null or empty message leaves the label blank while the buttons still turn red.
                if (!String.IsNullOrEmpty(result))
                {
                    validationResultLabel.Text = result;
                }
                else
                {
                    validationResultLabel.Text = "";
                }
			}
			else
			{
                // Restores the inherited colour rather than a fixed one, so the buttons match the
                // parent again.
                onRadioButton.ResetForeColor();
				offRadioButton.ResetForeColor();
                validationResultLabel.Text = "";
            }
		}

		private void includeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			OnIncludeChanged(e);
		}

        /// <summary>
        /// Any change of option, whether by the user or through Value, checks the include box.
        /// </summary>
        private void onRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            includeCheckBox.Checked = true;
        }

        private void offRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            includeCheckBox.Checked = true;
        }
    }
}
