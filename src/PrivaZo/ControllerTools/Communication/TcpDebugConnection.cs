using System.Net;
using PrivaZo.ControllerTools.Common;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// A wifi connection class for the debugging port.  This class disables the information request previously in the TcpDeviceConnection.  The debug port does not support responding to the
    /// packet request and could cause a false assumption of device type if this class is not used.
    /// </summary>
    public class TcpDebugConnection : TcpDeviceConnection
    {
        /// <summary>
        /// Adds nothing to the base connection and sends no requests of its own.
        /// </summary>
        public TcpDebugConnection(ISocket socket, IExecutionModel poller, IPAddress ip, int port) : base(socket, poller, ip, port)
        {
        }
    }
}
