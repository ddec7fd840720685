using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.ComponentModel;

using FTD2XX_NET;

using PrivaZo.ControllerTools.Common.Device;

using NLog;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// The FTDI device enumerator will use the FTD2XX_NET library object
    /// to locate all ControllerTools devices connected to the host computer
    /// that are available for communication.  This can only be utilized
    /// with one device connection at a time, because its objective is to
    /// locate the primary device communication that may be available.
    /// </summary>
    public class FtdiDeviceEnumerator : IDeviceEnumeratorService
    {
        /// <summary>
        /// Standard logger object.
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("FtdiDeviceEnumerator");

        /// <summary>
        /// The default timeout when performing an enumeration and looking for a response.
        /// </summary>
        public const int DefaultTimeout = 1000;

        /// <summary>
        /// The default timeout when tracking whether a device is still connected or talking to us first.
        /// </summary>
        public const int DefaultConnectionTimeout = 10000;

        /// <summary>
        /// The class that holds the interface to the device repository where all the
        /// device connections exist.
        /// </summary>
        private readonly IDeviceRepository _deviceRepository;

        /// <summary>
        /// List of the devices that have been discovered during the enumeration that are connected.
        /// </summary>
        private IList<IDeviceConnection> _discoveredDevices;

        /// <summary>
        /// Guards access to the discovered devices list across the worker and receiver threads.
        /// </summary>
        private readonly object _discoveredDevicesLock = new object();

        /// <summary>
        /// The device enumerator for the hardware will try to find all devices
        /// connected and it runs asynchronously in the background
        /// when enumeration is called.
        /// </summary>
        private BackgroundWorker _deviceEnumeratorWorker;

        /// <summary>
        /// The device connection being connected
        /// </summary>
        private IDeviceConnection _boundDevice;

        /// <summary>
        /// Create the installed device list object instance with the repository provided.
        /// </summary>
        /// <param name="deviceRepository">The repository that contains the device connection structures.</param>
        public FtdiDeviceEnumerator(IDeviceRepository deviceRepository)
        {
            // Enumeration both adds to and removes from this repository.
            _deviceRepository = deviceRepository;
            _boundDevice = null;
            this.ConnectionTimeout = DefaultConnectionTimeout;
            _discoveredDevices = new List<IDeviceConnection>();
        }

        /// <summary>
        /// Event used to track when the device enumerator has completed running
        /// </summary>
        public event EnumerationCompleted EnumerationCompleted;

        /// <summary>
        /// the list of devices that are connected.
        /// </summary>
        public IList<IDeviceConnection> DiscoveredDevices
        {
            get { return _discoveredDevices; }
        }

        /// <summary>
        /// The interval in ms after which we'll assume devices are no longer connected.
        /// </summary>
        public int ConnectionTimeout { get; set; }

        /// <summary>
        /// This is the public interface to the class to start the enumeration that will happen in a second
        /// thread running in the enumerator.  The timeout sent to the method is the default value of 1 second.
        /// </summary>
        /// <returns>True to indicate the enumeration is in progress, false indicates the enumeration could not 
        /// be started due to an internal error.</returns>
        public bool StartEnumeration()
        {
            return StartEnumeration(DefaultTimeout);
        }

        /// <summary>
        /// This is the public interface to the class to start the enumeration that will happen in a second
        /// thread running in the enumerator.
        /// </summary>
        /// <param name="timeout">The timeout in ms to use during this particular run of the enumerator</param>
        /// <returns>True to indicate the enumeration is in progress, false indicates the enumeration could not 
        /// be started due to an internal error.</returns>
        public bool StartEnumeration(int timeout)
        {
            // The worker is created lazily, and its handlers are attached only once.
            if (_deviceEnumeratorWorker == null)
            {
                _deviceEnumeratorWorker = new BackgroundWorker();
                _deviceEnumeratorWorker.DoWork += this._deviceEnumerator_DoWork;
                _deviceEnumeratorWorker.RunWorkerCompleted += this.DeviceEnumeratorOnRunWorkerCompleted;
            }

            // A run already in progress counts as success, so overlapping polls never queue a
            // second run.
            if (_deviceEnumeratorWorker.IsBusy)
            {
                // attempt to prevent multiple runs within a single call.
                return true;
            }

            try
            {
                _deviceEnumeratorWorker.RunWorkerAsync(timeout);
            }
            catch (InvalidOperationException e)
            {
                Log.Error(e, "Unable to run the device enumerator");
            }

            // Returns true even when RunWorkerAsync threw.
            return true;
        }

        public void BindToConnection(IDeviceConnection connection)
        {
            // Once bound, only this connection is kept or added. Other open adapters are closed
            // and removed.
            _boundDevice = connection;
        }

        /// <summary>
        /// This event is set when the background worker is completed with the actions
        /// that it performs (the callback registered for the RunWorkerCompletedEvent)
        /// </summary>
        /// <param name="sender">object reference to the sender.</param>
        /// <param name="runWorkerCompletedEventArgs">common event arguments.k</param>
        private void DeviceEnumeratorOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            Log.Trace(MethodBase.GetCurrentMethod().Name);
            // Only a successful run adds devices. A faulted worker gives no list result, but
            // listeners are still notified.
            if (runWorkerCompletedEventArgs.Error == null && runWorkerCompletedEventArgs.Result is IList<IDeviceConnection>)
            {
                lock (_discoveredDevicesLock)
                {
                    foreach (var connection in _discoveredDevices)
                    {
                        // Adds the discovered devices, not the worker's result; the two are the same
                        // list.
                        if (_boundDevice == null || _boundDevice == connection)
                        {
                            _deviceRepository.Add(connection);
                        }
                    }
                }
            }

            if (_discoveredDevices != null)
            {
                var handler = EnumerationCompleted;
                if (handler != null)
                {
                    handler(this, _discoveredDevices);
                }
            }
        }

        /// <summary>
        /// the method that is called when the background worker starts, performs the enumeration
        /// through its work method.
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event information if any</param>
        private void _deviceEnumerator_DoWork(object sender, DoWorkEventArgs e)
        {
            int timeout = DefaultTimeout;

            if (e != null)
            {
                try
                {
                    // The timeout arrives boxed, and a value that cannot be converted falls back
                    // to 1000 ms.
                    timeout = Convert.ToInt32(e.Argument);
                }
                catch
                {
                    timeout = DefaultTimeout;
                }
            }

            e.Result = this.GetConnectedDevices(timeout);
        }

        /// <summary>
        /// The method that finds the device connections available.
        /// </summary>
        public IList<IDeviceConnection> GetConnectedDevices()
        {
            return this.GetConnectedDevices(DefaultTimeout);
        }

        /// <summary>
        /// The method that finds the device connections available.
        /// </summary>
        public IList<IDeviceConnection> GetConnectedDevices(int timeout)
        {
            // Create new instance of the FTDI device class
            var ftdi = new FTDI();

            IList<IDeviceConnection> returnValue = new List<IDeviceConnection>();

            // Determine the number of FTDI devices connected to the machine
            uint numDevices = 0;
            FTDI.FT_STATUS ftStatus = ftdi.GetNumberOfDevices(ref numDevices);

            // Check status
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                Log.Info("GetNumberOfDevices failed with status {0}", ftStatus.ToString());
                return returnValue;
            }

            Log.Debug("deviceCount = {0}", numDevices);
            if (numDevices > 0)
            {
                // Allocate storage for device info list
                var ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[numDevices];
                ftStatus = ftdi.GetDeviceList(ftdiDeviceList);
                if (ftStatus == FTDI.FT_STATUS.FT_OK)
                {
                    foreach (var device in ftdiDeviceList)
                    {
                        var matchingNumber = device.SerialNumber;
                        // Matches an existing connection by asking its own FTDI handle for its
                        // serial number, so adapters that are already open are reused and not
                        // opened twice.
                        var instance = _deviceRepository.Get((c) =>
                        {
                            var usbDevice = c as UsbDeviceConnection;
                            string detectedSerialNumber;
                            return (usbDevice != null
                                    && usbDevice.Ftdi.GetSerialNumber(out detectedSerialNumber) == FTDI.FT_STATUS.FT_OK
                                    && detectedSerialNumber == matchingNumber);
                        }).FirstOrDefault() as UsbDeviceConnection;

                        if (instance == null)
                        {
                            // A new connection is wired to both handlers before opening, so the
                            // replies to this run's request are captured.
                            instance = new UsbDeviceConnection(new FTDI());
                            instance.PacketReceived += this.FtdiDeviceEnumerator_PacketReceived;
                            instance.UnroutedPacketReceived += UnroutedPacketReceived;
                        }

                        if (!instance.Ftdi.IsOpen)
                        {
                            // While bound, adapters that are not yet open stay closed.
                            if (_boundDevice == null)
                            {
                                if (instance.Open(device.SerialNumber))
                                {
                                    Log.Debug("instance.Open completed");
                                    instance.StartReceiver();
                                    returnValue.Add(instance);
                                }
                                else
                                {
                                    Log.Error("instance.Open failed - {0}", instance.LastStatus);
                                }
                            }
                        }
                        else
                        {
                            if (_boundDevice == null)
                            {
                                returnValue.Add(instance);
                            }
                            else
                            {
                                if (_boundDevice == instance)
                                {
                                    returnValue.Add(instance);
                                }
                                else
                                {
                                    Log.Debug("Closing unbound device.");
                                    instance.Close();
                                    _deviceRepository.Remove(instance);
                                    lock (_discoveredDevicesLock)
                                    {
                                        _discoveredDevices.Remove(instance);
                                    }
                                }
                            }
                        }

                        // only send if bound
                        if (instance.Ftdi.IsOpen)
                        {
                            // The bus is locked before the enumeration request goes out, so the
                            // request is not interleaved with other traffic.
                            instance.LockBus();

                            var data = new Packet(PacketType.DeviceInfoRequest);
                            data.InitializeHeader();
                            // One reserved byte with the value 1 fills the request body.
                            data.Append((byte)1); // reserved0
                            data.UpdateLength();

                            var crcPortion = data.GetCompletePortion();
                            // just to make sure there were no updates to this formatter base class
                            if (crcPortion.Offset != 0)
                            {
                                throw new Exception("Buffer not aligned properly");
                            }

                            var rawDataToCrc = crcPortion.Array;
                            // The CRC is seeded with all ones and appended after the length
                            // update, so the length does not include the CRC.
                            UInt32 crcValue = UInt32.MaxValue;
                            crcValue = crc32.calculate_crc32(crcValue, ref rawDataToCrc, 0, crcPortion.Count);

                            data.Append(crcValue);



                            instance.Send(data);
                            Log.Debug("DeviceEnumerator - waiting for any slave devices to respond, then completing");
                            // send the enumeration request to all hosts.  
                        }
                    }
                }
                else
                {
                    // FT_GetDeviceInfoList failed
                    Log.Error("Failed to retrieve the FTDI device list with status code {0}", ftStatus.ToString());
                }
            }

            // wait for the timeout period given so all slave devices have time to respond with their information.
            Thread.Sleep(timeout);

            // all slave devices are the ones we want to filter for now.
            var conns = _deviceRepository.Get((c) => c is UsbSlaveDeviceConnection || c is UsbDeviceConnection).ToList();
            var connectionsToRemove = new List<IDeviceConnection>();

            foreach (var conn in conns)
            {
                // A connection counts as gone when nothing has been received for ConnectionTimeout
                // ms, which defaults to 10 s.
                if (conn.LastReceived.AddMilliseconds(this.ConnectionTimeout) < DateTime.Now)
                {
                    // It's getting hard to tell this might be the master or slave, let's just say...
                    // We don't automatically remove the master, tut we remove any slaves that use
                    // the missing masters address.  This may make the resulting repository wrong, but
                    // it corrects itself once the user refreshes the display.
                    if (conn is UsbDeviceConnection)
                    {
                        // Stale masters are collected and removed later, so their slaves can be
                        // found first.
                        connectionsToRemove.Add(conn);
                    }
                    else
                    {
                        // A stale slave is removed at once.
                        this.RemoveSlaveFromRepository(conn as SlaveDeviceConnection);
                    }
                }
            }

            // We dont automatically remove the master, tut we remove any slaves that use
            // the missing masters address.  This may make the resulting repository wrong, but
            // it corrects itself once the user refreshes the display.
            var slaves = _deviceRepository.Get((c) => c is UsbSlaveDeviceConnection).ToList();
            foreach (var slave in slaves)
            {
                var sc = slave as SlaveDeviceConnection;
                // Slaves of a stale master are dropped even if they replied recently.
                if (connectionsToRemove.Contains(sc.MasterConnection))
                {
                    RemoveSlaveFromRepository(sc);
                }
            }

            foreach (var conn in connectionsToRemove)
            {
                lock (_discoveredDevicesLock)
                {
                    _discoveredDevices.Remove(conn);
                }
                _deviceRepository.Remove(conn);
                // Masters are disposed last, after their dependent slaves are gone.
                conn.Dispose();
            }

            // Returns the shared accumulated list, not a per-run copy. Devices stay listed until
            // they time out.
            return _discoveredDevices;
        }

        private void RemoveSlaveFromRepository(SlaveDeviceConnection slave)
        {
            if (slave.MasterConnection != null)
            {
                // The filter is unregistered first, so the master stops routing packets to a
                // disposed slave.
                slave.MasterConnection.UnregisterFilter(slave.PacketFilter);
            }

            _deviceRepository.Remove(slave);
            lock (_discoveredDevicesLock)
            {
                _discoveredDevices.Remove(slave);
            }
            slave.Dispose();
        }

        private void FtdiDeviceEnumerator_PacketReceived(IDeviceConnection device, PacketReceivedEventArgs e)
        {
            // Any packet from a connection marks it as discovered.
            lock (_discoveredDevicesLock)
            {
                if (!_discoveredDevices.Contains(device))
                {
                    _discoveredDevices.Add(device);
                }
            }
        }

        /// <summary>
        /// This method will handle finding slave addresses and routing packets that
        /// don't originate from the enumeration request.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="packetReceivedEventArgs"></param>
        private void UnroutedPacketReceived(IDeviceConnection device, PacketReceivedEventArgs packetReceivedEventArgs)
        {
            Log.Debug(MethodBase.GetCurrentMethod().Name);
            var deviceConnection = device as UsbDeviceConnection;
            if (deviceConnection != null)
            {
                Log.Debug("Creating slave connection instance");
                // A slave object is created for each unrouted packet, even when one already exists
                // for that address.
                var slaveConnection = deviceConnection.CreateSlaveConnection(packetReceivedEventArgs.ReceivedPacket.Packet.SourceAddress);


                // If the slave connection is already created due to a different master
                // using duplicate device addresses, it can be filtered based on the message
                // body of the packet.  If the body and address match exactly, who cares if it
                // was routed to the incorrect master, right?
                IDeviceConnection matching = null;
                // Matching is by address alone, across all masters. A second master's unit with
                // the same address shares the first slave object.
                lock (_discoveredDevicesLock)
                {
                    matching = _discoveredDevices.FirstOrDefault((d) => d.Address == slaveConnection.Address);
                    if (matching != null)
                    {
                        slaveConnection = matching as SlaveDeviceConnection;
                    }
                    else
                    {
                        // slaves need to be able to lock the bus with arbitration when registered with the
                        slaveConnection.LockBus();

                        // packet receiver runs in lock mode.
                        slaveConnection.StartReceiver();

                        // if we get multiple responses from the slave, the connection forwards
                        // them back to the master for routing again.
                        _discoveredDevices.Add(slaveConnection);
                        // After registration, later packets from this address are routed to the slave
                        // and no longer arrive here.
                        deviceConnection.RegisterFilter(slaveConnection.PacketFilter, slaveConnection);
                    }
                }
                // The first packet, which triggered discovery, is passed on by hand.
                slaveConnection.ReceivePacket(packetReceivedEventArgs.ReceivedPacket);
            }
        }
    }
}
