namespace PrivaZo.ControllerTools.Communication
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using PrivaZo.ControllerTools.Common.Device;
    using FTD2XX_NET;
    using FTDI = FTD2XX_NET.FTDI;

    /// <summary>
    /// A concrete device connection over USB using the FTDI driver
    /// </summary>
    public class UsbDeviceConnection : IDeviceConnection
    {
        #region private members
        /// <summary>
        /// Log to log debug, error, and warning messages
        /// </summary>
        static readonly NLog.Logger Log = NLog.LogManager.GetLogger("UsbSerialDeviceConnection");

        /// <summary>
        /// Packet logger, private since likely most / all classes will be using the packet logging feature
        /// </summary>
        static readonly NLog.Logger PacketLog = NLog.LogManager.GetLogger("USB");

        /// <summary>
        ///  The device connection
        /// </summary>
        private readonly FTDI deviceConnection;

        /// <summary>
        /// The most recent status returned by the device connection
        /// </summary>
        private FTD2XX_NET.FTDI.FT_STATUS lastStatus;

        /// <summary>
        /// The background thread to manage incoming data and put it in the recieve queue
        /// </summary>
        private System.ComponentModel.BackgroundWorker receiver;

        /// <summary>
        /// Recieved data queue
        /// </summary>
        private CircularBuffer receiveQueue = new CircularBuffer(4000);

        /// <summary>
        /// Filters that have been registered for redirected packets
        /// </summary>
        private Dictionary<IPacketFilter, IDeviceConnection> filters;

        /// <summary>
        /// Captures the bytes that were discarded while looking for debug messages
        /// </summary>
        private List<byte> discardedBytes = new List<byte>();

        /// <summary>
        /// Signalled when the receiver worker is not running
        /// </summary>
        private readonly ManualResetEvent receiverStopped = new ManualResetEvent(true);

        /// <summary>
        /// The thread running the receiver worker
        /// </summary>
        private Thread receiverThread;
        #endregion

        /// <summary>
        /// Initializes a new instance of the UsbDeviceConnection class
        /// </summary>
        /// <param name="deviceConnection">The actual FTDI device connection</param>
        public UsbDeviceConnection(FTDI deviceConnection)
        {
            this.ControllerInformation = new PelsalixController();
            this.deviceConnection = deviceConnection;
            this.lastStatus = FTD2XX_NET.FTDI.FT_STATUS.FT_OK;
            this.receiver = new BackgroundWorker { WorkerSupportsCancellation = true };
            this.filters = new Dictionary<IPacketFilter, IDeviceConnection>();
        }

        /// <summary>
        /// Occurs when a Packet has been received over the device conenction
        /// </summary>
        public event PacketReceivedEventHandler PacketReceived;

        /// <summary>
        /// Occurs when a debug message is received
        /// </summary>
        public event DebugMessageReceivedEventHandler DebugMessageReceived;

        /// <summary>
        /// Occurs when a packet address does not match the master's address (intended for a slave)
        /// </summary>
        public event PacketReceivedEventHandler UnroutedPacketReceived;
        
        /// <summary>
        /// Gets current master address
        /// </summary>
        public byte Address { get; private set; }

        /// <summary>
        /// Gets or sets controller information
        /// </summary>
        public PelsalixController ControllerInformation { get; set; }

        /// <summary>
        /// Gets or sets the time of the last received packet
        /// </summary>
        public DateTime LastReceived { get; set; }

        /// <summary>
        /// Gets device connection object
        /// </summary>
        public FTDI Ftdi
        {
            get
            {
                return this.deviceConnection;
            }
        }

        /// <summary>
        ///  Gets most recent status
        /// </summary>
        public FTD2XX_NET.FTDI.FT_STATUS LastStatus
        {
            get
            {
                return this.lastStatus;
            }
        }

        /// <summary>
        /// Sends the Usb Lock Key - this causes the controller to drop out of the normal mode and wait for the application timeout
        /// </summary>
        public void LockBus()
        {
            this.Send(DeviceConstants.UsbLockKey);
        }

        /// <summary>
        /// Opens a device connection using the FTDIDeviceInformation parameter as the connection handle
        /// </summary>
        /// <param name="args">args[0] must be a string of comprising of the device serial number</param>
        /// <returns>A booleon indicating success or failure of the open operation</returns>
        public bool Open(params object[] args)
        {
            // Only args[0] is used. A non-string value becomes null through the "as" cast and is
            // passed on to the driver as a null serial number.
            if (args.Length == 0)
            {
                throw new ArgumentException("Expected the device serial number for args[0]");
            }

            // Open using the serial number
            this.lastStatus = this.deviceConnection.OpenBySerialNumber(args[0] as string);
            // Each step runs only if the one before it succeeded. lastStatus keeps the status of
            // the first step that failed, and any later steps are skipped.
            if (lastStatus == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                // The receiver and Send use the port at the settings made here, so the controller
                // must use the same ones.
                this.lastStatus = this.deviceConnection.SetBaudRate(115200);
                if (lastStatus == FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                    this.lastStatus = this.deviceConnection.SetDataCharacteristics(8, 2, 1);
                    return this.lastStatus == FTD2XX_NET.FTDI.FT_STATUS.FT_OK;
                }
            }

            // A failed open or baud setup reports false, and the failure code is left in
            // LastStatus.
            return false;
        }

        /// <summary>
        /// Create a virtual connection to a slave forwaring all packets through this device connection
        /// </summary>
        /// <param name="slaveAddress">The slave address</param>
        /// <returns>And instance of the UsbSlaveDevicesConnection object</returns>
        public SlaveDeviceConnection CreateSlaveConnection(byte slaveAddress)
        {
            return new UsbSlaveDeviceConnection(this, slaveAddress);
        }

        /// <summary>
        /// Send raw, non packet, data over the device connection
        /// </summary>
        /// <param name="data">The data to send</param>
        /// <returns>True false if the send was successful</returns>
        public bool Send(byte[] data)
        {
            uint written = 0;
            // Success reflects only the driver status. The written count is not compared with
            // data.Length.
            this.lastStatus = this.deviceConnection.Write(data, data.Length, ref written);
            return this.lastStatus == FTD2XX_NET.FTDI.FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Reads raw, non packet, data over the device connection
        /// </summary>
        /// <param name="data">The data buffer, max length dictates how many bytes to read</param>
        /// <returns>True false if the send was successful</returns>
        public bool Read(byte[] data)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads a specific length from the port - this tends to not happen in the normal packetized model since the length is embedded in the packet preamble
        /// check for packet complete processes data until a complete packet is received
        /// </summary>
        /// <param name="data">The data buffer to place the data in</param>
        /// <param name="readCount">The requested read count - usually 2 for length or 5 for end of message CRC</param>
        /// <returns>A booleon indicating success or failure</returns>
        public bool Read(byte[] data, uint readCount)
        {
            if (readCount < data.Length)
            {
                throw new Exception("Invalid buffer sizing (big problem)");
            }

            return false;
        }

        /// <summary>
        /// Sends a packet - this is the normal method
        /// </summary>
        /// <param name="data">The packet to send</param>
        /// <returns>A booleon indicating success or failure of the send</returns>
        public bool Send(Packet data)
        {
            PacketLog.Debug("Sending packet {0}", data.ToString());
            var segment = data.GetCompletePortion();
            uint written = 0;
            // Only the complete portion of the packet's array is sent, taken from index 0 for
            // segment.Count bytes.
            this.lastStatus = deviceConnection.Write(segment.Array, segment.Count, ref written);
            return lastStatus == FTD2XX_NET.FTDI.FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Opens and starts the receiver
        /// </summary>
        public void StartReceiver()
        {
            // Each call adds another DoWork handler and starts the worker again, so this is meant
            // to be called once per connection.
            this.receiver.DoWork += new DoWorkEventHandler(this.receiver_DoWork);
            this.receiverStopped.Reset();
            this.receiver.RunWorkerAsync();
        }

        /// <summary>
        /// Registers an inclusion filter for packet redirection
        /// </summary>
        /// <param name="filter">The inclusion filter to add to the list of inclusion routes</param>
        /// <param name="redirectReceiver">The target receiving device</param>
        public void RegisterFilter(IPacketFilter filter, IDeviceConnection redirectReceiver)
        {
            // Dictionary.Add throws ArgumentException if the same filter is registered twice.
            lock (this.filters)
            {
                this.filters.Add(filter, redirectReceiver);
            }
        }

        /// <summary>
        /// Unregisters an inclusion filter for packet redirection
        /// </summary>
        /// <param name="filter">The inclusion filter to remove from this master</param>
        public void UnregisterFilter(IPacketFilter filter)
        {
            // Removing a filter that was never registered does nothing and logs nothing.
            bool removed;
            lock (this.filters)
            {
                removed = this.filters.Remove(filter);
            }

            if (removed)
            {
                Log.Info(string.Format("Slave {0} routing filter removed.", filter.ToString()));
            }
        }

        /// <summary>
        /// Processes a received packet - handles special packets such as debug events. If it's a debug message, the debug message event is triggered will passing to the redirect receiver (JSPY)
        /// </summary>
        /// <param name="packet">The packet that was received</param>
        public void ReceivePacket(ReceivedPacket packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }

            // See if this is the device information packet from the controller
            if ((packet.Packet.SourceAddress == this.Address) && (packet.Packet.Type == (byte) PacketType.DeviceInfoResponse))
            {
                // The master's own device information packet refreshes ControllerInformation in
                // place. This runs before PacketReceived fires, so handlers see the updated
                // values.
                this.ControllerInformation.SlaveAddress = this.Address;
                this.ControllerInformation.SerialNumber = DeviceInfoUnpacker.GetSerialNumber(packet.Packet);

                // This will only be true when connecting to a controller that has bootloader exit. The first spin of HW2 doesn't have the application part number, try to store those parameters if available
                this.ControllerInformation.SoftwarePartNumber = DeviceInfoUnpacker.GetSoftwarePartNumber(packet.Packet);
                // These fields are overwritten on every such packet, whatever the unpackers return
                // for a packet that lacks them.
                this.ControllerInformation.SoftwareVersion = DeviceInfoUnpacker.GetSoftwareVersion(packet.Packet);
                this.ControllerInformation.DeviceName = DeviceInfoUnpacker.GetDeviceName(packet.Packet);
                this.ControllerInformation.HardwareRevision = DeviceInfoUnpacker.GetHardwareRevision(packet.Packet);
                this.ControllerInformation.PlatformId = DeviceInfoUnpacker.GetPlatformId(packet.Packet);
            }

            PacketLog.Debug("Packet received: {0}", packet.Packet.ToString());
            // The local clock time is taken for every packet handed to this method, including
            // debug packets.
            this.LastReceived = DateTime.Now;

            // Special debug processing occurs when the source address is the controller and it contains a debug message
            if ((packet.Packet.SourceAddress == this.Address) && (packet.Packet.Type == (byte)PacketType.DebugMessage))
            {
                var message = DebugMessageUnpacker.GetMessage(packet.Packet);
                // Controller debug packets are always reported at the EmergOrAlertOrError level,
                // whatever text they carry. The packet still goes on to PacketReceived below.
                this.DebugMessageReceived?.Invoke(this, new DebugMessageReceivedEventArgs(EventLogLevel.EmergOrAlertOrError, message));
            }

            // Trigger an event passing along the packet that was received
            this.PacketReceived?.Invoke(this, new PacketReceivedEventArgs(packet));
        }
        
        /// <summary>
        /// Runs on the BackgroundWorker thread, so every event raised from here, including
        /// PacketReceived, DebugMessageReceived and UnroutedPacketReceived, reaches its handlers on
        /// that thread and not on the caller's. The loop reads whatever the driver holds into the
        /// circular queue, then cuts as many whole packets out of the queue as it can before
        /// polling again.
        /// </summary>
        private void receiver_DoWork(object sender, DoWorkEventArgs e)
        {
            uint bytesAvailable = 0;
            uint bytesConsumed;
            // Sized to the queue capacity, so the clamped read count never exceeds this buffer.
            byte[] recieveData = new byte[this.receiveQueue.Capacity];
            ReceivedPacket packet = null;

            Log.Debug(MethodBase.GetCurrentMethod().Name);
            this.receiverThread = Thread.CurrentThread;
            try
            {
                // Cancellation is polled once per pass, so shutdown waits for the current read and for
                // the parse of the queued data to finish.
                while (!this.receiver.CancellationPending)
                {
                    bytesAvailable = 0;
                    if ((this.deviceConnection.GetRxBytesAvailable(ref bytesAvailable) == FTDI.FT_STATUS.FT_OK) && (bytesAvailable > 0))
                    {
                        Log.Debug("FTDI device has {0} bytes available.", bytesAvailable);
                        // The read is clamped to the free space left in the queue, so AddRange never
                        // gets more than fits. Any bytes beyond that stay in the driver for a later
                        // pass. Capacity is 4000, so the ushort cast below cannot overflow.
                        bytesAvailable = Math.Min(bytesAvailable, (uint)this.receiveQueue.Available);
                        bytesConsumed = 0;
                        // A short or failed read adds nothing to the queue, and the bytes the driver
                        // did return are thrown away with it. Processing below still runs on whatever
                        // was already queued.
                        if ((this.deviceConnection.Read(recieveData, bytesAvailable, ref bytesConsumed) == FTDI.FT_STATUS.FT_OK) && (bytesAvailable == bytesConsumed))
                        {
                            Log.Debug("Adding {0} bytes to the receive queue.", bytesConsumed);
                            this.receiveQueue.AddRange(recieveData, (ushort)bytesConsumed);
                        }
                        else
                        {
                            // Backs off for a millisecond so that a failing or short read does not
                            // spin the CPU.
                            Thread.Sleep(1);
                        }
                    }
                    else
                    {
                        // Idle poll interval for when the driver has no data or the status query
                        // fails.
                        Thread.Sleep(1);
                    }

                    // Process the received data
                    while (this.receiveQueue.Count >= 6)
                    {
                        ushort messageLength;
                    
                        // Validate the total length
                        var peek = this.receiveQueue.Peek(6);
                        // Six bytes are enough for Validate to check the header and return the full
                        // message length. Fewer than six queued bytes wait for the next poll.
                        if (!Packet.Validate(peek, out messageLength))
                        {
                            // Validation failed on the message length;
                            var byte0 = peek[0];

                            // This might contain discarded debug data
                            this.AddDiscardedData(byte0);

                            // Processing will resume at the next byte as the preamble can't have any collisions
                            this.receiveQueue.Remove();
                        }
                        else
                        {
                            // The message length counts from the start of the queue, so a whole packet
                            // is present only when Count reaches it. Otherwise the loop breaks and
                            // waits without consuming anything.
                            if (this.receiveQueue.Count >= messageLength)
                            {
                                // There may or may not be valid data following this message - route the packet and continue trying to read packets in the buffer until there are not enough bytes to make a full packet
                                packet = new ReceivedPacket();

                                // Consume the message by grabing it from the queue
                                var message = this.receiveQueue.Get(messageLength);

                                // Set the data based on the contents of the message
                                packet.Packet.SetData(message);

                                // If the packet is complete, process routing otherwise just don't process this packet
                                if (packet.Packet.IsComplete)
                                {
                                    // A packet that fails IsComplete has already been taken out of the
                                    // queue by Get, so it is dropped silently and parsing goes on
                                    // after it.
                                    packet.ReceiveComplete();

                                    // Ignore response ACK
                                    if (packet.Packet.Type != (byte)PacketType.Response)
                                    {
                                        // If this packet isn't for the master, try to route it to the correct receiver
                                        if (packet.Packet.SourceAddress != this.Address)
                                        {
                                            Log.Debug("Packet received from the slave address {0}.", packet.Packet.SourceAddress);
                                            bool filterApplied = false;
                                            // Only the first filter whose Apply returns true receives
                                            // the packet; the remaining filters are not asked. The
                                            // order follows the Dictionary enumeration order.
                                            KeyValuePair<IPacketFilter, IDeviceConnection>[] filterSnapshot;
                                            lock (this.filters)
                                            {
                                                filterSnapshot = this.filters.ToArray();
                                            }

                                            foreach (KeyValuePair<IPacketFilter, IDeviceConnection> filter in filterSnapshot)
                                            {
                                                if (filter.Key.Apply(packet.Packet))
                                                {
                                                    filter.Value.ReceivePacket(packet);
                                                    filterApplied = true;
                                                    break;
                                                }
                                            }

                                            // With no matching filter, a packet from another address
                                            // is raised as UnroutedPacketReceived instead of
                                            // PacketReceived.
                                            if (!filterApplied)
                                            {
                                                Log.Debug("No filtering redirect available, triggering the redirect event now");
                                                this.ProcessUnroutedPacket(packet);
                                            }
                                        }
                                        else
                                        {
                                            // This is for us so report the receive
                                            PacketLog.Trace("Packet received for the address {0}.", packet.Packet.SourceAddress);
                                            // Only packets whose source equals Address reach
                                            // ReceivePacket. Response packets never reach it, or any
                                            // filter, because of the type check above.
                                            this.ReceivePacket(packet);
                                        }
                                    }

                                    packet = null;
                                }
                            }
                            else
                            {
                                // Wait for the rest of the message to arrive
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                this.receiverStopped.Set();
            }

            Log.Debug("Receiver shutdown");
        }

        /// <summary>
        /// Special parsing to look for debugging messages that are sent over the USB port from time to time
        /// </summary>
        /// <param name="discardedByte">The byte that was discarded</param>
        private void AddDiscardedData(byte discardedByte)
        {
            // Constants
            string[] signs = new string[] { "EMERG:", "ALERT:", "CRIT:", "ERROR:", "WARN:", "NOTICE:", "INFO:", "DEBUG:" };

            // Linefeed will post the previously built discarded string and trigger a debug event
            if (discardedByte == 0x0A)
            {
                // Convert
                var byteData = Encoding.ASCII.GetString(this.discardedBytes.ToArray());

                // Each tag found past position 0 trims the text so it starts at that tag. Tags are
                // tried in array order, and each later search runs on the already trimmed string.
                // A tag at index 0 leaves the text as it is.
                foreach (var sign in signs)
                {
                    var index = byteData.IndexOf(sign);
                    // The check is greater than 0, not greater or equal, so text that already
                    // begins with a tag is not cut.
                    if (index > 0)
                    {
                        // Looks like we're discarding things outside of these character ranges - address that here
                        byteData = byteData.Substring(index);
                    }
                }

                // This method below removes bad characters
                var discardedBytes = Encoding.ASCII.GetBytes(byteData);
                byteData = Encoding.ASCII.GetString(discardedBytes);
                // The text is raised even when no tag was found, and also when the line is empty,
                // as happens with two linefeeds in a row.
                PacketLog.Trace("Received debug string {0}", byteData);

                // Clear out the discarded data
                this.discardedBytes.Clear();

                // Only non-packet debug processing happens here
                this.DebugMessageReceived?.Invoke(this, new DebugMessageReceivedEventArgs(EventLogLevel.EmergOrAlertOrError, byteData));
            }

            // These of course are ordinary ASCII and not part of the PELSALIX packet system, so don't log them
            if ((discardedByte >= 0x20) && (discardedByte <= 0x7E))
            {
                // Track this as part of the string
                this.discardedBytes.Add(discardedByte);
            }
        }

        /// <summary>
        /// Redirects a packet received by the receiver as a redirect event
        /// </summary>
        /// <param name="recievedPacket">The packet that was received</param>
        private void ProcessUnroutedPacket(ReceivedPacket recievedPacket)
        {
            // Trigger an event passing along the address and packet as a packet redirect event (often used for slave 99  and up)
            this.UnroutedPacketReceived?.Invoke(this, new PacketReceivedEventArgs(recievedPacket));
        }

        /// <summary>
        /// Gets a value indicating whether this connection supports creation of a com port
        /// </summary>
        public bool SupportsTerminal
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating the serial port that is open
        /// </summary>
        public string SerialPort
        {
            get
            {
                string result;
                // Returns null whenever the driver cannot report a COM port, for example when the
                // device is not open.
                if (this.deviceConnection.GetCOMPort(out result) == FTDI.FT_STATUS.FT_OK)
                {
                    return result;
                }

                return null;
            }
        }

        #region IDisposable
        /// <summary>
        /// Releases all resources used by an instance of the 
        /// UsbDeviceConnection class.
        /// </summary>
        public void Dispose()
        {
            // Asks for cancellation and, unless called from the worker itself, waits for the
            // worker to stop before the device is disposed.
            this.receiver.CancelAsync();
            if (Thread.CurrentThread != this.receiverThread)
            {
                this.receiverStopped.WaitOne();
            }

            if (this.deviceConnection != null)
            {
                this.deviceConnection.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Closes an open connection
        /// </summary>
        /// <remarks>
        /// An entire device connection should rarely be torn down once opened,
        /// but it can sometimes be required.  For example, if the FTDI driver is
        /// upgraded, any connections should be closed.
        /// </remarks>
        public void Close()
        {
            // A close failure is logged and not thrown, and lastStatus is left unchanged.
            FTDI.FT_STATUS status = deviceConnection.Close();
            if (status != FTDI.FT_STATUS.FT_OK)
            {
                Log.Error("FT_Close failed " + status);
            }

            return;
        }
    }
}
