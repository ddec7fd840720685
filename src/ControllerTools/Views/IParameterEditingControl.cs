/*
 * Contract for a control that edits one controller parameter, exposing its include flag, value and
 * error state, each paired with a change event.
 */
using System;
using ControllerTools.Common.Parameters;

namespace ControllerTools.Views
{
    public interface IParameterEditingControl
    {
        event EventHandler IncludeChanged;
        event EventHandler ValueChanged;
        event EventHandler ValueErrorChanged;
        ControllerParameter Parameter { get; }
        ControllerParameterDescriptor Descriptor { get; }
        bool Include { get; set; }
        object Value { get; set; }
        bool ValueError { get; set; }
        string ParameterName { get; }

        /// <summary>
        /// Shows a validity flag together with its result text.
        /// </summary>
        void ShowValidation(bool isValid, string result);
    }
}
