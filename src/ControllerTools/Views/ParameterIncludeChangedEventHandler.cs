/*
 * Handler signature for include-change notifications, carrying ParameterIncludeChangedEventArgs.
 */
namespace ControllerTools.Views
{
    public delegate void ParameterIncludeChangedEventHandler(object sender, ParameterIncludeChangedEventArgs e);
}
