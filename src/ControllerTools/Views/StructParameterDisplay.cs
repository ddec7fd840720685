/*
 * Edits a struct parameter by building one child editor per element descriptor, each preceded by a
 * separator, in a top-down flow panel. Children are created with their own include checkboxes
 * hidden, so this control's checkbox stands for the whole struct. A child becoming included ticks
 * it, and unticking it clears every child. Value is a List<object> whose order matches both
 * Descriptor.Elements and ParameterControls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ControllerTools.Common.Parameters;

namespace ControllerTools.Views
{
    public partial class StructParameterDisplay : ParameterEditingControl, IParameterEditingControl
    {
        #region Public Properties

        public bool Include
        {
            get { return includeCheckBox.Checked; }
            set { includeCheckBox.Checked = value; }
        }

        /// <summary>
        ///     List of each element's value; order corresponds to Descriptor.Elements
        /// </summary>
        public object Value
        {
            get
            {
                var valueCollection = new List<object>();
                // the cast should not fail unless the control was tampered with in the designer
                foreach (
                    IParameterEditingControl paramControl in ParameterControls)
                {
                    valueCollection.Add(paramControl.Value);
                }
                return valueCollection;
            }
            set
            {
                // Expects a List<object>; entry i goes to child i, so a shorter list leaves later
                // children unchanged and a longer one throws from the indexer.
                List<object> valueCollection = value as List<object>;
                for (int i = 0; i < valueCollection.Count; i++)
                {
                    ParameterControls[i].Value = valueCollection[i];
                }
            }
        }

        /// <summary>
        /// Child editors in element order; filled once in the constructor and indexed by the Value
        /// setter.
        /// </summary>
        private List<IParameterEditingControl> ParameterControls { get; set; }

        #endregion

        #region Constructor
        public StructParameterDisplay(ControllerParameter parameter) : base(parameter)
        {
            var structDescriptor = parameter.Descriptor as StructParameterDescriptor;
            if (structDescriptor == null)
            {
                throw new ArgumentException("Not an struct parameter type.", "parameter");
            }

            // Created before the loop, since each child is appended as it is built.
            ParameterControls = new List<IParameterEditingControl>();
            InitializeComponent();

            parameterNameLabel.Text = ParameterName;
            parameterDescriptionLabel.Text = structDescriptor.Description;

            foreach (var elementDescriptor in structDescriptor.Elements)
            {
                InsertSeparator();
                IParameterEditingControl parameterEditingControl;
                // Any element type outside the four handled here throws, which stops construction.
                switch (elementDescriptor.ParameterType)
                {
                    case ParameterType.NumericType:
                        parameterEditingControl = new NumericParameterDisplay(elementDescriptor as NumericParameterDescriptor, false);
                        break;
                    case ParameterType.StringType:
                        parameterEditingControl = new StringParameterDisplay(elementDescriptor as StringParameterDescriptor, false);
                        break;
                    case ParameterType.BooleanType:
                        parameterEditingControl = new BooleanParameterDisplay(elementDescriptor as BooleanParameterDescriptor, false);
                        break;
                    case ParameterType.EnumerationType:
                        parameterEditingControl = new EnumerationParameterDisplay(elementDescriptor as EnumerationParameterDescriptor, false);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // An edit inside a child ticks that child's hidden include flag; this subscription
                // passes that on so the struct is marked as included.
                parameterEditingControl.IncludeChanged += ElementControl_IncludeChanged;
                ParameterControls.Add(parameterEditingControl);
                // the cast should not fail as all of these controls inherit it.
                structElementView.Controls.Add(parameterEditingControl as ParameterEditingControl);
            }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Only the label shows validity; the child editors keep their own colours.
        /// </summary>
        public void ShowValidation(bool isValid, string result)
        {
            if (isValid)
            {
                validationResultLabel.Text = "";
                return;
            }
            if (!String.IsNullOrEmpty(result))
            {
                validationResultLabel.Text = result;
                return;
            }
            validationResultLabel.Text = "";
        }
        #endregion
        #region Private Members
        private void ElementControl_IncludeChanged(object sender, EventArgs e)
        {
            // Only a child turning on matters. When this control clears its children, each raises
            // IncludeChanged with Include false, which is ignored here, so no feedback loop forms.
            if ((sender as IParameterEditingControl).Include)
            {
                includeCheckBox.Checked = true;
            }      
        }

        private void InsertSeparator()
        {
            // Width is read from the panel at insertion time, 10 less than its current width.
            var structSeparator = new Label
            {
                AutoSize = false,
                Height = 2,
                Width = structElementView.Width - 10,
                BorderStyle = BorderStyle.Fixed3D
            };
            structElementView.Controls.Add(structSeparator);
        } 
        #endregion
        #region Event Handlers
        private void includeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unticking the struct excludes every child; ticking it leaves the children as they
            // are.
            if (!includeCheckBox.Checked)
            {
                // clear anything that was in each element.
                foreach (IParameterEditingControl parameterEditingControl in ParameterControls)
                {
                    parameterEditingControl.Include = false;
                }
            }
            OnIncludeChanged(e);
        }
        #endregion
    }
}
