using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Device;
using NLog;
using ProtocolType = System.Net.Sockets.ProtocolType;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// Owns one socket to a controller and frames its byte stream into packets. Packets whose
    /// source matches Address go to PacketReceived; any other source goes to the first matching
    /// registered filter, or else to UnroutedPacketReceived.
    /// </summary>
    public class TcpDeviceConnection : IDeviceConnection, IDisposable
    {
        private static readonly Logger Log = LogManager.GetLogger("TcpDeviceConnection");
        private static readonly Logger PacketLog = LogManager.GetLogger("TCP");

        // Object _lock for thread locking
        private readonly object _lock = new object();

        /// Private member variables
        private bool _disposed;
        /// <summary>
        /// Set only inside Receiver while holding _lock, and reset to null once a complete packet
        /// has been dispatched.
        /// </summary>
        private ReceivedPacket _currentPacket;
        private ISocket _socket;
        private readonly IExecutionModel _poller;
        /// <summary>
        /// Bytes read but not yet framed. Receiver never reads more than the free space, so bytes
        /// that do not fit stay in the socket until a later poll.
        /// </summary>
        private readonly CircularBuffer ReceiveQueue = new CircularBuffer(4000);
        private readonly IPAddress _ip;
        private readonly int _port;
        /// <summary>
        /// Maps a filter to the connection that gets packets from other addresses. Changes are
        /// made under its own lock, and Receiver iterates a copy taken under that lock.
        /// </summary>
        private Dictionary<IPacketFilter, IDeviceConnection> filters;

        public TcpDeviceConnection(ISocket socket, IExecutionModel poller, IPAddress ip, int port)
        {
            SerialPort = null;
            _socket = socket;
            _poller = poller;
            // Receiver must be attached before StartReceiver runs the poller, because the poller
            // calls it repeatedly.
            _poller.Target = Receiver;
            ControllerInformation = new PelsalixController();
            _currentPacket = null;
            filters = new Dictionary<IPacketFilter, IDeviceConnection>();
            _ip = ip;
            _port = port;
        }

        /// <summary>
        /// IpAddress small property
        /// </summary>
        public string IpAddress
        {
            get { return _ip.ToString(); }
        }

        /// <summary>
        /// The port the connection was opened on.
        /// </summary>
        public int Port
        {
            get { return _port; }
        }

        /// <summary>
        /// Method to check if the socket is connected
        /// </summary>
        public bool IsOpened
        {
            get { return _socket.Connected; }
        }

        /// <summary>
        /// A packet was successfully received
        /// </summary>
        public event PacketReceivedEventHandler PacketReceived;

        /// <summary>
        /// A debug message was received
        /// </summary>
        public event DebugMessageReceivedEventHandler DebugMessageReceived
        {
            // Events added here are dropped, because this connection never raises debug messages.
            add { }
            remove { }
        }

        /// <summary>
        /// The event triggered for a received packet that was not routed by a filter.
        /// </summary>
        public event PacketReceivedEventHandler UnroutedPacketReceived;

        /// <summary>
        /// Date and time of the last packet received
        /// </summary>
        public DateTime LastReceived { get; set; }

        /// <summary>
        /// Information about the connected controller
        /// </summary>
        public PelsalixController ControllerInformation { get; set; }

        /// <summary>
        /// The Address of the connected device.
        /// </summary>
        public byte Address { get; private set; }

        /// <summary>
        /// Method to close the connection
        /// </summary>
        public void Close()
        {
            // Shares _lock with Open and Receiver, so a socket is never closed in the middle of a
            // connect or a read.
            lock (_lock)
            {
                if (_socket == null)
                {
                    Log.Debug("Close, _socket object is null");
                    return;
                }

                try
                {
                    // Only a connected socket is shut down. An unconnected one is left open, so
                    // callers that need a fresh socket swap it with UpdateSocket.
                    if (_socket.Connected)
                    {
                        _socket.Shutdown(SocketShutdown.Both);
                        _socket.Close();
                    }
                }
                catch (SocketException e)
                {
                    Log.Error(e, "TcpDeviceConnection::Close encountered exception (_socket)");
                }
                catch (ObjectDisposedException e)
                {
                    Log.Error(e, "TcpDeviceConnection::Close encountered exception (_socket)");
                }
            }
        }

        /// <summary>
        /// Method to send data over the connection
        /// </summary>
        /// <param name="data">Byte array of the data to be sent</param>
        public bool Send(byte[] data)
        {
            // Unlike Send(Packet), this overload never reconnects and never adds the lock key. It
            // returns false unless every byte went out in one call.
            if (_socket == null) { return false; }
            if (!_socket.Connected) { return false; }
                
            PacketLog.Debug("Sending data: Length {0}, Data {1}", data.Length, BitConverter.ToString(data, 0, data.Length).Replace("-", " "));
            try
            {
                return _socket.Send(data, data.Length, SocketFlags.None) == data.Length;
            }
            catch (SocketException e)
            {
                Log.Error(e, "Unable to send the data.");
            }
            return false;
        }

        /// <summary>
        /// Reads go through the receiver, which parses whole packets from the socket.
        /// </summary>
        public bool Read(byte[] data)
        {
            return false;
        }

        /// <summary>
        /// Send a packet.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Send(Packet data)
        {
            if (_socket == null)
            {
                Log.Info("Socket is null");
                return false;
            }

            if (!_socket.Connected)
            {
                Log.Info("Socket was not connected, attempting to reconnect...");
                // A reconnect counts as a new session, so the lock key is armed again before this
                // packet is sent.
                if(!Open())
                {
                    Log.Info("Could not open the connection to the device.");
                    return false;
                }
                SendUsbLockKeyWithNextPacket = true;
            }

            PacketLog.Debug("Sending packet {0}", data.ToString());

            // Copy the data and insert the lock key if needed
            ArraySegment<byte> sendPortion = data.GetCompletePortion();

            byte[] packetBytes;
            if (SendUsbLockKeyWithNextPacket)
            {
                // The flag is cleared before the send, so a failed send does not resend the key
                // with the next packet.
                SendUsbLockKeyWithNextPacket = false;

                // The key goes in front of the packet bytes. For example, a 4-byte key and a
                // 10-byte packet give a 14-byte buffer, with the packet starting at offset 4.
                packetBytes = new byte[sendPortion.Count + DeviceConstants.UsbLockKey.Length];
                Array.Copy(DeviceConstants.UsbLockKey, packetBytes, DeviceConstants.UsbLockKey.Length);
                // This copies from index 0 of the backing array, not sendPortion.Offset, so it
                // relies on the complete portion starting at the start of the array.
                Array.Copy(sendPortion.Array, 0, packetBytes, DeviceConstants.UsbLockKey.Length, sendPortion.Count);
            }
            else
            {
                packetBytes = new byte[sendPortion.Count];
                Array.Copy(sendPortion.Array, packetBytes, sendPortion.Count);
            }

            try
            {
                return _socket.Send(packetBytes, packetBytes.Length, SocketFlags.None) == packetBytes.Length;
            }
            catch (SocketException e)
            {
                Log.Error(e, "Unable to send the data.");
            }
            return false;
        }

        /// <summary>
        /// Start receiving data
        /// </summary>
        public void StartReceiver()
        {
            // Start the background worker
            _poller.Start();
        }

        /// <summary>
        /// Connects the socket to the device address and port.
        /// </summary>
        /// <param name="args">Unused.</param>
        /// <returns>True if the socket is connected.</returns>
        public bool Open(params object[] args)
        {
            // An InvalidOperationException is rethrown to the caller, as the enumerator does when
            // it replaces the socket. A SocketException is only logged and gives false.
            lock (_lock)
            {
                try
                {
                    _socket.Connect(_ip, _port);
                    return _socket.Connected;
                }
                catch (SocketException e)
                {
                    Log.Error(e, "_socket.Connect failed for address {0}:{1}", _ip, _port);
                }
                catch (InvalidOperationException e)
                {
                    throw e;
                }
            }
            return false;
        }

        /// <summary>
        /// Puts the USB locking key at the begining of a packet to force the controller to only process the next packet sent on the USB.
        /// </summary>
        public void LockBus()
        {
            SendUsbLockKeyWithNextPacket = true;
        }

        public void RegisterFilter(IPacketFilter filter, IDeviceConnection receiver)
        {
            lock (filters)
            {
                filters.Add(filter, receiver);
            }
        }

        public void UnregisterFilter(IPacketFilter filter)
        {
            bool removed;
            lock (filters)
            {
                removed = filters.Remove(filter);
            }
            if (removed)
            {
                Log.Info(string.Format("Slave {0} routing filter removed.", filter.ToString()));
            }
        }

        public void ReceivePacket(ReceivedPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Identification replies from the main device fill in ControllerInformation. Other
            // packet types and other sources only update LastReceived and raise the event.
            if (packet.Packet.SourceAddress == Address)
            {
                if (packet.Packet.Type == 7)
                {
                    ControllerInformation.SlaveAddress = Address;
                    ControllerInformation.SerialNumber = DeviceInfoUnpacker.GetSerialNumber(packet.Packet);
                    ControllerInformation.SoftwarePartNumber = DeviceInfoUnpacker.GetSoftwarePartNumber(packet.Packet);
                    ControllerInformation.SoftwareVersion = DeviceInfoUnpacker.GetSoftwareVersion(packet.Packet);
                    ControllerInformation.DeviceName = DeviceInfoUnpacker.GetDeviceName(packet.Packet);
                    ControllerInformation.HardwareRevision = DeviceInfoUnpacker.GetHardwareRevision(packet.Packet);
                    ControllerInformation.PlatformId = DeviceInfoUnpacker.GetPlatformId(packet.Packet);
                }
            }

            PacketLog.Debug("Packet Received: {0}", packet.Packet.ToString());

            // The enumerator removes the device once this timestamp is older than its
            // ConnectionTimeout.
            LastReceived = DateTime.Now;
            if (PacketReceived != null)
            {
                PacketReceived(this, new PacketReceivedEventArgs(packet));
            }
        }


        public SlaveDeviceConnection CreateSlaveConnection(byte slaveAddress)
        {
            return new TcpSlaveDeviceConnection(this, slaveAddress);
        }

        /// Property to know if the socket connection is a "terminal" connection.  Meaning a connection that passes human readable text responses.
        public bool SupportsTerminal
        {
            get { return false; }
        }

        /// <summary>
        /// The port that the device is connected to (only useful on devices that support serial interfaces
        /// </summary>
        public string SerialPort { get; private set; }

        /// When true, the USB lock key is put in front of the next packet sent.
        protected bool SendUsbLockKeyWithNextPacket { get; private set; }

        /// <summary>
        /// Polling loop that executes continously
        /// </summary>
        /// <returns>
        /// true = Completed successfully
        /// false = Aborted processing
        /// </returns>
        internal bool Receiver()
        {
            // Method Variables
            int BytesRead = 0;
            
            lock (_lock)
            {
                // Check for null port condition
                if (_socket == null)
                {
                    return false;
                }

                if (!_socket.Connected)
                {
                    return false;
                }

                int available = 0;
                try
                {
                    available = _socket.Available;
                }
                catch (SocketException e)
                {
                    Log.Error(e, "Unable to get the number of bytes available.");
                    return false;
                }

                // Read in data from the socket if any available
                if (available > 0)
                {
                    // Make sure we won't overflow ReceiveQueue
                    if (available > ReceiveQueue.Available) available = ReceiveQueue.Available;

                    byte[] buffer = new byte[available];

                    try
                    {
                        BytesRead = _socket.Receive(buffer, available, SocketFlags.None);
                    }
                    catch (SocketException e)
                    {
                        Log.Error(e, "Unable to read from the socket.");
                        return false;
                    }

                    ReceiveQueue.AddRange(buffer, (ushort)BytesRead);
                }

                // Process Received data
                if (ReceiveQueue.Count >= 6)
                {
                    ushort length;
                    byte[] header = ReceiveQueue.Peek(6);
                    // On a bad header, one byte is dropped and the next poll tries again from the
                    // following byte, so the stream can resync after noise.
                    if (!Packet.Validate(header, out length))
                    {
                        PacketLog.Warn("Dropping byte {0}", header[0].ToString("X2"));
                        ReceiveQueue.Remove();
                    }
                    else
                    {
                        // We have a header
                        // Check if the entire packet is complete yet
                        if (ReceiveQueue.Count >= length)
                        {
                            // We will grab the entire thing for validation
                            _currentPacket = new ReceivedPacket();
                            byte[] rawPacket = ReceiveQueue.Get(length);
                            _currentPacket.Packet.SetData(rawPacket);

                            // Check if the entire packet is complete yet
                            if (_currentPacket.Packet.IsComplete)
                            {
                                _currentPacket.ReceiveComplete();

                                // A packet from any address other than Address belongs to a
                                // secondary device and never reaches PacketReceived directly.
                                if(_currentPacket.Packet.SourceAddress != Address)
                                {
                                    Log.Trace("Packet received from the slave address {0}.", _currentPacket.Packet.SourceAddress);

                                    // Search the registered filters for a match on this packet.
                                    bool packetRouted = false;
                                    // The first filter that matches wins, so overlapping filters
                                    // depend on dictionary order.
                                    List<KeyValuePair<IPacketFilter, IDeviceConnection>> filterSnapshot;
                                    lock (filters)
                                    {
                                        filterSnapshot = new List<KeyValuePair<IPacketFilter, IDeviceConnection>>(filters);
                                    }
                                    foreach (var filter in filterSnapshot)
                                    {
                                        if (filter.Key.Apply(_currentPacket.Packet))
                                        {
                                            filter.Value.ReceivePacket(_currentPacket);
                                            packetRouted = true;
                                            break;
                                        }
                                    }

                                    if(packetRouted == false)
                                    {
                                        Log.Debug("No filtering redirect available, triggering the redirect event now");
                                        ProcessUnroutedPacket(_currentPacket);
                                    }
                                }
                                else
                                {
                                    PacketLog.Trace("Packet received for the address {0}.", _currentPacket.Packet.SourceAddress);

                                    ReceivePacket(_currentPacket);
                                }

                                _currentPacket = null;
                            }
                        }
                    }

                    return true;
                }
            }

            // Return to the pool for the current worker
            return false;
        }

        private void ProcessUnroutedPacket(ReceivedPacket recievedPacket)
        {
            UnroutedPacketReceived?.Invoke(this, new PacketReceivedEventArgs(recievedPacket));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose of resources held by this instance.
                if (!_disposed)
                {
                    _disposed = true;
                }
            }
        }

        /// <summary>
        /// Lets the enumerator swap in a fresh socket after closing one, since a closed socket is
        /// not reconnected here.
        /// </summary>
        public void UpdateSocket(ISocket socket)
        {
            lock (_lock)
            {
                _socket = socket;
            }
        }
    }
}
