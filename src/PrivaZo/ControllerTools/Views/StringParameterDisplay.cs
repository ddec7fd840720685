/*
 * Provides an editor control for one string parameter, with its name, description, allowed length,
 * a text box and an include check box. Both constructors lead into InitializeDisplayComponents,
 * which builds the designer controls, fills the labels, sets the length text and the text box
 * limit from the descriptor, and locks the control for read-only descriptors. Typing in the box
 * ticks the include check box, and any change to that check box is passed on through
 * OnIncludeChanged. Value, Include and ShowValidation read and write the child controls directly.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    public partial class StringParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        /// <summary>
        /// Write-only. The limit goes straight into the text box's MaxLength, so typing stops at
        /// that many characters.
        /// </summary>
        private int Length
        {
            set
            {
                valueTextBox.MaxLength = value; 
            }
        }

        private void UpdateLength()
        {
            StringParameterDescriptor stringDescriptor = Descriptor as StringParameterDescriptor;
            if (stringDescriptor == null)
            {
                // Throws if Descriptor is not a StringParameterDescriptor, because the limits
                // below exist only on that type.
                throw new Exception("Parameter descriptor not of string parameter type");
            }
            StringBuilder text = new StringBuilder();
            text.Append("Length: ");
            // Int32.MinValue and Int32.MaxValue mean "no bound". For example, a minimum of 2 and a
            // maximum of 10 give "Length: 2 - 10 characters" and MaxLength 10. A minimum alone
            // changes only the label, not MaxLength.
            var minimumDefined = stringDescriptor.MinimumLength > Int32.MinValue;
            var maximumDefined = stringDescriptor.MaximumLength < Int32.MaxValue;
            if (minimumDefined && maximumDefined)
            {
                text.AppendFormat("{0} - {1} characters", stringDescriptor.MinimumLength, stringDescriptor.MaximumLength);
                this.Length = stringDescriptor.MaximumLength;
            }
            else if (minimumDefined)
            {
                text.Append("Minimum ");
                text.Append(stringDescriptor.MinimumLength);
                text.Append(" characters");
            }
            else if (maximumDefined)
            {
                text.Append("Maximum ");
                text.Append(stringDescriptor.MaximumLength);
                text.Append(" characters");
                this.Length = stringDescriptor.MaximumLength;
            }
            else
            {
                text.Append("No limit");
            }
            parameterLengthLabel.Text = text.ToString();
        }
        #region Construction

        public StringParameterDisplay(StringParameterDescriptor descriptor, bool includeVisible = true) 
            : base(descriptor)
        {
            InitializeDisplayComponents(descriptor, includeVisible);
        }

        public StringParameterDisplay(ControllerParameter parameter) 
            : base(parameter)
        {
            // The base class accepts any parameter, so the descriptor type is checked here. This
            // constructor always shows the include check box.
            StringParameterDescriptor descriptor = parameter.Descriptor as StringParameterDescriptor;
            if (descriptor == null)
            {
                throw new ArgumentException("Not an string parameter type.", "parameter");
            }
            InitializeDisplayComponents(descriptor, true);
        }

        private void InitializeDisplayComponents(StringParameterDescriptor descriptor, bool includeVisible)
        {
            // Must run first, because every child control used below is null until
            // InitializeComponent creates it.
            InitializeComponent();
            parameterNameLabel.Text = this.ParameterName;
            parameterDescriptionLabel.Text = descriptor.Description;
            includeCheckBox.Visible = includeVisible;
            UpdateLength();
            // A read-only setting is left out and cannot be included. Its text box also rejects
            // edits, so the key-press handler never ticks the check box for it.
            if (descriptor.ReadOnly)
            {
                Include = false;
                includeCheckBox.Enabled = false;
                valueTextBox.ReadOnly = true;
            }
        }
        
        #endregion
        
        #region Events

        private void includeCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            // Forwards every checked or unchecked change, whether it comes from the user, from
            // typing or from the Include setter.
            this.OnIncludeChanged(e);
        }

        #endregion

        #region IParameterEditingControl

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

        public object Value
        {
            get
            {
                return valueTextBox.Text;
            }
            set
            {
                // Null is shown as an empty box. Any value that is not a string throws and leaves
                // the text unchanged.
                if (value == null)
                {
                    value = string.Empty;
                }

                if (value is string)
                {
                    valueTextBox.Text = (string)value;
                    return;
                }
                throw new ArgumentException("Expected a string to set into the field", "value");
            }
        }
        
        public void ShowValidation(bool isValid, string result)
        {
            // A failed check turns the box red with white text. A null or empty message clears the
            // label instead of leaving an old one.
            if (!isValid)
            {
                valueTextBox.BackColor = System.Drawing.Color.Red;
                valueTextBox.ForeColor = System.Drawing.Color.White;
                if (!string.IsNullOrEmpty(result))
                {
                    this.validationResultLabel.Text = result;
                }
                else
                {
                    this.validationResultLabel.Text = "";
                }
            }
            else
            {
                // A passing check restores the default colors and clears any earlier message.
                valueTextBox.ResetBackColor();
                valueTextBox.ResetForeColor();
                this.validationResultLabel.Text = "";
            }
        }
        
        #endregion

        /// <summary>
        /// Any key press, including control keys such as Backspace, marks the setting for
        /// inclusion, unless the setting is read-only.
        /// </summary>
        private void valueTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // This check keeps read-only settings unincluded even if a key reaches the box.
            if (!valueTextBox.ReadOnly)
            {
                includeCheckBox.Checked = true;
            }
        }
    }
}
