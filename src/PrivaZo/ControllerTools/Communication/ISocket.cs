using System.Net;
using System.Net.Sockets;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// The members of a socket that the TCP connections use, so that a connection can be given
    /// another socket when it reconnects.
    /// </summary>
    public interface ISocket
    {
        bool Connected { get; }

        int Available { get; }

        void Connect(IPAddress address, int port);

        void Shutdown(SocketShutdown how);

        void Close();

        int Send(byte[] buffer, int size, SocketFlags socketFlags);

        int Receive(byte[] buffer, int size, SocketFlags socketFlags);
    }
}
