/*
 * Empty form base that fixes the MVP form's model type to ViewConfigurationInfoModel.
 */
using WinFormsMvp.Forms;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Views
{
    public class ConfigurationViewSlice : MvpForm<ViewConfigurationInfoModel>
    {

    }
}
