namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// Connection manager factory --- builds a connection manager --- for using multiple connection managers inside a controller (mutltiple USBs possibly and one Bluetooth, etc...
    /// </summary>
    public interface IConnectionManagerFactory
    {
        /// <summary>
        /// Gets the ConnectionManager object
        /// </summary>
        /// <param name="connectionType">The connection type</param>
        /// <returns>A connection manager of the correct type for the connection type provided</returns>
        IDeviceConnectionManager GetConnectionManager(ConnectionType connectionType);        
    }
}
