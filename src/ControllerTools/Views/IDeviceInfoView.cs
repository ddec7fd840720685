/*
 * View bound to DeviceInfoModel, with RenderModel as its only extra member.
 */
using ControllerTools.Models;
using WinFormsMvp;

namespace ControllerTools.Views
{
    public interface IDeviceInfoView : IView<DeviceInfoModel>
    {
        void RenderModel();
    }
}
