namespace ControllerTools.Presenters
{
    /// <summary>
    /// A placeholder for presenting data to be edited.
    /// </summary>
    public class ParameterData
    {
        /// <summary>
        /// The value of the parameter to present.
        /// </summary>
        public object Value { get; set; }

    }
}
