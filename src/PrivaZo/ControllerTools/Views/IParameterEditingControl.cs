/*
 * Editor control for a single parameter. It exposes the parameter, its descriptor, an include
 * flag, a value and an error flag, and raises an event when each of the include, value and error
 * states changes. ShowValidation displays a validation outcome with its text.
 */
using System;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    public interface IParameterEditingControl
    {
        event EventHandler IncludeChanged;

        event EventHandler ValueChanged;

        event EventHandler ValueErrorChanged;

        ControllerParameter Parameter { get; }

        ControllerParameterDescriptor Descriptor { get; }

        /// <summary>
        /// Whether the parameter is selected as active or not.
        /// </summary>
        bool Include { get; set; }

        /// <summary>
        /// The value is typed as object so that editors for different parameter types can share
        /// this interface.
        /// </summary>
        object Value { get; set; }

        bool ValueError { get; set; }

        string ParameterName { get; }

        void ShowValidation(bool isValid, string result);
    }
}
