namespace ControllerTools.Views
{
    using ControllerTools.Common.Parameters;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Base control for editing one device parameter; reports value, inclusion and error changes to
    /// its parent through events.
    /// </summary>
    public class ParameterEditingControl : UserControl
    {
		/// <summary>
		/// The parameter being edited by this control.
		/// </summary>
		public ControllerParameter Parameter { get; private set; }

        /// <summary>
        /// The descriptor of the parameter being edited in this control.
        /// </summary>
        public ControllerParameterDescriptor Descriptor { get; private set; }

        /// <summary>
        /// The name of the parameter being edited with this control.
        /// </summary>
        public string ParameterName
        {
            get
            {
                // Routed parameters append the target device so two with the same name stay
                // distinct, e.g. "Gain (Left)". Throws if Descriptor is null, as after the
                // parameterless constructor.
                if (Descriptor.IsRoutedParameter)
                {
                    return string.Format("{0} ({1})", Descriptor.Name, Descriptor.TargetDevice);
                }
                else
                {
                    return Descriptor.Name;
                }
            }
        }
        private bool _valueError = false;
        /// <summary>
        /// set to true to indicate that there is a value error. When the value of this
        /// property changes the event ValueErrorChanged is raised from this control.
        /// </summary>
        public virtual bool ValueError
        {
            get
            {
                return _valueError; 
            }
            set
            {
                // Only a real change raises ValueErrorChanged, so setting the same value twice
                // notifies once.
                if (_valueError != value)
                {
                    _valueError = value;
                    OnValueErrorChangedEvent(new ValueErrorChangedEventArgs(_valueError));
                }
            }
        }
		/// <summary>
		/// Constructor for the control.
		/// </summary>
		public ParameterEditingControl()
        {
        }

		public ParameterEditingControl(ControllerParameter parameter)
		{
			if (parameter == null)
				throw new Exception("Expecting a parameter for the control");
			this.Parameter = parameter;
            this.Descriptor = parameter.Descriptor;
        }

        /// <summary>
        /// Used when there is no parameter value yet; Parameter stays null, so subclasses must
        /// check it before reading.
        /// </summary>
        public ParameterEditingControl(ControllerParameterDescriptor descriptor)
        {
            if (descriptor == null)
                throw new Exception("Expecting a parameter descriptor for the control");
            this.Parameter = null;
            this.Descriptor = descriptor;
        }

        public event EventHandler IncludeChanged;
        public event EventHandler ValueChanged;
        public event EventHandler ValueErrorChanged;  // event for the parent to get notices from this control

        protected virtual void OnIncludeChanged(EventArgs e)
        {
            IncludeChanged?.Invoke(this, e);
        }
        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }
        /// <summary>
        /// Receives the new error state; the handler sees it already stored in ValueError.
        /// </summary>
        protected virtual void OnValueErrorChangedEvent(ValueErrorChangedEventArgs e)
        {
            ValueErrorChanged?.Invoke(this, e);
        }
    }
}
