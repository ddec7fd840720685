/*
 * Handler signature taking a sender and ParameterChangedEventArgs for parameter-change
 * notifications.
 */
namespace ControllerTools.Views
{
    public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs e);
}
