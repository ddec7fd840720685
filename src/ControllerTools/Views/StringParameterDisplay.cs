/*
 * A WinForms control that edits one string setting. Both constructors end in
 * InitializeDisplayComponents, which builds the child controls, fills the name, description and
 * length labels from the descriptor, and applies the read-only state. Value reads and writes the
 * text box directly, and Include mirrors the checkbox, whose state changes are passed on through
 * OnIncludeChanged. Keyboard input in an editable field ticks the checkbox, and ShowValidation
 * recolours the field and sets the message from an outside validation result.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ControllerTools.Common.Parameters;

namespace ControllerTools.Views
{
    /// <summary>
    /// Editor for one string setting. Limits typed input to the descriptor's maximum length, and
    /// typing ticks the include box.
    /// </summary>
    public class StringParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        /// <summary>
        /// Container that Dispose releases, but only when it is not null.
        /// </summary>
        private IContainer components;

        private Label parameterNameLabel;
        private TextBox valueTextBox;
        private Label parameterDescriptionLabel;
        private Label parameterLengthLabel;
        private CheckBox includeCheckBox;
        private Label validationResultLabel;

        /// <summary>
        /// Setting this in code also raises CheckStateChanged, and so OnIncludeChanged, whenever
        /// the checked state actually changes.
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

        public object Value
        {
            get
            {
                // Always a string: a null set earlier comes back as an empty string, and text set
                // through Value may be longer than MaxLength.
                return valueTextBox.Text;
            }

            set
            {
                // Null is shown as an empty field. Any other non-string type throws.
                if(value == null)
                {
                    value = string.Empty;
                }

                // Only an actual string passes, so a number or char is rejected rather than
                // converted.
                if(value is string)
                {
                    valueTextBox.Text = (string)value;
                }
                else
                {
                    throw new System.ArgumentException("Expected a string to set into the field", "value");
                }
            }
        }

        /// <summary>
        /// MaxLength caps only what the user types. Text set through Value is not cut to this
        /// length.
        /// </summary>
        private int Length
        {
            set
            {
                valueTextBox.MaxLength = value;
            }
        }

        public StringParameterDisplay(StringParameterDescriptor descriptor, bool includeVisible = true)
            :base(descriptor)
        {
            InitializeDisplayComponents(descriptor, includeVisible);
        }

        public StringParameterDisplay(ControllerParameter parameter)
            : base(parameter)
        {
            // Throws unless the descriptor is a string one. This overload always shows the include
            // box.
            StringParameterDescriptor descriptor = parameter.Descriptor as StringParameterDescriptor;

            if(descriptor == null)
            {
                throw new System.ArgumentException("Not an string parameter type.", "parameter");
            }

            InitializeDisplayComponents(descriptor, true);
        }

        /// <summary>
        /// On failure the text box turns red with white text; on success both colours go back to
        /// the control defaults and the message is cleared.
        /// </summary>
        public void ShowValidation(bool isValid, string result)
        {
            if (!isValid)
            {
                valueTextBox.BackColor = Color.Red;
                valueTextBox.ForeColor = Color.White;

                if (!string.IsNullOrEmpty(result))
                {
                    validationResultLabel.Text = (result);
                }
                else
                {
                    // A failure with no message keeps the red colours but clears any old message.
                    validationResultLabel.Text = "";
                }
            }
            else
            {
                valueTextBox.ResetBackColor();
                valueTextBox.ResetForeColor();
                validationResultLabel.Text = "";
            }
        }

        private void UpdateLength()
        {
            StringParameterDescriptor descriptor = Descriptor as StringParameterDescriptor;

            // Fails fast if the stored descriptor is not a string descriptor, before any label
            // text is built.
            if(descriptor == null)
            {
                throw new System.Exception("Parameter descriptor not of string parameter type");
            }

            StringBuilder lengthString = new StringBuilder();
            lengthString.Append("Length: ");

            // int.MinValue and int.MaxValue mean "no bound", so only other values count as limits.
            // For example, min 1 and max 16 give "Length: 1 - 16 characters" and MaxLength 16.
            bool hasMinimumLength = descriptor.MinimumLength > int.MinValue;
            bool hasMaximumLength = descriptor.MaximumLength < int.MaxValue;

            if(hasMinimumLength && hasMaximumLength)
            {
                lengthString.AppendFormat("{0} - {1} characters", descriptor.MinimumLength, descriptor.MaximumLength);
                Length = descriptor.MaximumLength;
            }
            else if (hasMinimumLength)
            {
                // With only a minimum, MaxLength is left at the TextBox default, so typing is not
                // capped.
                lengthString.Append("Minimum ");
                lengthString.Append(descriptor.MinimumLength);
                lengthString.Append(" characters");
            }
            else if (hasMaximumLength)
            {
                // A maximum alone gives, for example, "Length: Maximum 32 characters" and caps
                // typing at 32 characters.
                lengthString.Append("Maximum ");
                lengthString.Append(descriptor.MaximumLength);
                lengthString.Append(" characters");
                Length = descriptor.MaximumLength;
            }
            else
            {
                // With neither bound the label reads "Length: No limit" and MaxLength keeps its
                // TextBox default.
                lengthString.Append("No limit");
            }

            parameterLengthLabel.Text = lengthString.ToString();
        }

        private void InitializeDisplayComponents(StringParameterDescriptor descriptor, bool includeVisible)
        {
            // Must run first, because every control field is null until it does.
            InitializeComponent();

            parameterNameLabel.Text = ParameterName;
            parameterDescriptionLabel.Text = descriptor.Description;

            includeCheckBox.Visible = includeVisible;


            // Reads the descriptor through the base class, so the base constructor must already
            // have stored it.
            UpdateLength();

            if(descriptor.ReadOnly)
            {
                // Cleared before the box is disabled. If it was ticked, CheckStateChanged still
                // raises OnIncludeChanged.
                Include = false;
                // Disabled so the user cannot tick it again, while the text box is only made
                // ReadOnly, so its text can still be selected and copied but not edited.
                includeCheckBox.Enabled = false;
                valueTextBox.ReadOnly = true;
            }
        }

        private void includeCheckBox_CheckStateChanged(object sender, System.EventArgs e)
        {
            OnIncludeChanged(e);
        }

        private void valueTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress fires only for keyboard input, so setting Value in code does not tick the
            // include box.
            if(!valueTextBox.ReadOnly)
            {
                // A read-only field still receives key presses, so the ReadOnly check keeps a
                // read-only parameter excluded.
                includeCheckBox.Checked = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // A true disposing flag means the call came from Dispose(), so the managed components
            // may be released here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions the child controls and wires the KeyPress and CheckStateChanged
        /// handlers; the "label1" placeholder texts are replaced in InitializeDisplayComponents,
        /// and the validation label starts empty in red.
        /// </summary>
        private void InitializeComponent()
        {
            this.parameterNameLabel = new System.Windows.Forms.Label();
            this.valueTextBox = new System.Windows.Forms.TextBox();
            this.parameterDescriptionLabel = new System.Windows.Forms.Label();
            this.parameterLengthLabel = new System.Windows.Forms.Label();
            this.includeCheckBox = new System.Windows.Forms.CheckBox();
            this.validationResultLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // parameterNameLabel
            // 
            this.parameterNameLabel.AutoSize = true;
            this.parameterNameLabel.Location = new System.Drawing.Point(20, 11);
            this.parameterNameLabel.Name = "parameterNameLabel";
            this.parameterNameLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterNameLabel.TabIndex = 0;
            this.parameterNameLabel.Text = "label1";
            // 
            // valueTextBox
            // 
            this.valueTextBox.Location = new System.Drawing.Point(30, 38);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new System.Drawing.Size(279, 20);
            this.valueTextBox.TabIndex = 1;
            this.valueTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(valueTextBox_KeyPress);
            // 
            // parameterDescriptionLabel
            // 
            this.parameterDescriptionLabel.AutoSize = true;
            this.parameterDescriptionLabel.Location = new System.Drawing.Point(30, 85);
            this.parameterDescriptionLabel.MaximumSize = new System.Drawing.Size(350, 0);
            this.parameterDescriptionLabel.Name = "parameterDescriptionLabel";
            this.parameterDescriptionLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterDescriptionLabel.TabIndex = 2;
            this.parameterDescriptionLabel.Text = "label1";
            // 
            // parameterLengthLabel
            // 
            this.parameterLengthLabel.AutoSize = true;
            this.parameterLengthLabel.Location = new System.Drawing.Point(30, 68);
            this.parameterLengthLabel.Name = "parameterLengthLabel";
            this.parameterLengthLabel.Size = new System.Drawing.Size(35, 13);
            this.parameterLengthLabel.TabIndex = 3;
            this.parameterLengthLabel.Text = "label1";
            // 
            // includeCheckBox
            // 
            this.includeCheckBox.AutoSize = true;
            this.includeCheckBox.Location = new System.Drawing.Point(3, 11);
            this.includeCheckBox.Name = "includeCheckBox";
            this.includeCheckBox.Size = new System.Drawing.Size(15, 14);
            this.includeCheckBox.TabIndex = 5;
            this.includeCheckBox.UseVisualStyleBackColor = true;
            this.includeCheckBox.CheckStateChanged += new System.EventHandler(this.includeCheckBox_CheckStateChanged);
            // 
            // validationResultLabel
            // 
            this.validationResultLabel.AutoSize = true;
            this.validationResultLabel.ForeColor = System.Drawing.Color.Red;
            this.validationResultLabel.Location = new System.Drawing.Point(248, 11);
            this.validationResultLabel.Name = "validationResultLabel";
            this.validationResultLabel.Size = new System.Drawing.Size(0, 13);
            this.validationResultLabel.TabIndex = 6;
            // 
            // StringParameterDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.validationResultLabel);
            this.Controls.Add(this.includeCheckBox);
            this.Controls.Add(this.parameterLengthLabel);
            this.Controls.Add(this.parameterDescriptionLabel);
            this.Controls.Add(this.valueTextBox);
            this.Controls.Add(this.parameterNameLabel);
            this.Name = "StringParameterDisplay";
            this.Size = new System.Drawing.Size(543, 117);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
