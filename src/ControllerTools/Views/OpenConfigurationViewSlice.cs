/*
 * An empty form bound to OpenConfigurationModel through MvpForm, adding no members or behavior of
 * its own.
 */
namespace ControllerTools.Views
{
    using ControllerTools.Models;
    using WinFormsMvp.Forms;

    public class OpenConfigurationViewSlice : MvpForm<OpenConfigurationModel>
    {
        public OpenConfigurationViewSlice()
        {
        }
    }
}
