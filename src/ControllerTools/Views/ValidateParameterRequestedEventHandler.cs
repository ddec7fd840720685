/*
 * Handler signature for parameter validation requests, carrying
 * ValidateParameterRequestedEventArgs.
 */
namespace ControllerTools.Views
{
    public delegate void ValidateParameterRequestedEventHandler(object sender, ValidateParameterRequestedEventArgs e);
}
