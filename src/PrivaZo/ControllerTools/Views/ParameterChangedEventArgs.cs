/*
 * Event data carrying the list of controller parameters selected when a parameter change is
 * reported. The constructor stores the given list itself, not a copy, so later changes to that
 * list show through SelectedParameters.
 */
using System;
using System.Collections.Generic;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    public class ParameterChangedEventArgs : EventArgs
    {
        #region Fields

        public readonly List<ControllerParameter> SelectedParameters;
        #endregion // Fields
        #region Constructor

        /// <summary>
        /// Construct an instance.
        /// </summary>
        /// <param name="parameters">
        /// Selected parameters.
        /// </param>
        public ParameterChangedEventArgs(List<ControllerParameter> parameters)
        {
            SelectedParameters = parameters;
        }

        #endregion // Constructor
    }
}
