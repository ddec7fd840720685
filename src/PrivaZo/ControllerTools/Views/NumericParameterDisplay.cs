/*
 * Edits one numeric controller parameter, using either a bounded up-down box or a free text box
 * depending on the descriptor's UseUpDownControl flag, alongside an include checkbox and name,
 * description and range labels. Value reads and writes whichever input is visible. In up-down
 * mode, a value written outside the descriptor bounds temporarily widens the control's limits and
 * sets the step so one click lands back on the bound. The descriptor bounds are kept in
 * _minimumValue and _maximumValue so they survive that widening, and a later in-range value
 * restores them. Typing or clicking in the input ticks Include, and changes surface through the
 * base class's ValueChanged and IncludeChanged events.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Parameters;
using NLog;

namespace PrivaZo.ControllerTools.Views
{
    public partial class NumericParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        private static readonly Logger Log = LogManager.GetLogger("UpDownNumericParameterDisplay");

        /// <summary>
        /// True while the Value setter has stretched the up-down's Minimum or Maximum past the
        /// descriptor bounds.
        /// </summary>
        private bool _extendedRange = false;
        /// <summary>
        /// Descriptor bounds, set through MinValue and MaxValue; unlike the up-down's own limits,
        /// widening never changes them.
        /// </summary>
        private decimal _minimumValue;
        private decimal _maximumValue;

        /// <summary>
        /// The setter writes both the control limit and the stored bound; the getter returns the
        /// control's current Maximum, which can be a widened value.
        /// </summary>
        public decimal MaxValue
        {
            get => valueNumericUpDown.Maximum;
            set
            {
                valueNumericUpDown.Maximum = value;
                _maximumValue = value;
            }
        }


        public decimal MinValue
        {
            get => valueNumericUpDown.Minimum;
            set
            {
                valueNumericUpDown.Minimum = value;
                _minimumValue = value;
            }
        }

        /// <summary>
        /// Changing the precision also resets the step to one unit in the last decimal place.
        /// </summary>
        public int DecimalPlaces
        {
            get => valueNumericUpDown.DecimalPlaces;
            set
            {
                valueNumericUpDown.DecimalPlaces = value;
                SetDefaultIncrement();
            }
        }

        public bool UseUpDown { get; set; }

        /// <summary>
        /// Assumes Descriptor is numeric, which both constructors ensure; for example, bounds 0 and
        /// 100 with units "mA" give "Range: 0 mA to 100 mA".
        /// </summary>
        private void UpdateRange()
        {
            var descriptor = Descriptor as NumericParameterDescriptor;
            var units = String.IsNullOrWhiteSpace(descriptor.Units) ? String.Empty : descriptor.Units;
            parameterRangeLabel.Text = $"Range: {descriptor.GetMinValue()} {units} to {descriptor.GetMaxValue()} {units}";
        }

        /// <summary>
        /// Builds the editor from a descriptor alone, so the base Parameter stays null; passing
        /// includeVisible as false hides the include checkbox.
        /// </summary>
        public NumericParameterDisplay(NumericParameterDescriptor descriptor, bool includeVisible = true) : base(descriptor)
        {
            InitializeDisplayComponents(descriptor, includeVisible);
        }

        /// <summary>
        /// Rejects any parameter whose descriptor is not numeric before any control is created.
        /// </summary>
        public NumericParameterDisplay(ControllerParameter parameter) : base(parameter)
        {
            var descriptor = Parameter.Descriptor as NumericParameterDescriptor;

            if (descriptor == null)
            {
                throw new ArgumentException("Not an numeric parameter type.", nameof(parameter));
            }

            InitializeDisplayComponents(descriptor, true);
        }

        /// <summary>
        /// InitializeComponent runs first because every later step writes to the controls it
        /// creates. Only the input chosen by UseUpDownControl is made visible, and Value branches
        /// on that visibility.
        /// </summary>
        private void InitializeDisplayComponents(NumericParameterDescriptor descriptor, bool includeVisible)
        {
            InitializeComponent();

            parameterNameLabel.Text = ParameterName;
            parameterDescriptionLabel.Text = descriptor.Description;
            includeCheckBox.Visible = includeVisible;

            if (descriptor.UseUpDownControl)
            {
                // Bounds and precision are applied only to the up-down; the text box accepts any
                // text and Value parses it.
                MinValue = (Decimal)descriptor.GetMinValue();
                MaxValue = (Decimal)descriptor.GetMaxValue();
                DecimalPlaces = (int)descriptor.Scale;
                valueNumericUpDown.Visible = true;
            }
            else
            {
                valueTextBox.Visible = true;
            }

            // Read-only parameters start unticked and cannot be ticked. The up-down is disabled,
            // so its click and key handlers never fire. The text box stays enabled but read-only,
            // which its key handler checks.
            if (descriptor.ReadOnly)
            {
                valueNumericUpDown.ReadOnly = true;
                valueTextBox.ReadOnly = true;
                Include = false;
                includeCheckBox.Enabled = false;
                valueNumericUpDown.Enabled = false;
            }
            UpdateRange();
        }

        private void SetDefaultIncrement()
        {
            // For example, 3 decimal places give 1000 and a step of 0.001; the double from
            // Math.Pow is truncated to an int before the decimal division below.
            var digits = (int)Math.Truncate(Math.Pow(10, DecimalPlaces));

            //something wrong with setting, just leave default
            if (digits == 0)
            {
                return;
            }

            //we want to set the increment to one up/down on the least sig. digit
            //the idea here is 0.1 stays 0.1 but 0.01 becomes 0.01 and 0.0034 becomes 0.0004
            //this going to be over kill in some cases...
            //decimal placed - increment value
            //2 - 0.01
            //3 - 0.001
            //4 - 0.0001
            valueNumericUpDown.Increment = 1.0m / digits;

        }

        /// <summary>
        /// Compares against the stored descriptor bounds, not the control's possibly widened
        /// limits.
        /// </summary>
        private bool IsValueInDescriptorRange()
        {
            return valueNumericUpDown.Value >= _minimumValue && valueNumericUpDown.Value <= _maximumValue;
        }

        /// <summary>
        /// Undoes a widening by restoring the default step and putting the control limits back to
        /// the descriptor bounds.
        /// </summary>
        private void RemoveExtendedRange()
        {
            SetDefaultIncrement();
            valueNumericUpDown.Maximum = _maximumValue;
            valueNumericUpDown.Minimum = _minimumValue;
            _extendedRange = false;
        }

        //NOTE: I'm not sure why we're resetting the min and max it doesn't seem necessary
        private void valueNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Once the user steps a widened control back inside the descriptor bounds, the
            // stretched limits and gap-sized step are dropped before listeners hear of the change.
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
        /// Setting Include fires CheckedChanged whenever the state actually changes, so
        /// programmatic changes also raise IncludeChanged.
        /// </summary>
        public bool Include
        {
            get => includeCheckBox.Checked;
            set => includeCheckBox.Checked = value;
        }

        public object Value
        {
            get
            {
                // Text-box mode parses with the current culture, matching the ToString used by the
                // setter; empty or non-numeric text makes Decimal.Parse throw FormatException.
                if (valueNumericUpDown.Visible)
                {
                    return valueNumericUpDown.Value;
                }
                return Decimal.Parse(valueTextBox.Text);

            }
            set
            {
                // Accepts anything IConvertible, such as numbers or numeric strings, and converts
                // it with the invariant culture, so a string must use '.' as the decimal point.
                if (!(value is IConvertible))
                {
                    throw new ArgumentException("Expecting a value that could be forced into a decimal value", nameof(value));
                }

                Decimal castvalue = ((IConvertible)value).ToDecimal(CultureInfo.InvariantCulture);

                if (valueNumericUpDown.Visible)
                {
                    // The limit is widened before Value is assigned because NumericUpDown rejects
                    // a value outside Minimum..Maximum. The step becomes the gap to the bound:
                    // with a bound of 0 and a value of -5, Minimum becomes -5 and Increment 5, so
                    // one up-click lands on 0 and the ValueChanged handler then restores the
                    // bounds.
                    if (castvalue < valueNumericUpDown.Minimum)
                    {
                        valueNumericUpDown.Minimum = castvalue;
                        _extendedRange = true;
                        valueNumericUpDown.Increment = _minimumValue - castvalue;
                    }
                    else if (castvalue > valueNumericUpDown.Maximum)
                    {
                        valueNumericUpDown.Maximum = castvalue;
                        _extendedRange = true;
                        valueNumericUpDown.Increment = castvalue - _maximumValue;
                    }
                    else
                    {
                        // An in-range value arriving while the range is widened narrows the limits
                        // back before it is assigned.
                        if (_extendedRange && castvalue >= _minimumValue && castvalue <= _maximumValue)
                        {
                            valueNumericUpDown.Minimum = _minimumValue;
                            valueNumericUpDown.Maximum = _maximumValue;
                            _extendedRange = false;
                        }
                    }
                    valueNumericUpDown.Value = castvalue;
                }
                else
                {
                    valueTextBox.Text = castvalue.ToString();
                }
            }
        }

        public bool IncludeVisible
        {
            get => includeCheckBox.Visible;
            set => includeCheckBox.Visible = value;
        }

        /// <summary>
        /// Only the up-down is recoloured, so in text-box mode just the message label changes; a
        /// valid result clears both the colour and the message.
        /// </summary>
        public void ShowValidation(bool isValid, string result)
        {
            if (!isValid)
            {
                valueNumericUpDown.BackColor = System.Drawing.Color.Red;
                valueNumericUpDown.ForeColor = System.Drawing.Color.White;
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
                valueNumericUpDown.ResetBackColor();
                valueNumericUpDown.ResetForeColor();
                validationResultLabel.Text = "";
            }
        }

        /// <summary>
        /// Clicking or typing in the up-down ticks Include, so an edited parameter is selected
        /// without a separate click.
        /// </summary>
        private void valueNumericUpDown_Click(object sender, EventArgs e)
        {
            includeCheckBox.Checked = true;
        }

        private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!valueTextBox.ReadOnly)
            {
                includeCheckBox.Checked = true;
            }
        }

        private void valueNumericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            includeCheckBox.Checked = true;
        }
    }
}
