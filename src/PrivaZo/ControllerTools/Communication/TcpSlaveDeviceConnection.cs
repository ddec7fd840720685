/*
 * Adds nothing to SlaveDeviceConnection; the type itself lets timeout checks pick out slaves
 * reached over TCP.
 */
namespace PrivaZo.ControllerTools.Communication
{
    public class TcpSlaveDeviceConnection : SlaveDeviceConnection
    {
        /// <summary>
        /// Built by TcpDeviceConnection.CreateSlaveConnection, which passes itself as the master.
        /// </summary>
        public TcpSlaveDeviceConnection(IDeviceConnection masterConnection, byte slaveAddress)
            : base(masterConnection, slaveAddress)
        {
            
        }
    }
}
