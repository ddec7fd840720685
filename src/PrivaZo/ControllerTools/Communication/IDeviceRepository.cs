namespace PrivaZo.ControllerTools.Communication
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds the device connections that are currently known
    /// </summary>
    public interface IDeviceRepository
    {
        /// <summary>
        /// Gets the stored connections
        /// </summary>
        IEnumerable<IDeviceConnection> Connections { get; }

        /// <summary>
        /// Adds a connection to the repository
        /// </summary>
        /// <param name="connection">The connection to add</param>
        void Add(IDeviceConnection connection);

        /// <summary>
        /// Removes a connection from the repository
        /// </summary>
        /// <param name="connection">The connection to remove</param>
        void Remove(IDeviceConnection connection);

        /// <summary>
        /// Removes all connections from the repository
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets the number of stored connections
        /// </summary>
        /// <returns>The connection count</returns>
        int Count();

        /// <summary>
        /// Gets all stored connections
        /// </summary>
        /// <returns>A list of the connections</returns>
        IList<IDeviceConnection> GetAllConnections();

        /// <summary>
        /// Gets the connection with the given address
        /// </summary>
        /// <param name="address">The device address</param>
        /// <returns>The matching connection</returns>
        IDeviceConnection GetByAddress(byte address);

        /// <summary>
        /// Gets the connections that match a condition
        /// </summary>
        /// <param name="predicate">The condition to test each connection with</param>
        /// <returns>A list of the matching connections</returns>
        IList<IDeviceConnection> Get(Func<IDeviceConnection, bool> predicate);
    }
}
