/*
 * Delegate types for parameter selection, inclusion, change, validation and value-error events.
 * Each one pairs the sender with its own EventArgs type.
 */
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Views
{
    public delegate void ParameterSelectedHandler(object sender, ParameterSelectedEventArgs args);

    public delegate void ValueErrorChangedEventHandler(object sender, ValueErrorChangedEventArgs e);

    /// <summary>
    /// This is the handler type of IEditParametersView.ParameterIncludeChanged.
    /// </summary>
    public delegate void ParameterIncludeChangedEventHandler(object sender, ParameterIncludeChangedEventArgs e);

    public delegate void ParameterChangingEventHandler(object sender, ParameterChangingEventArgs e);
    /// <summary>
    /// IEditParametersView.ParameterSelected uses this Changed handler type, not
    /// ParameterSelectedHandler.
    /// </summary>
    public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs e);

    /// <summary>
    /// This is the handler type of IEditParametersView.ValidateParameterRequested.
    /// </summary>
    public delegate void ValidateParameterRequestedEventHandler(object sender, ValidateParameterRequestedEventArgs e);
}
