/*
 * View bound to ViewConfigurationInfoModel whose only extra member is UpdateView.
 */
using WinFormsMvp;
using ControllerTools.Common.Configuration;
using ControllerTools.Models;

namespace ControllerTools.Views
{
    public interface IConfigurationInfoView : IView<ViewConfigurationInfoModel>
    {
        void UpdateView();
    }
}
