/*
 * Edits a struct parameter by stacking one child editor per descriptor element, each preceded by a
 * separator line, in a top-down flow panel. The children are built from their element descriptors
 * with their own include checkboxes hidden. ParameterControls keeps them in element order so Value
 * can read and write a list position by position. Include links both ways: ticking any child ticks
 * the struct, and unticking the struct unticks every child.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    public partial class StructParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        /// <summary>
        /// Kept in the same order as the descriptor's Elements, so index i of Value maps to the
        /// i-th element.
        /// </summary>
        private List<IParameterEditingControl> ParameterControls { get; set; }
        public StructParameterDisplay(ControllerParameter parameter) : base(parameter)
        {
            var structDescriptor = Parameter.Descriptor as StructParameterDescriptor;

            if (structDescriptor == null)
            {
                throw new ArgumentException("Not an struct parameter type.", nameof(parameter));
            }
            ParameterControls = new List<IParameterEditingControl>();
            InitializeComponent();

            parameterNameLabel.Text = ParameterName;
            parameterDescriptionLabel.Text = structDescriptor.Description;

            //iterate over elements and add display controls for them
            foreach (var element in structDescriptor.Elements)
            {
                InsertSeparator();

                IParameterEditingControl control;
                // Any element type other than these four throws, which aborts building the whole
                // control.
                switch (element.ParameterType)
                {
                    case ParameterType.Numeric:
                        control = new NumericParameterDisplay(element as NumericParameterDescriptor, false);
                        break;
                    case ParameterType.String:
                        control = new StringParameterDisplay(element as StringParameterDescriptor, false);
                        break;
                    case ParameterType.Boolean:
                        control = new BooleanParameterDisplay(element as BooleanParameterDescriptor, false);
                        break;
                    case ParameterType.Enumeration:
                        control = new EnumerationParameterDisplay(element as EnumerationParameterDescriptor, false);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // Only IncludeChanged is subscribed here; child value changes are not relayed by
                // this control.
                control.IncludeChanged += ElementControl_IncludeChanged;
                ParameterControls.Add(control);
                structElementView.Controls.Add(control as ParameterEditingControl);
            }
        }

        /// <summary>
        /// Only a tick propagates upward, so unticking a child leaves the struct ticked; this also
        /// keeps the downward untick in includeCheckBox_CheckedChanged from looping back.
        /// </summary>
        private void ElementControl_IncludeChanged(object sender, EventArgs e)
        {
            if ((sender as IParameterEditingControl).Include)
            {
                includeCheckBox.Checked = true;
            }
        }

        /// <summary>
        /// Adds a 2-pixel sunken label as wide as the panel minus 10 pixels, inserted before each
        /// element, including the first.
        /// </summary>
        private void InsertSeparator()
        {
            var label = new Label();
            label.AutoSize = false;
            label.Height = 2;
            label.Width = structElementView.Width - 10;
            label.BorderStyle = BorderStyle.Fixed3D;
            structElementView.Controls.Add(label);
        }

        public bool Include
        {
            get => includeCheckBox.Checked;
            set => includeCheckBox.Checked = value;
        }

        /// <summary>
        /// Returns a new List&lt;object&gt; of child values in element order; for example, a
        /// numeric element and a boolean element give a decimal then a bool.
        /// </summary>
        public object Value
        {
            get
            {
                var result = new List<object>();

                foreach (var control in ParameterControls)
                {
                    result.Add(control.Value);
                }
                return result;
            }
            // Expects a List<object> whose entry i goes to child i, so it must not be longer than
            // the element count; missing trailing entries leave those children unchanged.
            set
            {
                var values = value as List<object>;

                for (int i = 0; i < values.Count; i++)
                {
                    ParameterControls[i].Value = values[i];
                }
            }
        }

        /// <summary>
        /// Only sets the message label; the child inputs are not recoloured.
        /// </summary>
        public void ShowValidation(bool isValid, string result)
        {
            if (!isValid)
            {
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
                validationResultLabel.Text = "";
            }
        }

        /// <summary>
        /// Unticking cascades to every child, but ticking does not, so the children keep their own
        /// states; IncludeChanged is raised after the cascade.
        /// </summary>
        private void includeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!includeCheckBox.Checked)
            {
                foreach (var control in ParameterControls)
                {
                    control.Include = false;
                }
            }

            OnIncludeChanged(e);
        }
    }
}
