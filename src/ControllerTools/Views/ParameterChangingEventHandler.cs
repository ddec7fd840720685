/*
 * Handler signature for parameter-changing notifications, carrying ParameterChangingEventArgs.
 */
namespace ControllerTools.Views
{
    public delegate void ParameterChangingEventHandler(object sender, ParameterChangingEventArgs e);
}
