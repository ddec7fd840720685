/*
 * Maps a ConnectionType to a newly created connection manager, building a fresh instance on every
 * call. Bluetooth and unrecognised values throw rather than returning null.
 */
using System;

namespace PrivaZo.ControllerTools.Communication
{
    public class ConnectionManagerFactory : IConnectionManagerFactory
    {
        public IDeviceConnectionManager GetConnectionManager(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Ftdi:
                    return new FtdiDeviceConnectionManager();
                case ConnectionType.J1939:
                    return new J1939DeviceConnectionManager();
                case ConnectionType.Tcp:
                    return new TcpConnectionManager();
                case ConnectionType.Bluetooth:
                    // Bluetooth is a defined value with no manager, so it throws
                    // NotSupportedException instead of reaching the default case.
                    throw new NotSupportedException("Bluetooth interface not supported");
                default:
                    // Any other value, such as an integer cast to the enum, ends up here.
                    throw new ArgumentOutOfRangeException("connectionType", connectionType, null);
            }
        }
    }
}
