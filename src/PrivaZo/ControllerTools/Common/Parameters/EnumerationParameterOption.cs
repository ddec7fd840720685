namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Enumeration parameter - option instance
    /// </summary>
    public class EnumerationParameterOption
    {
        /// <summary>
        /// Name accessor - display name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value accessor
        /// </summary>
        public object Value { get; set; }
    }
}
