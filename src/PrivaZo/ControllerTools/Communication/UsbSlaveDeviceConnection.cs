namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// A slave device that relies on another device for it's communication pathway (parent)
    /// </summary>
    public class UsbSlaveDeviceConnection : SlaveDeviceConnection
    {
        /// <summary>
        /// Initializes a new instance of the UsbSlaveDeviceConnection class
        /// </summary>
        /// <param name="masterConnection">The parent device that created this slave</param>
        /// <param name="slaveAddress">The slave address in the RS-485 network</param>
        public UsbSlaveDeviceConnection(IDeviceConnection masterConnection, byte slaveAddress) : base(masterConnection, slaveAddress)
        {
        }
    }
}
