using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Device;
using NLog;
using rp1210;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// Discovers controllers by broadcasting an address claim request and collecting replies for a
    /// fixed wait. Devices not heard from within ConnectionTimeout are removed from the repository
    /// after each run.
    /// </summary>
    public class J1939DeviceEnumerator : IDeviceEnumeratorService
    {
        public const int DefaultTimeout = 2000;
        public const int DefaultConnectionTimeout = 5000;    // 5 seconds by default

        private readonly IDeviceRepository _deviceRepository;

        private IList<IDeviceConnection> _discoveredDevices;

        private readonly J1939DeviceConnectionManager _connectionManager;

        /// <summary>
        /// When a connection hasnt' been seen for a while mark it as disconnected
        /// </summary>
        public int ConnectionTimeout { get; set; }

        private BackgroundWorker _deviceEnumeratorWorker;

        private static readonly NLog.Logger Log = NLog.LogManager.GetLogger("J1939DeviceEnumerator");

        private IDeviceConnection _boundDevice;

        public J1939DeviceEnumerator(IDeviceRepository deviceRepository, IDeviceConnectionManager connectionManager)
        {
            _deviceRepository = deviceRepository;
            _discoveredDevices = new List<IDeviceConnection>();

            _boundDevice = null;

            this.ConnectionTimeout = DefaultConnectionTimeout;

            _connectionManager = connectionManager as J1939DeviceConnectionManager;
        }

        public string DeviceName { get; set; }

        /// <summary>
        /// Gets whether the device enumeration process is at present active.
        /// </summary>
        public bool IsPolling { get; private set; }

        /// <summary>
        /// Broadcasts the request and gets a reply from all the devices connected to the bus
        /// </summary>
        /// <returns></returns>
        public IList<IDeviceConnection> GetConnectedDevices(int timeout)
        {
            // J1939 Requests the address claim from the devices
            byte[] txData = J1939.GetClaimAddressRequest();

            // When we receive any replies we'll automatically check if we know about the device and if not add it to the list of known devices

            _connectionManager.Write(txData);

            // Blocks the calling thread for the whole wait; replies are added to
            // _discoveredDevices by the dispatcher while it sleeps.
            Thread.Sleep(timeout);

            // Returns the live list, which _deviceEnumerator_DoWork clears at the start of the
            // next run.
            return _discoveredDevices;
        }

        /// <summary>
        /// Broadcasts the request and gets a reply from all the devices connected to the bus
        /// </summary>
        /// <returns></returns>
        public IList<IDeviceConnection> GetConnectedDevices()
        {
            return GetConnectedDevices(DefaultTimeout);
        }

        public event EnumerationCompleted EnumerationCompleted;

        public IList<IDeviceConnection> DiscoveredDevices { get { return _discoveredDevices; } }


        public bool StartEnumeration()
        {
            return StartEnumeration(DefaultTimeout);
        }

        public bool StartEnumeration(int timeout)
        {
            Log.Debug(string.Format("Starting J1939 device enumeration (timeout={0})", timeout));

            if (_deviceEnumeratorWorker == null)
            {
                _deviceEnumeratorWorker = new BackgroundWorker();
                _deviceEnumeratorWorker.DoWork += _deviceEnumerator_DoWork;
                _deviceEnumeratorWorker.RunWorkerCompleted += _deviceEnumeratorOnRunWorkerCompleted;
            }

            // A run already in progress counts as started, and its timeout is kept.
            if (_deviceEnumeratorWorker.IsBusy) return true;

            try
            {
                _deviceEnumeratorWorker.RunWorkerAsync(timeout);
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(ex, "Failed to run the enumerator");
                throw;
            }


            return true;
        }

        public void BindToConnection(IDeviceConnection connection)
        {
            _boundDevice = connection;
        }

        private void _deviceEnumeratorOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IList<IDeviceConnection> results = e.Result as IList<IDeviceConnection>;

            if (results != null)
            {

                // Make sure all the discovered devices are present in our repository...

                _discoveredDevices = results;

                // Check the result list has the devices in
                foreach (IDeviceConnection connection in _discoveredDevices)
                {
                    _deviceRepository.Add(connection);
                }

            }

            CheckTimeouts();


            if (_discoveredDevices != null)
            {
                // Forward on the results to the client
                if (EnumerationCompleted != null) EnumerationCompleted(this, _discoveredDevices);
            }
        }

        private void CheckTimeouts()
        {
            IList<IDeviceConnection> deviceList = _deviceRepository.Get(connection => connection is J1939Connection);

            foreach (IDeviceConnection connection in deviceList)
            {
                // A device whose LastReceived is never set starts at DateTime.MinValue and times
                // out on the first check; TransmitDeviceInfoRequest stamps it to prevent this.
                // With the 5000 ms default, a device silent for more than 5 s is removed.
                if (connection.LastReceived.AddMilliseconds(this.ConnectionTimeout) < DateTime.Now)
                {
                    // Have not received a packet from this device for a while..
                    Log.Warn("J1939 device connection timeout for device " + connection.ControllerInformation.SlaveAddress);
                    _deviceRepository.Remove(connection);
                }
            }
        }

        /// <summary>
        /// The background task for enumerating J1939 connected devices
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _deviceEnumerator_DoWork(object sender, DoWorkEventArgs e)
        {
            int timeout = DefaultTimeout;
            if (e != null)
            {
                try
                {
                    // A non-numeric argument falls back to DefaultTimeout.
                    timeout = Convert.ToInt32(e.Argument);
                }
                catch
                {
                    // Use the default instead
                    timeout = DefaultTimeout;
                }
            }

            Log.Debug("Starting J1939 device polling");

            _discoveredDevices.Clear();

            // While this is true the dispatcher passes address claims on to ReceiveMessage.
            IsPolling = true;

            // This will cause multiple responses
            IList<IDeviceConnection> foundDevices = GetConnectedDevices(timeout);

            e.Result = foundDevices;

            IsPolling = false;

            Log.Debug(string.Format("Finished J1939 device polling ({0} devices found)", foundDevices.Count));

        }

        /// <summary>
        /// Polling device schedules this and will receive packets as they come into the connection manager for enumeration.
        /// </summary>
        /// <param name="connection"></param>
        internal void ReceivedPollingResponse(IDeviceConnection connection)
        {
            if (_discoveredDevices.Contains(connection) == false)
            {
                _discoveredDevices.Add(connection);
            }
        }

        /// <summary>
        /// Handles an Address Claimed frame. It makes a connection only for manufacturer code 587
        /// and returns null for any other manufacturer when no connection exists yet.
        /// </summary>
        internal IDeviceConnection ReceiveMessage(J1939DeviceConnectionManager connectionManager, rp1210.J1939Message message, IDeviceConnection connection)
        {
            IDeviceConnection result = null;

            if (message.PGN == J1939.J1939ClaimAddressMessagePgn)
            {
                // Match the 11 bit (Req 5.12.1.4) manufacturing code to determine the device type
                uint manufacturerCode = (uint)(message.data[2] & 0xE0) >> 5;
                manufacturerCode |= (uint)(message.data[3] << 3);

                short deviceAddress = message.SourceAddress;

                if (connection == null)
                {
                    // Create a connection if this is one
                    if (manufacturerCode == 587)
                    {
                        Log.Debug("Found a new J1939 device on the polling transmission");
                        connection = new J1939Connection((byte)deviceAddress);
                        connection.Open(connectionManager);
                    }
                    else
                    {
                        Log.Debug("Dropping claim address from unknown J1939 manufacturer " + manufacturerCode);
                    }
                }
                else
                {
                    Log.Debug("Updating the information for device " + deviceAddress);
                }

                // The info request goes out on every claim, so existing devices get their details
                // refreshed too.
                if (connection != null)
                    TransmitDeviceInfoRequest(connection);

                result = connection;

                // Claim address was returned, add this device to the list of discovered devices
                if (result != null)
                {
                    if (_discoveredDevices.Contains(result) == false) _discoveredDevices.Add(result);
                }

            }

            return result;
        }

        /// <summary>
        /// Transmits the device information request message on the connection. 
        /// </summary>
        /// <param name="connection">The connections already created with the DLA</param>
        private static void TransmitDeviceInfoRequest(IDeviceConnection connection)
        {
            // Asks the controller for its device information; the reply is unpacked in
            // J1939Connection.ReceivePacket.
            Packet txPacket = new Packet(PacketType.DeviceInfoRequest);
            txPacket.InitializeHeader((byte)0x00);
            txPacket.Append(0x01);
            txPacket.UpdateLength();
            PacketCrc.ApplyCrc(txPacket);

            if (connection.Send(txPacket) == false)
            {
                Log.Error("Failed to send the info request to continue the enumeration");
            }

            // Stamped even when the send fails, so a new device gets a full ConnectionTimeout to
            // answer before CheckTimeouts removes it.
            connection.LastReceived = DateTime.Now;
        }
    }
}
