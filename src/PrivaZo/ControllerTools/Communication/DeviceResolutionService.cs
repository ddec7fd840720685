/*
 * Maps device names to their last known bus address, with every member holding one lock. A name
 * must be added before Update can record an address for it. Resolve succeeds only for a known name
 * that has a recorded address.
 */
using System.Collections.Generic;
using NLog;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// Maps the device names that routed parameters name to the bus addresses those devices were
    /// last found at. A name is known once added, and resolves once an address was recorded.
    /// </summary>
    public class DeviceResolutionService
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly object _lock = new object();
        /// <summary>
        /// A null value means the name is known but no address has been recorded for it yet.
        /// </summary>
        private readonly Dictionary<string, byte?> _devices = new Dictionary<string, byte?>();

        public void Add(string deviceName)
        {
            lock (_lock)
            {
                // Adding a name again keeps any address already recorded.
                if (!_devices.ContainsKey(deviceName))
                {
                    _devices.Add(deviceName, null);
                }
            }
        }

        public void Update(string deviceName, byte address)
        {
            lock (_lock)
            {
                // Updates for names never added are dropped, so Update cannot register a device.
                if (_devices.ContainsKey(deviceName))
                {
                    Log.Debug("Device {0} found at address {1}", deviceName, address);
                    _devices[deviceName] = address;
                }
            }
        }

        public bool IsRegisteredDevice(string deviceName)
        {
            lock (_lock)
            {
                return _devices.ContainsKey(deviceName);
            }
        }

        public bool Resolve(string deviceName, out byte address)
        {
            lock (_lock)
            {
                byte? found;
                address = 0;
                // Null is checked first because a Dictionary lookup with a null key throws. On
                // failure, address is left at 0.
                if (deviceName == null || !_devices.TryGetValue(deviceName, out found) || !found.HasValue)
                {
                    return false;
                }

                address = found.Value;
                return true;
            }
        }
    }
}
