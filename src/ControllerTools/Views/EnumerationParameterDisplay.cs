/*
 * Edits one enumeration parameter with a name label, a description, an include check box and a
 * selector whose kind depends on how many options the descriptor allows. UpdateOptionsList uses a
 * list box for five or fewer options and a combo box for more, swapping one for the other as
 * needed. It binds the selector to AllowedValues and moves the description below it. A selection
 * change raises OnValueChanged, and a click on the selector checks the include box, which raises
 * OnIncludeChanged. ShowValidation colours whichever selector exists. Both constructors go through
 * InitializeDisplayComponents, so the designer controls exist before any label or layout is
 * touched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ControllerTools.Common.Parameters;
using NLog;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public partial class EnumerationParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        /// <summary>
        /// Used only to record failures when assigning Value.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("EnumerationParameterDisplay");
        /// <summary>
        /// After UpdateOptionsList at most one of these two fields is non-null. The other is
        /// removed from Controls and nulled, and Value, ActiveSelectionControl and the highlighting
        /// all test which one is set.
        /// </summary>
        private ComboBox _dropDownSelector;
        private ListBox _listBoxSelector;

        /// <summary>
        /// Passing false for includeVisible hides the include check box. The base constructor runs
        /// first, so Descriptor is already set when UpdateOptionsList reads it.
        /// </summary>
        public EnumerationParameterDisplay(EnumerationParameterDescriptor descriptor, bool includeVisible = true) : base(descriptor)
        {
            InitializeDisplayComponents(descriptor, includeVisible);
        }

        /// <summary>
        /// Throws ArgumentException when the parameter's descriptor is not an
        /// EnumerationParameterDescriptor, before any control is created. This path always shows
        /// the include box.
        /// </summary>
        public EnumerationParameterDisplay(ControllerParameter parameter) : base(parameter)
        {
            var enumerationParameterDescriptor = parameter.Descriptor as EnumerationParameterDescriptor;
            if (enumerationParameterDescriptor == null)
            {
                throw new ArgumentException("Not an enumeration parameter type.", "parameter");
            }
            InitializeDisplayComponents(enumerationParameterDescriptor, true);
        }

        /// <summary>
        /// Reads and writes the check box directly. A set that changes the state fires
        /// CheckedChanged and so OnIncludeChanged, just as a user click does.
        /// </summary>
        public bool Include
        {
            set
            {
                includeCheckBox.Checked = value;
            }
            get
            {
                return includeCheckBox.Checked;
            }
        }

        /// <summary>
        /// The list box is checked first. With no selector built, the getter returns null and the
        /// setter does nothing.
        /// </summary>
        public object Value {
            get
            {
                if (_listBoxSelector != null)
                {
                    return _listBoxSelector.SelectedValue;
                }
                if (_dropDownSelector != null)
                {
                    return _dropDownSelector.SelectedValue;
                }
                return null;
            }
            set
            {
                // Assigning SelectedValue on a bound control can throw. The exception is logged as
                // a warning and swallowed, so callers never see it.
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
                catch (Exception e)
                {
                    Log.Warn(e, "Unable to set the selected value");
                }
            }
        }
        /// <summary>
        /// Between the list box and drop down list, get the one that is active.
        /// Returns null if none is active.
        /// </summary>
        private Control ActiveSelectionControl
        {
            // Gives the same precedence as Value: the list box if present, otherwise the
            // drop-down, which may also be null.
            get
            {
                if (_listBoxSelector == null)
                {
                    return _dropDownSelector;
                }
                return _listBoxSelector;
            }
        }

        public void UpdateOptionsList()
        {
            // Descriptor comes from the base class; a non-enumeration descriptor is rejected with
            // a plain Exception.
            var enumerationParameterDescriptor = Descriptor as EnumerationParameterDescriptor;
            if (enumerationParameterDescriptor == null)
            {
                throw new Exception("Unexpected parameter type.");
            }
            IList<EnumerationParameterOption> allowedValues = enumerationParameterDescriptor.AllowedValues;
            // Six or more options give a combo box and five or fewer a list box. For example, 6
            // values produce a ComboBox and 5 produce a ListBox.
            if (allowedValues.Count > 5)
            {
                if (_listBoxSelector != null)
                {
                    // Removing the list box before creating the drop-down keeps only one selector
                    // in Controls.
                    Controls.Remove(_listBoxSelector);
                    _listBoxSelector = null;
                }
                // The combo box is built and positioned only once; later calls just rebind it.
                if (_dropDownSelector == null)
                {
                    _dropDownSelector = new ComboBox();
                    _dropDownSelector.SelectedIndexChanged += DropDownSelectorOnSelectedIndexChanged;
                    _dropDownSelector.Click += _dropDownSelector_Click;
                    Controls.Add(_dropDownSelector);
                    // Places the selector 2 pixels under the name label and aligns it with the
                    // description label's left edge.
                    _dropDownSelector.Top = CalculateValueControlTop();
                    _dropDownSelector.Left = CalculateValueControlLeft();
                    _dropDownSelector.Width = 200;
                    _dropDownSelector.Height = 300;
                }
                // ValueMember and DisplayMember are set before DataSource, so the binding shows
                // each option's Name and yields its Value as SelectedValue.
                _dropDownSelector.ValueMember = "Value";
                _dropDownSelector.DisplayMember = "Name";
                _dropDownSelector.DataSource = allowedValues;
                // A read-only descriptor disables the selector but still shows the options.
                _dropDownSelector.Enabled = !Descriptor.ReadOnly;
                // Pushes the description below the selector. A selector bottom of 100 puts the
                // label's top at 102.
                AdjustControls(_dropDownSelector.Bottom);
            }
            else
            {
                if (_dropDownSelector != null)
                {
                    Controls.Remove(_dropDownSelector);
                    _dropDownSelector = null;
                }
                if (_listBoxSelector == null)
                {
                    _listBoxSelector = new ListBox();
                    _listBoxSelector.SelectedValueChanged += ListBoxSelectorOnSelectedValueChanged;
                    _listBoxSelector.Click += _listBoxSelector_Click;
                    Controls.Add(_listBoxSelector);
                    _listBoxSelector.Top = CalculateValueControlTop();
                    _listBoxSelector.Left = CalculateValueControlLeft();
                    _listBoxSelector.Width = 200;
                    // Sized to eight rows, which is more than the at most five options this branch
                    // shows.
                    _listBoxSelector.Height = _listBoxSelector.ItemHeight*8;
                }
                _listBoxSelector.ValueMember = "Value";
                _listBoxSelector.DisplayMember = "Name";
                _listBoxSelector.DataSource = allowedValues;
                _listBoxSelector.Enabled = !Descriptor.ReadOnly;
                AdjustControls(_listBoxSelector.Bottom);
            }
        }

        /// <summary>
        /// An invalid result highlights the selector, and a null or empty message leaves the label
        /// blank. A valid result removes the highlight and clears the text.
        /// </summary>
        public void ShowValidation(bool isValid, string result)
        {
            if (!isValid)
            {
                AddActiveHighlight();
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
                RemoveActiveHighlight();
                validationResultLabel.Text = "";
            }
        }

        private void InitializeDisplayComponents(EnumerationParameterDescriptor descriptor, bool includeVisible)
        {
            // Must run first, because the labels and check box used below are created here.
            InitializeComponent();

            // ParameterName comes from the base class.
            parameterNameLabel.Text = ParameterName;
            parameterDescriptionLabel.Text = descriptor.Description;
            includeCheckBox.Visible = includeVisible;
            // Builds the selector last, because its position depends on the label positions set by
            // the designer.
            UpdateOptionsList();
        }
        private int CalculateValueControlTop()
        {
            // With the designer's label top of 11 and height of 13, this gives a top of 26.
            return parameterNameLabel.Bottom + 2;
        }
        private int CalculateValueControlLeft()
        {
            return parameterDescriptionLabel.Left;
        }
        private void AdjustControls(int editorBottom)
        {
            // Only the description label moves; the other controls keep their designer positions.
            parameterDescriptionLabel.Top = editorBottom + 2;
        }
        private void DropDownSelectorOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // Both selectors report changes through the base class's OnValueChanged.
            OnValueChanged(EventArgs.Empty);
        }
        private void _dropDownSelector_Click(object sender, EventArgs eventArgs)
        {
            // Clicking the selector marks the parameter as included. If the box was unchecked,
            // this raises OnIncludeChanged.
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
        private void AddActiveHighlight()
        {
            Control control = ActiveSelectionControl;
            if (control != null)
            {
                // White on red marks an invalid value on whichever selector is active.
                control.BackColor = System.Drawing.Color.Red;
                control.ForeColor = System.Drawing.Color.White;
            }
        }
        private void RemoveActiveHighlight()
        {
            Control control = ActiveSelectionControl;
            if (control != null)
            {
                // The Reset calls return to the default colours instead of hard-coding them.
                control.ResetBackColor();
                control.ResetForeColor();
            }
        }

        private void includeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Forwards the check box change to the base class's include event.
            OnIncludeChanged(e);
        }
    }
}
