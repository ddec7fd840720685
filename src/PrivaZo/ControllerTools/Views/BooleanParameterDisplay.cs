/*
 * Lets the user edit a boolean controller parameter with an on radio button and an off radio
 * button. An include check box marks whether the parameter takes part in a batch update. Choosing
 * either radio button ticks include. Read-only descriptors clear include and disable every input.
 * ShowValidation turns both radio labels red and shows the message text when validation fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    public partial class BooleanParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        #region "Overriden Properties"
        /// <summary>
        /// The value is true exactly when the on button is checked. The setter casts to bool, so a
        /// non-boolean value throws. Example: setting true checks on and unchecks off, and that
        /// change ticks include.
        /// </summary>
        public object Value
        {
            get
            {
                return onRadioButton.Checked;
            }
            set
            {
                onRadioButton.Checked = (bool)value;
                offRadioButton.Checked = !((bool)value);
            }
        }

        public BooleanParameterDisplay(BooleanParameterDescriptor descriptor, bool includeVisible = true)
            : base(descriptor)
        {
            InitializeDisplayComponents(descriptor, includeVisible);
        }
        
        /// <summary>
        /// Throws ArgumentException when the parameter's descriptor is not a
        /// BooleanParameterDescriptor. In this path the include check box is always visible.
        /// </summary>
        public BooleanParameterDisplay(ControllerParameter parameter)
            : base(parameter)
        {
            BooleanParameterDescriptor booleanParam = parameter.Descriptor as BooleanParameterDescriptor;

            if(booleanParam == null)
            {
                // Not a boolean parameter descriptor
                throw new ArgumentException("Not an boolean parameter type.", "parameter");
            }
            InitializeDisplayComponents(booleanParam, true);
        }
        #endregion

        private void InitializeDisplayComponents(BooleanParameterDescriptor descriptor, bool includeVisible)
        {
            // Runs first, because the controls set below are created here.
            InitializeComponent();
            parameterNameLabel.Text = this.ParameterName;
            parameterDescriptionLabel.Text = descriptor.Description;
            onRadioButton.Text = descriptor.OnLabel;
            offRadioButton.Text = descriptor.OffLabel;
            includeCheckBox.Visible = includeVisible;
            // Set before the read-only block, since setting it ticks the include box.
            Value = false;

            if(descriptor.ReadOnly)
            {
                // Done after Value is set so that a read-only display ends with include cleared,
                // even though setting Value ticked it.
                this.Include = false;
                includeCheckBox.Enabled = false;
                offRadioButton.Enabled = false;
                onRadioButton.Enabled = false;
            }
        }

        #region "Properties"
        /// <summary>
        /// Indicates whether or not this parameter display paticipates in a batch update.
        /// </summary>
        public bool Include
        {
            get
            {
                return includeCheckBox.Checked;
            }
            set
            {
                includeCheckBox.Checked = value;
            }
        }
        #endregion

        #region "Event Handlers"
        /// <summary>
        /// Passes every change of the include box, whether from the user or from code, to
        /// OnIncludeChanged.
        /// </summary>
        private void includeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            OnIncludeChanged(e);
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// When validation fails with a null or empty message, the radio labels stay red and the
        /// message label is cleared. When it passes, both labels go back to their inherited color.
        /// </summary>
        public void ShowValidation(bool isValid, string result)
        {
            if (!isValid)
            {
                this.onRadioButton.ForeColor = Color.Red;
                this.offRadioButton.ForeColor = Color.Red;
                if (!string.IsNullOrEmpty(result))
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
                this.onRadioButton.ResetForeColor();
                this.offRadioButton.ResetForeColor();
                validationResultLabel.Text = "";
            }

        }
        #endregion

        /// <summary>
        /// Fires when the button is either checked or unchecked, so any change to Value, including
        /// changes made from code, ticks include.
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
