/*
 * Device info view that renders its DeviceInfoModel when asked.
 */
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    public interface IDeviceInfoView : IView<DeviceInfoModel>
    {
        void RenderModel();
    }
}
