/*
 * Edits one enumeration-valued controller parameter by showing its name, description, an include
 * check box, a validation message and a selector bound to the descriptor's allowed values.
 * UpdateOptionsList picks the selector by list length: a drop-down for more than five values, a
 * list box otherwise. It places the selector under the name label and moves the description below
 * it. Value, Include and ShowValidation act on whichever selector exists, and clicking that
 * selector ticks the include box, whose change goes out through OnIncludeChanged. The designer
 * controls must exist before the selector, because its position is read from the labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Parameters;
using NLog;

namespace PrivaZo.ControllerTools.Views
{
    public class EnumerationParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        private static readonly Logger Log = LogManager.GetLogger("EnumerationParameterDisplay");

        /// <summary>
        /// At most one of these two selectors is non-null at a time; after UpdateOptionsList has
        /// run, exactly one is.
        /// </summary>
        private ComboBox _dropDownSelector;
        private ListBox _listBoxSelector;

        private IContainer components;
        private CheckBox includeCheckBox;
        private Label parameterNameLabel;
        private Label parameterDescriptionLabel;
        private Label validationResultLabel;

        /// <summary>
        /// When includeVisible is false the include check box is only hidden, so Include still
        /// reads and writes it.
        /// </summary>
        public EnumerationParameterDisplay(EnumerationParameterDescriptor descriptor, bool includeVisible = true)
            : base(descriptor)
        {
            InitializeDisplayComponents(descriptor, includeVisible);
        }

        /// <summary>
        /// The base constructor runs with the parameter before the descriptor type is checked; a
        /// null or non-enumeration descriptor ends in an ArgumentException.
        /// </summary>
        public EnumerationParameterDisplay(ControllerParameter parameter) : base(parameter)
        {
            var descriptor = parameter.Descriptor as EnumerationParameterDescriptor;
            if (descriptor == null)
            {
                throw new ArgumentException("Not an enumeration parameter type.", "parameter");
            }

            InitializeDisplayComponents(descriptor, true);
        }

        /// <summary>
        /// InitializeComponent creates the labels that the next lines fill and that
        /// UpdateOptionsList reads to place the selector, so it has to run first.
        /// </summary>
        private void InitializeDisplayComponents(EnumerationParameterDescriptor descriptor, bool includeVisible)
        {
            InitializeComponent();

            parameterNameLabel.Text = ParameterName;
            parameterDescriptionLabel.Text = descriptor.Description;
            includeCheckBox.Visible = includeVisible;
            UpdateOptionsList();
        }

        /// <summary>
        /// With the designer's name label at top 11 and 13 pixels high, Bottom is 24 and the
        /// selector goes at 26.
        /// </summary>
        private int CalculateValueControlTop()
        {
            return parameterNameLabel.Bottom + 2;
        }

        private int CalculateValueControlLeft()
        {
            return parameterDescriptionLabel.Left;
        }

        /// <summary>
        /// Keeps the description two pixels below the selector: a list box at top 26 and 104 high
        /// puts the description at 132.
        /// </summary>
        private void AdjustControls(int editorBottom)
        {
            parameterDescriptionLabel.Top = editorBottom + 2;
        }

        /// <summary>
        /// Can be called again after the allowed values change. A later call reuses the existing
        /// selector, keeping its position and size, or swaps kind when the count crosses five, and
        /// it rebinds the data source every time.
        /// </summary>
        public void UpdateOptionsList()
        {
            var enumDescriptor = Descriptor as EnumerationParameterDescriptor;
            if (enumDescriptor == null)
            {
                throw new Exception("Unexpected parameter type.");
            }

            var allowedValues = enumDescriptor.AllowedValues;
            // Six or more values use a drop-down; five or fewer, including an empty list, use a
            // list box.
            if (allowedValues.Count > 5)
            {
                if (_listBoxSelector != null)
                {
                    // Removing the old selector and nulling its field keeps the one-selector rule
                    // that Value and the highlight methods rely on.
                    this.Controls.Remove(_listBoxSelector);
                    _listBoxSelector = null;
                }
                if (_dropDownSelector == null)
                {
                    _dropDownSelector = new ComboBox();
                    _dropDownSelector.SelectedIndexChanged += DropDownSelectorOnSelectedIndexChanged;
                    _dropDownSelector.Click += _dropDownSelector_Click;
                    this.Controls.Add(_dropDownSelector);
                    _dropDownSelector.Top = CalculateValueControlTop();
                    _dropDownSelector.Left = CalculateValueControlLeft();
                    _dropDownSelector.Width = 200;
                    _dropDownSelector.Height = 300;
                }

                // Items are shown by their Name property while SelectedValue yields their Value
                // property, so Value reads and writes the underlying value rather than the item.
                _dropDownSelector.ValueMember = "Value";
                _dropDownSelector.DisplayMember = "Name";
                _dropDownSelector.DataSource = allowedValues;
                _dropDownSelector.Enabled = !Descriptor.ReadOnly;

                AdjustControls(_dropDownSelector.Bottom);
            }
            else
            {
                if (_dropDownSelector != null)
                {
                    this.Controls.Remove(_dropDownSelector);
                    _dropDownSelector = null;
                }
                if (_listBoxSelector == null)
                {
                    _listBoxSelector = new ListBox();
                    _listBoxSelector.SelectedValueChanged += ListBoxSelectorOnSelectedValueChanged;
                    _listBoxSelector.Click += _listBoxSelector_Click;
                    this.Controls.Add(_listBoxSelector);
                    _listBoxSelector.Top = CalculateValueControlTop();
                    _listBoxSelector.Left = CalculateValueControlLeft();
                    _listBoxSelector.Width = 200;
                    _listBoxSelector.Height = _listBoxSelector.ItemHeight * 8;
                }
                _listBoxSelector.ValueMember = "Value";
                _listBoxSelector.DisplayMember = "Name";
                _listBoxSelector.DataSource = allowedValues;
                _listBoxSelector.Enabled = !Descriptor.ReadOnly;

                AdjustControls(_listBoxSelector.Bottom);
            }
        }

        private void DropDownSelectorOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            OnValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Touching the selector marks the parameter as included; if that changes the box,
        /// includeCheckBox_CheckedChanged then calls OnIncludeChanged.
        /// </summary>
        private void _dropDownSelector_Click(object sender, EventArgs eventArgs)
        {
            includeCheckBox.Checked = true;
        }

        private void ListBoxSelectorOnSelectedValueChanged(object sender, EventArgs eventArgs)
        {
            OnValueChanged(EventArgs.Empty);
        }
        
        private void _listBoxSelector_Click(object sender, EventArgs eventArgs)
        {
            includeCheckBox.Checked = true;
        }

        public bool Include
        {
            get { return includeCheckBox.Checked; }
            set { includeCheckBox.Checked = value; }
        }

        /// <summary>
        /// The list box wins when present; before any selector exists the result is null.
        /// </summary>
        public object Value
        {
            get
            {
                if (_listBoxSelector != null)
                {
                    return _listBoxSelector.SelectedValue;
                }
                return _dropDownSelector != null ? _dropDownSelector.SelectedValue : null;
            }
            set
            {
                // A value the bound selector rejects is logged as a warning instead of being
                // thrown to the caller.
                try
                {
                    if (_listBoxSelector != null)
                    {
                        _listBoxSelector.SelectedValue = value;
                    }
                    else if (_dropDownSelector != null)
                    {
                        _dropDownSelector.SelectedValue = value;
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Unable to set the selected value", new object[]{});
                }
            }
        }

        /// <summary>
        /// Invalid input paints the active selector red with white text and shows result, or empty
        /// text when result is null or empty; valid input restores the default colours and clears
        /// the message.
        /// </summary>
        public void ShowValidation(bool isValid, string result)
        {
            if (!isValid)
            {
                AddActiveHighlight();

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
                RemoveActiveHighlight();
                validationResultLabel.Text = "";
            }
        }

        private Control ActiveSelectionControl { get { return _listBoxSelector != null ? (Control)_listBoxSelector : (Control)_dropDownSelector; } }

        private void AddActiveHighlight()
        {
            var control = ActiveSelectionControl;
            if (control != null)
            {
                control.BackColor = Color.Red;
                control.ForeColor = Color.White;
            }
        }

        private void RemoveActiveHighlight()
        {
            var control = ActiveSelectionControl;
            if (control != null)
            {
                control.ResetBackColor();
                control.ResetForeColor();
            }
        }

        private void includeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            OnIncludeChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds only the check box and the three labels at fixed positions; the selector comes
        /// later from UpdateOptionsList. The description wraps at 300 pixels because of its
        /// MaximumSize.
        /// </summary>
        private void InitializeComponent()
        {
            this.includeCheckBox = new CheckBox();
            this.parameterNameLabel = new Label();
            this.parameterDescriptionLabel = new Label();
            this.validationResultLabel = new Label();
            this.SuspendLayout();
            // 
            // includeCheckBox
            // 
            this.includeCheckBox.AutoSize = true;
            this.includeCheckBox.Location = new Point(3, 11);
            this.includeCheckBox.Name = "includeCheckBox";
            this.includeCheckBox.Size = new Size(15, 14);
            this.includeCheckBox.TabIndex = 12;
            this.includeCheckBox.UseVisualStyleBackColor = true;
            this.includeCheckBox.CheckedChanged += new EventHandler(this.includeCheckBox_CheckedChanged);
            // 
            // parameterNameLabel
            // 
            this.parameterNameLabel.AutoSize = true;
            this.parameterNameLabel.Location = new Point(20, 11);
            this.parameterNameLabel.Name = "parameterNameLabel";
            this.parameterNameLabel.Size = new Size(35, 13);
            this.parameterNameLabel.TabIndex = 10;
            this.parameterNameLabel.Text = "label1";
            // 
            // parameterDescriptionLabel
            // 
            this.parameterDescriptionLabel.AutoSize = true;
            this.parameterDescriptionLabel.Location = new Point(30, 38);
            this.parameterDescriptionLabel.MaximumSize = new Size(300, 0);
            this.parameterDescriptionLabel.Name = "parameterDescriptionLabel";
            this.parameterDescriptionLabel.Size = new Size(133, 13);
            this.parameterDescriptionLabel.TabIndex = 13;
            this.parameterDescriptionLabel.Text = "parameterDescriptionLabel";
            // 
            // validationResultLabel
            // 
            this.validationResultLabel.AutoSize = true;
            this.validationResultLabel.ForeColor = Color.Red;
            this.validationResultLabel.Location = new Point(248, 11);
            this.validationResultLabel.Name = "validationResultLabel";
            this.validationResultLabel.Size = new Size(0, 13);
            this.validationResultLabel.TabIndex = 14;
            // 
            // EnumerationParameterDisplay
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.validationResultLabel);
            this.Controls.Add(this.parameterDescriptionLabel);
            this.Controls.Add(this.includeCheckBox);
            this.Controls.Add(this.parameterNameLabel);
            this.Name = "EnumerationParameterDisplay";
            this.Size = new Size(582, 134);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
