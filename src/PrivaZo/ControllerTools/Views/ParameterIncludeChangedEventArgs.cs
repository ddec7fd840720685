namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Parameter include value has changed.
    /// </summary>
    public class ParameterIncludeChangedEventArgs : ParameterEventArgs
    {
        #region Constructor 

        /// <summary>
        /// Construct an instance.
        /// </summary>
        /// <param name="parameterId">
        /// Unique parameter identifier.
        /// </param>
        public ParameterIncludeChangedEventArgs(uint parameterId, bool include) : base(parameterId)
        {
            // The new include value for the parameter given by ParameterId.
            Include = include;
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Include value of changed parameter.
        /// </summary>
        public bool Include { get; private set; }

        #endregion Properties
    }
}
