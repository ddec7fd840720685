/*
 * Handler signature for parameter selection, passing ParameterSelectedEventArgs as args.
 */
namespace ControllerTools.Views
{
    public delegate void ParameterSelectedHandler(object sender, ParameterSelectedEventArgs args);
}
