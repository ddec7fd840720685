namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Abstract base for Controller Parameter classes
    /// </summary>
    public abstract class ControllerParameter
    {
        /// <summary>
        /// Value wrapper
        /// </summary>
        public abstract object Value {get;set;}

        /// <summary>
        /// Updates the value from the byte array specified, 
        /// </summary>
        /// <param name="source">the byte array returned from a device</param>
        /// <param name="offset">offset into the array to begin interpreting (optional assumes 0 if not specified)</param>
        /// <returns>Number of bytes processed from the byte array</returns>
        public abstract int Update(byte[] source, int offset = 0);

        /// <summary>
        /// Retrieves the bytes that represent this parameter
        /// </summary>
        /// <returns>Array of bytes representing the parameter</returns>
        public abstract byte[] GetBytes();

        /// <summary>
        /// Restores the current value to the parameter from the supplied byte array
        /// </summary>
        /// <param name="bytes">byte array to restore to parameter</param>
        public abstract void RestoreBytes(byte[] bytes);

        /// <summary>
        /// Attempts to set value of parameter from a string type. 
        /// Not recommended, as it exists primarily as validation that value is determined gracefully.
        /// Use is not required, as enumerations are generally used to restore from the controller
        /// </summary>
        /// <param name="value">String representation of value</param>
        /// <returns>true if string value was accepted and parameter was updated</returns>
        public abstract bool SetValue(string value);

        /// <summary>
        /// Retrieves the value as a string per a "normalized" format:  Not intended to be a simple
        /// ToString operation, but a formatted string providing value, units, etc.
        /// </summary>
        /// <returns>The value as a display string</returns>
        public virtual string GetValueString()
        {
            // Types whose Value can be null display as an empty string rather than throwing.
            if (Value != null)
            {
                return Value.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Retrieves a string which represents the export value for the current object
        /// </summary>
        /// <returns>The export string (generally tab delimited) containing just the value</returns>
        public abstract string ExportValue();

        /// <summary>
        /// Imports a string by parsing it as the appropriate fields and assigning the value
        /// </summary>
        /// <param name="importText">The string to import</param>
        /// <returns>true if parsed successfully</returns>
        public abstract bool ImportValue(string importText);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="descriptor">The descriptor on which the parameter is based</param>
        protected ControllerParameter(ControllerParameterDescriptor descriptor)
        {
            // The descriptor is shared by reference; changes made to it later show up in every
            // parameter built from it.
            DescriptorInstance = descriptor;
            // A new parameter never starts flagged as failed; only callers set this flag.
            ValueError = false;
        }

        /// <summary>
        /// Descriptor instance accessor
        /// </summary>
        public ControllerParameterDescriptor Descriptor
        {
            get { return DescriptorInstance; }
        }

        /// <summary>
        /// Determines whether value should be included in import/export actions
        /// </summary>
        public bool Include { get; set; }

        /// <summary>
        /// Determines whether an error has occurred while retrieving/setting the value of the parameter
        /// </summary>
        public bool ValueError { get; set; }

        /// <summary>
        /// Descriptor instance 
        /// </summary>
        protected ControllerParameterDescriptor DescriptorInstance { get; set; }
    }
}
