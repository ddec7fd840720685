using System;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Event to inform of semantic changes in parameter.
    /// </summary>
    public class ParameterEventArgs : EventArgs
    {
        #region Constructor 

        /// <summary>
        /// Construct an instance.
        /// </summary>
        /// <param name="parameterId">
        /// Unique parameter identifier.
        /// </param>
        public ParameterEventArgs(uint parameterId)
        {
            // Set only here, so the Id is fixed for the life of the event.
            ParameterId = parameterId;
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Identifier of changed parameter.
        /// </summary>
        public uint ParameterId { get; private set; }

        #endregion Properties
    }
}
