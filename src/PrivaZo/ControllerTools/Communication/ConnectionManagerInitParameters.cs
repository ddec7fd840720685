namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// Base class for different connection manager initialization parameters
    /// </summary>
    public abstract class ConnectionManagerInitParameters
    {
        /// <summary>
        /// The device repository object that will be used globally for all device enumeration
        /// </summary>
        public IDeviceRepository DeviceRepository { get; set; }

        /// <summary>
        /// The object that can have the device enumeration performed
        /// </summary>
        public IDeviceEnumeratorService DeviceEnumerator { get; set; }
    }
}
