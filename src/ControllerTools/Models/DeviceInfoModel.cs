/*
 * Model for the device info view, holding a connection and its display wrapper; both start null.
 */
using ControllerTools.Communication;

namespace ControllerTools.Models
{
    public class DeviceInfoModel
    {
        public IDeviceConnection Connection { get; set; }
        public DeviceConnectionDisplayWrapper Device { get; set; }

        public DeviceInfoModel()
        {
        }
    }
}
