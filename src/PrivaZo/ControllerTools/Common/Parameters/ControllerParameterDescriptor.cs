namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Abstract base class for controller parameter descriptors
    /// </summary>
    public abstract class ControllerParameterDescriptor
    {
        /// <summary>
        /// Validates the parameter descriptor before adding to a store or assigning to a category
        /// </summary>
        /// <returns>returns null on success, or an error message string on failure</returns>
        public abstract string Validate();

        /// <summary>
        /// Creates the ControllerParameter for storing a value (VALUE)
        /// </summary>
        /// <returns>An instance of the object that supports the parameter type (e.g. NumericParameter for Numeric type)</returns>
        public abstract ControllerParameter CreateStoreInstance();

        /// <summary>
        /// Validates the parameter instance
        /// </summary>
        /// <param name="parameter">Instance to be validated</param>
        /// <returns>null if value is valid, error message as string if not</returns>
        public abstract string Validate(ControllerParameter parameter);

        /// <inheritdoc />
        protected ControllerParameterDescriptor(ParameterType type, uint id, string name)
        {
            // The fields are assigned before the null check, but the throw still stops
            // construction when the name is null.
            parameterType = type;
            this.id = id;
            this.name = name;
            IncludeInList = true;
            if (name == null)
            {
                // Only the name is required; a null description, units or target device is
                // allowed.
                throw new System.ArgumentNullException("Invalid parameter specification - name required");
            }
        }

        /// <inheritdoc />
        protected ControllerParameterDescriptor(uint id, ParameterType type, string name)
        {
            // This overload stores only IncludeInList; type, id and name stay at their defaults.
            IncludeInList = true;
        }

        /// <summary>
        /// Description accessor
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Id accessor
        /// </summary>
        public uint Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Name accessor
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// End-user display units (display only)
        /// </summary>
        public string Units { get; set; }

        /// <summary>
        /// Flag indicating whether the parameter should be exported/imported. Some parameters are informational
        /// and these could simply be skipped.
        /// </summary>
        public bool IncludeInList { get; set; }

        /// <summary>
        /// Indicates the device to target for this parameter - if null or empty, then set to controller.  
        /// Otherwise, it refers to another component on the bus.
        /// </summary>
        public string TargetDevice { get; set; }

        /// <summary>
        /// Returns know whether this parameter is routed to a different device on the chain
        /// </summary>
        public bool IsRoutedParameter
        {
            // Whitespace counts as no target, so such a parameter goes to the controller itself.
            get { return !string.IsNullOrWhiteSpace(TargetDevice);  }
        }


        /// <summary>
        /// ParameterType accessor
        /// </summary>
        public ParameterType ParameterType
        {
            get { return parameterType; }
            set { parameterType = value; }
        }

        /// <summary>
        /// Mark the control as read only when set
        /// </summary>
        public bool ReadOnly { get; set; }

        private string description;
        private uint id;
        private string name;
        private ParameterType parameterType;
    }
}
