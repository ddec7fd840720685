namespace PrivaZo.ControllerTools.Common.Configuration
{
    /// <summary>
    /// Represents a configurable value used by the tools.
    /// </summary>
    /// <typeparam name="T">The data type of the value.</typeparam>
    public class ToolConfigurationOption<T>
    {
        /// <summary>
        /// Gets the string used to identify this option.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets a default value that should be used in the absence of a user-inputted value.
        /// </summary>
        public T DefaultValue { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolConfigurationOption{T}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public ToolConfigurationOption(string name)
        {
            // Name has a private setter and is fixed here; DefaultValue is left at default(T)
            // until set.
            Name = name;
        }
    }
}
