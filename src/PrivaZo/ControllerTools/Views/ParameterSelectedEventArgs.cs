using System;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Carries the Id of the parameter that was selected.
    /// </summary>
    public class ParameterSelectedEventArgs : EventArgs
    {
        #region Constructor 

        /// <summary>
        /// Construct a parameter selected event args instance.
        /// </summary>
        /// <param name="selectedParameterId">
        /// Identifier of the selected parameter.
        /// </param>
        public ParameterSelectedEventArgs(uint selectedParameterId)
        {
            ParameterId = selectedParameterId;
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Identifier of the selected parameter.
        /// </summary>
        public uint ParameterId { get; private set; }

        #endregion Properties
    }
}
