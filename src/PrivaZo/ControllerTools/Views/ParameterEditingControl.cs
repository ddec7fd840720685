/*
 * Base class for the parameter editors. It holds the parameter, or bare descriptor, being edited
 * and builds the displayed name. It also exposes IncludeChanged, ValueChanged and
 * ValueErrorChanged, which subclasses raise through the protected On methods.
 */
using System;
using System.Windows.Forms;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    public class ParameterEditingControl : UserControl
    {

        /// <summary>
        /// Null when the control was built from a descriptor alone.
        /// </summary>
        public ControllerParameter Parameter { get; private set; }

        public ControllerParameterDescriptor Descriptor { get; private set; }

        public event EventHandler IncludeChanged;

        public event EventHandler ValueChanged;

        public event EventHandler ValueErrorChanged;

        /// <summary>
        /// Routed parameters append the target device, so a name "Speed" with target "Drive2" shows
        /// as "Speed (Drive2)".
        /// </summary>
        public String ParameterName
        {
            get
            {
                //if we have a routed parameter include the target so the user knows
                if (Descriptor.IsRoutedParameter)
                {
                    return $"{Descriptor.Name} ({Descriptor.TargetDevice})";
                }
                return Descriptor.Name;
            }
        }

        private bool _valueError = false;

        /// <summary>
        /// Raises ValueErrorChanged only when the flag actually flips, carrying the new state in
        /// ValueErrorChangedEventArgs.
        /// </summary>
        public virtual bool ValueError
        {
            get => _valueError;
            set
            {
                if (_valueError != value)
                {
                    _valueError = value;
                    OnValueErrorChangedEvent(new ValueErrorChangedEventArgs(_valueError));
                }
            }
        }

        public ParameterEditingControl()
        {
            //prevent errors at design time
        }
        /// <summary>
        /// Both argument-taking constructors throw a plain Exception on null, so every control
        /// built through them has a Descriptor.
        /// </summary>
        public ParameterEditingControl(ControllerParameter parameter)
        {
            if (parameter == null)
            {
                throw new Exception("Expecting a parameter for the control");
            }
            Parameter = parameter;
            Descriptor = parameter.Descriptor;
        }

        /// <summary>
        /// Descriptor-only form, used where no ControllerParameter exists, such as struct elements;
        /// Parameter is left null.
        /// </summary>
        public ParameterEditingControl(ControllerParameterDescriptor descriptor)
        {
            if (descriptor == null)
            {
                throw new Exception("Expecting a parameter descriptor for the control");
            }
            Parameter = null;
            Descriptor = descriptor;
        }

        protected virtual void OnIncludeChanged(EventArgs e)
        {
            IncludeChanged?.Invoke(this, e);
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        protected virtual void OnValueErrorChangedEvent(ValueErrorChangedEventArgs e)
        {
            ValueErrorChanged?.Invoke(this, e);
        }
    }
}
