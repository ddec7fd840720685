/*
 * View that shows configuration information from its model; UpdateView redraws it.
 */
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IConfigurationInfoView : IView<ViewConfigurationInfoModel>
    {
        void UpdateView();
    }
}
