/*
 * Lets a real Socket stand in for ISocket; the Socket base class supplies every interface member.
 */
using System.Net.Sockets;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// A real socket behind ISocket.
    /// </summary>
    public class PelsalixSocket : Socket, ISocket
    {
        /// <summary>
        /// Passes its arguments unchanged to the Socket constructor.
        /// </summary>
        public PelsalixSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
            : base(addressFamily, socketType, protocolType)
        {
        }
    }
}
