using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NLog;

namespace PrivaZo.ControllerTools.Communication
{
	/// <summary>
	/// This class maintains a list of devices found on the CAN bus or any real physical communication
	/// interface that writes back into the communication engine
	/// </summary>
	public class DeviceRepository : IDeviceRepository
	{
	    /// <summary>
		/// Standard logger object.
		/// </summary>
	    private static readonly Logger Log = LogManager.GetLogger("DeviceRepository");

		/// <summary>
		/// A private list of the DeviceInfo structures containing all the meta information about the device.
		/// </summary>
		private readonly List<IDeviceConnection> _connections;

		/// <summary>
		/// Acquire a non-thread safe list of all device in the repository
		/// </summary>
		public IEnumerable<IDeviceConnection> Connections
		{
			// Returns the live list without locking, so enumerating it while another thread adds
			// or removes entries can throw.
			get { return _connections; }
		}

		/// <summary>
		/// This object is used to ensure the device repository is always accessed by a single thread
		/// at a time.  Avoids locking an entire class maintained list of information.
		/// </summary>
		private readonly object _lock = new object();
	    /// <summary>
	    /// The Default constructor that will initialize internal state objects.
	    /// </summary>
	    public DeviceRepository()
	    {
            Log.Debug("DeviceRepository constructor");
            _connections = new List<IDeviceConnection>();
	    }

	    /// <summary>
	    /// Thread-safe method of adding a new device information structure
	    /// </summary>
	    /// <param name="connection">The device connection information to be added to the repository</param>
	    public void Add(IDeviceConnection connection)
	    {
            Log.Debug("DeviceRepository::Add(IDeviceConnection)");
            lock (_lock)
	        {
	            // Duplicate adds are ignored, using the connection's equality.
	            if (!_connections.Contains(connection))
	            {
	                _connections.Add(connection);
	            }
	        }
	    }

	    /// <summary>
	    /// Remove the specified device connection from the connetions list.
	    /// </summary>
	    /// <param name="connection"></param>
        public void Remove(IDeviceConnection connection)
        {
            Log.Debug("DeviceRepository::Remove(IDeviceConnection)");
            lock (_lock)
            {
                if (_connections.Contains(connection))
                {
                    _connections.Remove(connection);
                }
                else
                {
                    // Removing an entry that is not present only logs a warning; it does not
                    // throw.
                    Log.Warn("Invalid connection passed to Remove");
                }
            }
        }

		/// <summary>
		/// Thread-Safe method to clear the information maintained inside of the device 
		/// repository.  This will dipose the communications resources from each connection.
		/// </summary>
		public void Clear()
		{
            Log.Debug(MethodBase.GetCurrentMethod().Name);
            lock (_lock)
            {
                foreach (var connection in _connections)
                {
                    // Every connection is disposed before the list is emptied, so callers must not
                    // reuse references they held.
                    connection.Dispose();
                }
                _connections.Clear();
            }
		}

	    /// <summary>
	    /// The lock gives a consistent count, but the count may change as soon as the lock is
	    /// released.
	    /// </summary>
	    public int Count()
	    {
	        int returnValue;
            lock (_lock)
	        {
	            returnValue = _connections.Count;
	        }
            return returnValue;
	    }

		/// <summary>
		/// Thread-Safe method to acquire a list of the populated DeviceConnections 
		/// </summary>
		/// <returns>A generic object containing the information structures</returns>
		public IList<IDeviceConnection> GetAllConnections()
	    {
	        IList<IDeviceConnection> returnValue;
	        // Hands out the internal list itself, not a copy, and without the lock.
	        returnValue = _connections;
	        return returnValue;
	    }

        public IList<IDeviceConnection> Get(Func<IDeviceConnection, bool> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }
            List<IDeviceConnection> result;
            lock (_lock)
            {
                // The filter runs under the lock. The snapshot is then sorted outside it, by
                // address.
                result = _connections.Where(predicate).ToList();
            }
            result.Sort(new DeviceComparer());
            return result;
        }

	    public IList<IDeviceConnection> GetDeviceConnections()
	    {
	        return _connections;
	    }

	    internal class DeviceComparer : IComparer<IDeviceConnection>
	    {
	        public int Compare(IDeviceConnection x, IDeviceConnection y)
	        {
	            // Subtraction cannot overflow here, because the result is used as an int ordering
	            // of addresses.
	            return x.Address - y.Address;
	        }
	    }

		/// <summary>
		/// Thread safe method of acquiring a single device's connection object by the address parameter.
		/// </summary>
		/// <param name="address">The address of the device to retrieve</param>
		/// <returns>The device information or null</returns>
		public IDeviceConnection GetByAddress(byte address)
		{
		    IDeviceConnection deviceConnection;
			lock (_lock)
			{
			    // When addresses are duplicated, the first match in insertion order wins.
			    deviceConnection = _connections.FirstOrDefault((connection) => connection.Address == address);
			}
		    return deviceConnection;
		}
	}
}
