using System;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Carries a parameter that is to be validated.
    /// </summary>
    public class ValidateParameterRequestedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Parameter to validate.
        /// </summary>
        public readonly ControllerParameter Parameter;

        #endregion 
        #region Constructor

        /// <summary>
        /// Construct an event args instance.
        /// </summary>
        /// <param name="parameter">
        /// Parameter to validate.
        /// </param>
        public ValidateParameterRequestedEventArgs(ControllerParameter parameter)
        {
            // Stored as given; a null parameter is not rejected.
            Parameter = parameter;
        }

        #endregion // Constructor
    }
}
