/*
 * Event data for a pending parameter change: carries the one ControllerParameter involved and,
 * through CancelEventArgs, a Cancel flag a handler can set to ask that the change be stopped.
 */
using System.ComponentModel;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    public class ParameterChangingEventArgs : CancelEventArgs
    {
        #region Fields

        public readonly ControllerParameter SelectedParameter;

        #endregion // Fields
        #region Constructor

        /// <summary>
        /// Construct an instance.
        /// </summary>
        /// <param name="parameter">
        /// Selected parameter.
        /// </param>
        public ParameterChangingEventArgs(ControllerParameter parameter)
        {
            SelectedParameter = parameter;
        }

        #endregion // Constructor
    }
}
