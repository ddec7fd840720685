namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Descriptor for a boolean parameter (derived from ControllerParameterDescriptor)
    /// </summary>
    public class BooleanParameterDescriptor : ControllerParameterDescriptor
    {
        /// <summary>
        /// Default On label
        /// </summary>
        public const string DefaultOnLabel = "On";

        /// <summary>
        /// Default Off label
        /// </summary>
        public const string DefaultOffLabel = "Off";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Identifier assigned to parameter</param>
        /// <param name="name">Display name for parameter</param>
        public BooleanParameterDescriptor(uint id, string name) : base(ParameterType.Boolean, id, name)
        {
            // Each descriptor starts with the default labels; callers can replace them per
            // parameter.
            OnLabel = DefaultOnLabel;
            OffLabel = DefaultOffLabel;
        }

        /// <summary>
        /// Label to display when parameter value is true
        /// </summary>
        public string OnLabel { get; set; }

        /// <summary>
        /// Label to display when parameter value is false
        /// </summary>
        public string OffLabel { get; set; }

        /// <summary>
        /// Validates the Boolean parameter instance
        /// </summary>
        /// <param name="parameter">Instance to be validated</param>
        /// <returns>null if value is valid, error message as string if not</returns>
        public string Validate(BooleanParameter parameter)
        {
            // Any bool is a legal value, so only a recorded read or write error can make this
            // parameter invalid.
            if (parameter.ValueError)
            {
                return "Unable to retrieve/set value";
            }
            return null;
        }

        /// <summary>
        /// Validates the parameter instance
        /// </summary>
        /// <param name="parameter">Instance to be validated</param>
        /// <returns>null if value is valid, error message as string if not</returns>
        public override string Validate(ControllerParameter parameter)
        {
            // A parameter of any other type is a caller error, so this throws rather than
            // returning a message.
            if (parameter is BooleanParameter)
            {
                return Validate((BooleanParameter)parameter);
            }
            throw new System.ArgumentException("Incorrect type of parameter");
        }

        /// <summary>
        /// Creates an instance that can be added to a Parameter Store
        /// </summary>
        /// <returns>A new BooleanParameter based on this descriptor</returns>
        public override ControllerParameter CreateStoreInstance()
        {
            return new BooleanParameter(this);
        }

        /// <summary>
        /// Validates the parameter descriptor before adding to a store or assigning to a category
        /// </summary>
        /// <returns>returns null on success, or an error message string on failure</returns>
        public override string Validate()
        {
            // There is no range or option list to check, so a boolean descriptor always passes.
            return null;
        }
    }
}
