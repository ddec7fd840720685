using PrivaZo.ControllerTools.Common;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// The ftdi connection manager specific parameters
    /// </summary>
    public class FtdiConnectionManagerInitParameters : ConnectionManagerInitParameters
    {
        /// <summary>
        /// The device polling execution model object.
        /// </summary>
        public IExecutionModel DevicePollingExecutionModel { get; set; }
        
        /// <summary>
        /// Allows the specific enumeration method to be specified.
        /// </summary>
        public IDeviceEnumeratorService DeviceEnumeratorService { get; set; }
    }
}
