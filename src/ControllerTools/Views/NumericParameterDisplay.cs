/*
 * Edits one numeric parameter with either a NumericUpDown bounded by the descriptor's range or a
 * free TextBox, chosen once from the descriptor's UseUpDownControl flag in
 * InitializeDisplayComponents. A click or key press in the editor ticks the include checkbox, and
 * changes to that checkbox are forwarded through OnIncludeChanged. When Value is set outside the
 * descriptor range, the up-down bounds widen to fit it. The original bounds, kept in _minimumValue
 * and _maximumValue, come back once the value is inside again. InitializeComponent must run before
 * any property here is touched, since it creates the controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ControllerTools.Common.Parameters;
using NLog;
using System.Globalization;

namespace ControllerTools.Views
{
    /// <summary>
    ///     A class for editing a NumericParameterDescriptor type. Contains checkboxes, only enabling values if they are
    ///     checked.
    /// </summary>
    public partial class NumericParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        private static readonly Logger Log = LogManager.GetLogger("UpDownNumericParameterDisplay");
        #region Data Members

        /// <summary>
        /// Set while the up-down bounds are widened past the descriptor range to hold an
        /// out-of-range value.
        /// </summary>
        private bool _extendedRange;
        /// <summary>
        /// Descriptor bounds kept apart from the control's Minimum and Maximum, which the Value
        /// setter may widen; used to restore them.
        /// </summary>
        private decimal _maximumValue;
        private decimal _minimumValue;

        #endregion

        #region Public Properties

        /// <summary>
        /// Sets both the control bound and the remembered descriptor bound; the getter returns the
        /// control's current bound, which may be widened.
        /// </summary>
        public decimal MaxValue
        {
            get { return valueNumericUpDown.Maximum; }
            set
            {
                valueNumericUpDown.Maximum = value;
                _maximumValue = value;
            }
        }

        public decimal MinValue
        {
            get { return valueNumericUpDown.Minimum; }
            set
            {
                valueNumericUpDown.Minimum = value;
                _minimumValue = value;
            }
        }

        public int DecimalPlaces
        {
            get { return valueNumericUpDown.DecimalPlaces; }
            set
            {
                valueNumericUpDown.DecimalPlaces = value;
                // Each change of precision resets the step to one unit of the last shown digit.
                SetDefaultIncrement();
            }
        }

        public bool UseUpDown { get; set; }

        public bool Include
        {
            get { return includeCheckBox.Checked; }
            set { includeCheckBox.Checked = value; }
        }

        public object Value
        {
            get {
                // Reads whichever editor was made visible; the text path parses with the current
                // culture and throws if the text is not a number.
                if ((Descriptor as NumericParameterDescriptor).UseUpDownControl)
                    return valueNumericUpDown.Value;
                return decimal.Parse(valueTextBox.Text);
            }
            set
            {
                decimal d;

                var result =  value as IConvertible;
                if (value is IConvertible == false)
                {
                    throw new ArgumentException("value", "Expecting a value that could be forced into a decimal value");
                }

                // Conversion uses the invariant culture, so a string input must use '.' as its
                // decimal separator.
                d = result.ToDecimal(CultureInfo.InvariantCulture);

                if ((Descriptor as NumericParameterDescriptor).UseUpDownControl)
                {
                    // A value below the minimum lowers Minimum to it and sets Increment to the
                    // gap, so one step up lands back on the descriptor minimum; e.g. range 0..10
                    // and d = -3 gives Minimum -3 and Increment 3. Bounds must change before Value
                    // is assigned, since NumericUpDown rejects a value outside them.
                    if (d < _minimumValue)
                    {
                        valueNumericUpDown.Minimum = d;
                        _extendedRange = true;
                        valueNumericUpDown.Increment = _minimumValue - d;
                    }
                    else if (d > _maximumValue)
                    {
                        valueNumericUpDown.Maximum = d;
                        _extendedRange = true;
                        valueNumericUpDown.Increment = d - _maximumValue;
                    }
                    else
                    {
                        // An in-range value after a widened one puts the descriptor bounds back
                        // before it is assigned.
                        if (_extendedRange)
                        {
                            valueNumericUpDown.Minimum = _minimumValue;
                            valueNumericUpDown.Maximum = _maximumValue;
                            _extendedRange = false;
                        }
                    }
                    valueNumericUpDown.Value = d;
                }
                else
                    valueTextBox.Text = d.ToString();
            }
        }

        public bool IncludeVisible
        {
            get { return includeCheckBox.Visible; }
            set { includeCheckBox.Visible = value; }
        }
        #endregion
        #region Constructor
        public NumericParameterDisplay(NumericParameterDescriptor descriptor, bool includeVisible = true) :
            base(descriptor)
        {
            InitializeDisplayComponents(descriptor, includeVisible);
        }

        public NumericParameterDisplay(ControllerParameter parameter) : base(parameter)
        {
            var descriptor = parameter.Descriptor as NumericParameterDescriptor;
            if (descriptor == null)
            {
                throw new ArgumentException("Not an numeric parameter type.", "parameter");
            }
            InitializeDisplayComponents(descriptor);
        }
        #endregion
        #region Public Members
        /// <summary>
        /// When invalid, paints the up-down editor red with white text and shows result, or clears
        /// the label if result is empty; valid input restores the default colours.
        /// </summary>
        public void ShowValidation(bool isValid, string result)
        {
            if (isValid)
            {
                valueNumericUpDown.ResetBackColor();
                valueNumericUpDown.ResetForeColor();
                validationResultLabel.Text = "";
                return;
            }

            valueNumericUpDown.BackColor = Color.Red;
            valueNumericUpDown.ForeColor = Color.White;

            if (!String.IsNullOrEmpty(result))
            {
                validationResultLabel.Text = result;
                return;
            }
            validationResultLabel.Text = "";
        }
        #endregion
        #region Private Members
        private void UpdateRange()
        {
            var typedDescriptor = Descriptor as NumericParameterDescriptor;
            // Blank or whitespace units become empty; e.g. min 0, max 10 and units "V" give
            // "Range: 0 V to 10 V".
            var units = String.IsNullOrWhiteSpace(typedDescriptor.Units) ? 
                string.Empty : typedDescriptor.Units;
            parameterRangeLabel.Text = String.Format("Range: {0} {2} to {1} {2}",
                typedDescriptor.GetMinValue(), typedDescriptor.GetMaxValue(), units);
        }

        /// <summary>
        /// Shared by both constructors. Range properties and DecimalPlaces are set only for the
        /// up-down editor; both editors sit at the same spot, so just one is made visible.
        /// </summary>
        private void InitializeDisplayComponents(NumericParameterDescriptor descriptor, bool includeVisible = true)
        {
            InitializeComponent();

            parameterNameLabel.Text = ParameterName;
            parameterDescriptionLabel.Text = descriptor.Description;

            includeCheckBox.Visible = includeVisible;

            if (descriptor.UseUpDownControl)
            {
                MinValue = descriptor.GetMinValue();
                MaxValue = descriptor.GetMaxValue();
                DecimalPlaces = descriptor.Scale;
                valueNumericUpDown.Visible = true;
            }
            else
                valueTextBox.Visible = true;

            // A read-only parameter gets both editors disabled and is taken out of the include
            // set, with the checkbox locked so it cannot be re-included.
            if (descriptor.ReadOnly == true)
            {
                this.valueNumericUpDown.ReadOnly = true;
                this.Include = false;
                this.includeCheckBox.Enabled = false;
                this.valueNumericUpDown.Enabled = false;
                this.valueTextBox.ReadOnly = true;
                this.valueTextBox.Enabled = false;
            }

            UpdateRange();
        }

        private void SetDefaultIncrement()
        {
            // The step is 1 divided by 10^DecimalPlaces: e.g. 2 places gives divisor 100 and
            // Increment 0.01. The decimal built here is 10 scaled by one digit, i.e. 1.0.
            var divisor = (int)Math.Truncate(Math.Pow(10, DecimalPlaces));
            if (divisor == 0)
            {
                return;
            }
            valueNumericUpDown.Increment = new decimal(10, 0, 0, false, 1) / divisor;
        }

        /// <summary>
        /// Checks against the descriptor bounds, not the control's possibly widened ones.
        /// </summary>
        private bool IsValueInDescriptorRange()
        {
            return (valueNumericUpDown.Value >= _minimumValue && valueNumericUpDown.Value <= _maximumValue);
        }

        /// <summary>
        /// Undoes a widened range: default step first, then the descriptor bounds.
        /// </summary>
        private void RemoveExtendedRange()
        {
            SetDefaultIncrement();
            valueNumericUpDown.Maximum = _maximumValue;
            valueNumericUpDown.Minimum = _minimumValue;
            _extendedRange = false;
        }
        #endregion
        #region Event Handlers
        private void valueNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Once the user steps a widened value back into the descriptor range, the extra room
            // is dropped; with range 0..10, value -3 and Increment 3, one step up reaches 0 and
            // restores the bounds.
            if (_extendedRange && IsValueInDescriptorRange())
            {
                RemoveExtendedRange();
            }
            OnValueChanged(e);
        }

        private void includeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            OnIncludeChanged(e);
        }

        /// <summary>
        /// Clicking or typing in either editor ticks the include checkbox, which then raises
        /// IncludeChanged through its own handler.
        /// </summary>
        private void valueNumericUpDown_Click(object sender, EventArgs e)
        {
            includeCheckBox.Checked = true;
        }

        private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            includeCheckBox.Checked = true;
        }

        private void valueNumericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            includeCheckBox.Checked = true;
        }
        #endregion
    }
}
