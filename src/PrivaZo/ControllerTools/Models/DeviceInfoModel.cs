/*
 * Model for the device info view, holding the connection to describe.
 */
using PrivaZo.ControllerTools.Communication;

namespace PrivaZo.ControllerTools.Models
{
    public class DeviceInfoModel
    {
        public IDeviceConnection Connection { get; set; }
    }
}
