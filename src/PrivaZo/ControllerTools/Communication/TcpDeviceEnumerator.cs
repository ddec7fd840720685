using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Device;
using NLog;
using ProtocolType = System.Net.Sockets.ProtocolType;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// Polls one controller address (the configuration's wifi address, else DefaultAddress), sends
    /// identification requests and collects the devices
    /// that answer, including secondary ones. Each completed run adds them to the repository and
    /// removes the ones that have timed out.
    /// </summary>
    public class TcpDeviceEnumerator : IDeviceEnumeratorService
    {
        private static readonly Logger Log = LogManager.GetLogger("TcpDeviceEnumerator");
        private readonly object _lock = new object();
        /// <summary>
        /// Guards the discovered and secondary lists. It is never held while a connection is
        /// called, because the receiver threads take it while holding their connection's lock.
        /// </summary>
        private readonly object _listLock = new object();
        private readonly IDeviceRepository _deviceRepository;
        private IList<IDeviceConnection> _discoveredDevices;
        private IList<IDeviceConnection> _slaveDevices;
        private readonly IList<TcpDeviceConnection> _expectedDevices;
        public int ConnectionTimeout { get; set; }

        public const int DefaultTimeout = 1000;
        public const int DefaultConnectionTimeout = 5000;

        /// <summary>
        /// The controller's address when the configuration gives none.
        /// </summary>
        public const string DefaultAddress = "192.168.5.1";

        public TcpDeviceEnumerator(IDeviceRepository deviceRepository, IExecutionModel receiveExecutionModel, string address)
        {
            _deviceRepository = deviceRepository;
            _discoveredDevices = new List<IDeviceConnection>();
            _slaveDevices = new List<IDeviceConnection>();

            _boundDevice = null;

            _expectedDevices = new List<TcpDeviceConnection>()
            {
                new TcpDeviceConnection(new PelsalixSocket(AddressFamily.InterNetwork, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp), receiveExecutionModel, IPAddress.Parse(string.IsNullOrEmpty(address) ? DefaultAddress : address), 2000),
            };
            _expectedDevices[0].PacketReceived += TcpDeviceEnumerator_PacketReceived;
            _expectedDevices[0].UnroutedPacketReceived += UnroutedPacketReceived;

            ConnectionTimeout = DefaultConnectionTimeout;
        }

        /// <summary>
        /// Get a list of the connected devices on the WIFI network
        /// </summary>
        /// <returns></returns>
        public IList<IDeviceConnection> GetConnectedDevices()
        {
            lock (_lock)
            {
                // Devices that answered since the last run are taken out as a snapshot, and the
                // list is emptied for the replies to this run's request.
                List<IDeviceConnection> connectedDevices;
                lock (_listLock)
                {
                    connectedDevices = _discoveredDevices.ToList();
                    _discoveredDevices.Clear();
                }

                foreach(TcpDeviceConnection device in _expectedDevices)
                {
                    // An expected device that did not answer since the last run is closed and
                    // given a new socket, so it is opened again below.
                    if(connectedDevices.Contains(device) == false)
                    {
                        device.Close();
                        device.UpdateSocket(new PelsalixSocket(AddressFamily.InterNetwork, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp));
                    }

                    if(device.IsOpened == false)
                    {
                        try
                        {
                            device.Open();
                            device.StartReceiver();
                        }
                        catch (System.InvalidOperationException e)
                        {
                            Log.Error(e, "Invalid operation on the socket for the expected TCP connection.");
                            device.UpdateSocket(new PelsalixSocket(AddressFamily.InterNetwork, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp));
                        }
                    }

                    if(device.IsOpened)
                    {
                        // Arms the lock key, so the identification request is sent with the key in
                        // front.
                        device.LockBus();

                        #region Create device ID request packet

                        Packet idPacket = new Packet(PacketType.DeviceInfoRequest);
                        idPacket.InitializeHeader();
                        idPacket.Append((byte)1);   // Device ID Command
                        idPacket.UpdateLength();

                        // Calculate and insert the CRC to the end of the packet
                        ArraySegment<byte> completePortion = idPacket.GetCompletePortion();
                        // The CRC is computed from index 0 of the backing array, so a nonzero
                        // offset would checksum the wrong bytes.
                        if (completePortion.Offset != 0)
                        {
                            throw new Exception("Buffer not aligned properly");
                        }
                        byte[] packetRaw = completePortion.Array;
                        // The CRC starts at all ones and covers the header and command byte only.
                        // It is appended after the sum is taken.
                        UInt32 crc = 0xFFFFFFFF;
                        crc = crc32.calculate_crc32(crc, ref packetRaw, 0, completePortion.Count);
                        idPacket.Append(crc);

                        #endregion

                        device.Send(idPacket);
                    }
                }
            }

            // This is the live list, not the snapshot. It fills as replies arrive while the worker
            // sleeps.
            return _discoveredDevices;
        }

        /// <summary>
        /// Method to set the receiver completion flag, and initiate the enumeration completion
        /// </summary>
        /// <param name="devices">The passed list of devices connected to the WIFI network</param>
        /// <returns>True (always true)</returns>
        public bool GetConnectedDevicesCompleted(IList<IDeviceConnection> devices)
        {
            // Replaces the live list with the caller's list, so later replies are added to that
            // list.
            _discoveredDevices = devices;

            // Call the event handler if it exists
            if(_discoveredDevices != null)
                if (EnumerationCompleted != null)
                {
                    EnumerationCompleted(this, _discoveredDevices);
                }

            return true;
        }

        private IDeviceConnection _boundDevice;

        public void BindToConnection(IDeviceConnection connection)
        {
            _boundDevice = connection;
        }

        /// <summary>
        /// The event to for the client to subscribe to know when the
        /// WIFI network device enumeration is complete
        /// </summary>
        public event EnumerationCompleted EnumerationCompleted;

        /// <summary>
        /// Public property to access the device discovered by this device
        /// enumerator
        /// </summary>
        public IList<IDeviceConnection> DiscoveredDevices
        {
            get { return _discoveredDevices; }
        }

        /// <summary>
        /// Start a network enumeration
        /// </summary>
        /// <returns>
        /// true, enumeration was started
        /// false, enumeration was not started
        /// </returns>
        public bool StartEnumeration()
        {
            return StartEnumeration(DefaultTimeout);
        }

        /// <summary>
        /// Start a network enumeration
        /// </summary>
        /// <param name="timeout">
        /// Default = 1000 msecs
        /// </param>
        /// <returns>
        /// true, enumeration was started
        /// false, enumeration was not started
        /// </returns>
        public bool StartEnumeration(int timeout)
        {
            // Ensure we have created a thread
            if (_backgroundWorker == null)
            {
                _backgroundWorker = new BackgroundWorker();
                _backgroundWorker.DoWork += BackgroundWorkerOnDoWork;
                _backgroundWorker.RunWorkerCompleted += BackgroundWorkerOnRunWorkerCompleted;
            }

            // Let any current calls finish first
            if (_backgroundWorker.IsBusy)
            {
                // A poll already in progress counts as started, and the timeout passed now is
                // ignored.
                return true;
            }

            try
            {
                // Start a worker thread to do the enumeration
                _backgroundWorker.RunWorkerAsync(timeout);
            }
            catch(Exception e)
            {
                Log.Error(e, "Exception when trying to run the TcpDeviceEnumerator");
            }

            return true;
        }

        /// <summary>
        /// Worker on do work thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="doWorkEventArgs"></param>
        private void BackgroundWorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            IList<IDeviceConnection> devices = GetConnectedDevices();

            // Check if the parameter was a timeout parameter
            if (doWorkEventArgs.Argument is int)
            {
                // The sleep gives the controllers time to answer the request just sent, and their
                // replies go into the returned list.
                Thread.Sleep((int)doWorkEventArgs.Argument);
            }

            // Add the slaves to the discovered devices
            lock (_listLock)
            {
                foreach (var slave in _slaveDevices)
                {
                    // Adds the secondary devices found during the sleep, then clears them so each is
                    // added only once.
                    devices.Add(slave);
                }
                _slaveDevices.Clear();
            }


            doWorkEventArgs.Result = devices;
        }

        /// <summary>
        /// Worker on completed thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="runWorkerCompletedEventArgs"></param>
        private void BackgroundWorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            IList<IDeviceConnection> connectionList = runWorkerCompletedEventArgs.Result as IList<IDeviceConnection>;
            if(connectionList != null)
            {
                foreach (var connection in connectionList)
                {
                    _deviceRepository.Add(connection);
                }
            }
            
            // Runs after the repository is updated, so devices found in this run are checked
            // against their fresh LastReceived.
            CheckTimeouts();

            // Call the event handler if it exists
            if (_discoveredDevices != null)
            {
                if (EnumerationCompleted != null)
                {
                    EnumerationCompleted(this, _discoveredDevices);
                }
            }
        }

        /// <summary>
        /// Worker on progress changed thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="progressChangedEventArgs"></param>
        private void BackgroundWorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            int progressPercentage = progressChangedEventArgs.ProgressPercentage;
        }

        /// <summary>
        /// Worker to hold the thread for enumerating the WIFI network devices
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// Raised on the receiver thread. It writes to the discovered list under _listLock.
        /// </summary>
        private void TcpDeviceEnumerator_PacketReceived(IDeviceConnection device, PacketReceivedEventArgs e)
        {
            lock (_listLock)
            {
                if(_discoveredDevices.Contains(device) == false)
                {
                    _discoveredDevices.Add(device);
                }
            }
        }

        private void UnroutedPacketReceived(IDeviceConnection device, PacketReceivedEventArgs packetReceivedEventArgs)
        {
            TcpDeviceConnection masterDevice = device as TcpDeviceConnection;
            if(masterDevice != null)
            {
                Log.Info("Creating slave connection instance");
                // Create a slave device and register it as a known device
                SlaveDeviceConnection slaveConnection = masterDevice.CreateSlaveConnection(packetReceivedEventArgs.ReceivedPacket.Packet.SourceAddress);
                IDeviceConnection existingDevice = null;

                // The match is on Address only, so a secondary device whose address equals a
                // device already listed is reused rather than created.
                lock (_listLock)
                {
                    existingDevice = _discoveredDevices.FirstOrDefault(d => d.Address == slaveConnection.Address);
                }
                if(existingDevice != null)
                {
                    Log.Info("Slave device already exists.");
                    slaveConnection = existingDevice as SlaveDeviceConnection;
                }
                else
                {
                    Log.Info("Starting receiver for the slave device.");
                    #region Pulled out of constructor
                    slaveConnection.LockBus();
                    slaveConnection.StartReceiver();
                    #endregion

                    lock (_listLock)
                    {
                        _slaveDevices.Add(slaveConnection);
                    }
                    // Once the filter is registered, later packets from this address go to the
                    // secondary device and no longer reach this handler.
                    masterDevice.RegisterFilter(slaveConnection.PacketFilter, slaveConnection);
                }

                // Passes on the first packet, the one that caused the device to be created, so it
                // is not lost.
                slaveConnection.ReceivePacket(packetReceivedEventArgs.ReceivedPacket);
            }
        }

        private void CheckTimeouts()
        {
            // Get "potential" TCP device connections
            List<IDeviceConnection> allTcpConnections = _deviceRepository.Get((IDeviceConnection d) => { return ((d is TcpDeviceConnection) || (d is TcpSlaveDeviceConnection)); }).ToList();
            List<IDeviceConnection> timedOutMasters = new List<IDeviceConnection>();

            // Pull out the time out masters
            foreach (IDeviceConnection device in allTcpConnections)
            {
                // For example, with a 5000 ms timeout, a device last heard 6 s ago is removed.
                // Secondary devices are removed at once, main devices in the steps below.
                if(device.LastReceived.AddMilliseconds(ConnectionTimeout) < DateTime.Now)
                {
                    if(device is TcpSlaveDeviceConnection)
                    {
                        RemoveSlaveFromRepository(device as SlaveDeviceConnection);
                    }
                    else
                    {
                        timedOutMasters.Add(device);
                    }
                }
            }

            // Cleanup other any timed out slaves
            List<IDeviceConnection> allSlaves = _deviceRepository.Get((IDeviceConnection d) => { return (d is TcpSlaveDeviceConnection); }).ToList();
            // Secondary devices are also removed when their main device timed out, even if they
            // answered recently themselves.
            foreach (IDeviceConnection device in allSlaves)
            {
                SlaveDeviceConnection slave = device as SlaveDeviceConnection;
                if(timedOutMasters.Contains(slave.MasterConnection))
                {
                    RemoveSlaveFromRepository(slave);
                }
            }


            // Try to close any connections that are still trying
            foreach (IDeviceConnection device in timedOutMasters)
            {
                TcpDeviceConnection tcpDeviceConnection = device as TcpDeviceConnection;
                Log.Info(string.Format("Removing inactive TCP connection for device {0} ({1}:{2})", tcpDeviceConnection.Address, tcpDeviceConnection.IpAddress, tcpDeviceConnection.Port));
                tcpDeviceConnection.Close();
                _deviceRepository.Remove(tcpDeviceConnection);

                // Expected devices get a fresh socket so the next poll can open them again. Other
                // devices are simply dropped.
                if(_expectedDevices.Contains(tcpDeviceConnection))
                {
                    tcpDeviceConnection?.UpdateSocket(new PelsalixSocket(AddressFamily.InterNetwork, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp));
                }
            }
        }

        private void RemoveSlaveFromRepository(SlaveDeviceConnection slave)
        {
            // The filter is removed before closing, so the main device stops routing packets to a
            // closed connection.
            slave.MasterConnection?.UnregisterFilter(slave.PacketFilter);
            slave.Close();
            _deviceRepository.Remove(slave);
        }
    }
}
