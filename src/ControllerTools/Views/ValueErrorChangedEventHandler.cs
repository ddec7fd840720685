/*
 * Handler signature for value-error change notifications, carrying ValueErrorChangedEventArgs.
 */
namespace ControllerTools.Views
{
    public delegate void ValueErrorChangedEventHandler(object sender, ValueErrorChangedEventArgs e);
}
