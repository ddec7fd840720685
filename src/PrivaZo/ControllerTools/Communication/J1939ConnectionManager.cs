/*
 * Runs J1939 traffic over an RP1210 data link adapter. Start hands ExecuteDevicePolling to the
 * polling execution model, then launches a dispatch task and a receiver task. The dispatch task
 * only builds the Progress callback that routes decoded messages. The receiver task waits for that
 * callback, then picks a driver, connects, sets the adapter filters and reads messages in a loop,
 * reporting each one to the callback. Address-claim (EE00) replies go to the enumerator, which may
 * create connections keyed by source address; proprietary EF00 messages become packets for a known
 * connection; outgoing frames pass through Write under a shared lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Device;
using NLog;
using System.Management;
using System.Threading;

namespace PrivaZo.ControllerTools.Communication
{
    public class J1939ConnectionManagerInitParameters : ConnectionManagerInitParameters
    {
        /// <summary>
        /// Device to select when the RP1210 driver is started. If not set
        /// then the user needs to configure the device.
        /// If the device is 'Select' this means pop up the RP1210 device selection dialog after initialisation
        /// </summary>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Start assigns ExecuteDevicePolling as this model's Target, so it must be set before
        /// Start is called or Start throws a NullReferenceException.
        /// </summary>
        public IExecutionModel DevicePollingExecutionModel { get; set; }

        public IBackgroundDeviceEnumerator BackgroundPoller;

        public J1939ConnectionManagerInitParameters(string device)
        {
            this.DeviceName = device;
        }
    }

    public class J1939DeviceConnectionManager : IDeviceConnectionManager
    {
        #region Ivar
        /// <summary>
        /// Driver names found by ScanForDrivers; scanning happens once, and the cached list is
        /// reused if the receiver procedure runs again.
        /// </summary>
        private List<string> _rp1210Devices;
        /// <summary>
        /// Index of the chosen driver in _rp1210Devices; SetupAdapter reads it to decide whether to
        /// skip the EE00 filter.
        /// </summary>
        private int _rp1210DeviceIndex;

        /// <summary>
        /// Serializes adapter sends in both Write overloads with the enumeration start in
        /// ExecuteDevicePolling.
        /// </summary>
        private readonly object _lock = new object();

        private IDeviceRepository _deviceRepository;
        private Task _receiverTask;
        private CancellationTokenSource _receiverTaskCancellation;
        private Task _dispatchTask;
        private CancellationTokenSource _dispatchTaskCancellation;
        private rp1210.RP121032 _dlaConnection;
        /// <summary>
        /// Set by the dispatch task once _messageProgress exists; the receiver task spins on it so
        /// no decoded message is read before there is a callback to report it to.
        /// </summary>
        bool _dispatcherStarted = false;

        IProgress<rp1210.J1939Message> _messageProgress;

        J1939DeviceEnumerator _deviceEnumeratorService;

        private static readonly NLog.Logger Log = NLog.LogManager.GetLogger("J1939DeviceConnectionManager");

        private const string VanscoDataLinkAdapterName = "VE121032";
        /// <summary>
        /// Connections keyed by J1939 source address; Progress callbacks may run on other threads,
        /// so every access takes a lock on the dictionary.
        /// </summary>
        Dictionary<short, IDeviceConnection> _j1939Connections;

        #endregion

        public J1939DeviceConnectionManager()
        {
            _j1939Connections = new Dictionary<short, IDeviceConnection>();
        }

        /// <summary>
        /// Gets an instance of the device enumerator relevant for this connection manager. Each subsequent call of this function returns the same instance.
        /// </summary>
        public IDeviceEnumeratorService Enumerator
        {
            get { return _deviceEnumeratorService; }
        }

        /// <summary>
        /// Creates a device connection instance corresponding to the specified connection parameters. 
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public IDeviceConnection Connect(ConnectionParameters parameters)
        {
            if ((parameters is J1939ConnectionParameters) == false)
                throw new ArgumentException("Invalid type of connection parameters", "parameters");

            return null;
        }

        int _timestampWeight = 0;

        public DateTime TranslateDateTime(uint timestamp)
        {
            // uint times int widens to long, so the product does not wrap. With a weight of 1000
            // and a timestamp of 1000, the result is 1000 * 1000 * 10 = 10,000,000 ticks, which is
            // one second after DateTime's year-1 origin. Until the receiver reads the driver's
            // weight, the weight is 0 and every result is tick 0.
            long ticks = timestamp * _timestampWeight * 10; // convert to 100's of nanoseconds
            return new DateTime(ticks);
        }

        /// <summary>
        /// The execution model has asked the enumerator to poll for connected devices, if the device is connected and we're not connected then start polling. 
        /// </summary>
        /// <returns></returns>
        private bool ExecuteDevicePolling()
        {
            // Returns false until the receiver task has created the adapter, so polling ticks that
            // arrive before then do nothing.
            if (_deviceEnumeratorService == null) return false;
            if (_dlaConnection == null) return false;

            lock (_lock)
            {
                // StartEnumeration returns at once if its worker is already busy, so repeated
                // ticks do not stack enumerations.
                _deviceEnumeratorService.StartEnumeration();
            }

            return true;
        }

        public void Start(ConnectionManagerInitParameters parameters)
        {
            // Any other ConnectionManagerInitParameters subtype is rejected with
            // ArgumentException.
            J1939ConnectionManagerInitParameters j1939Parameters = parameters as J1939ConnectionManagerInitParameters;
            if (j1939Parameters == null)
                throw new ArgumentException("Expected instance of J1939ConnectionManagerInitParameters", "parameters");

            _deviceRepository = parameters.DeviceRepository;
            // If the supplied enumerator is not a J1939DeviceEnumerator this is null, and
            // ExecuteDevicePolling then always returns false.
            _deviceEnumeratorService = j1939Parameters.DeviceEnumerator as J1939DeviceEnumerator;

            // Schedule to run the polling from within the execution model assigned
            j1939Parameters.DevicePollingExecutionModel.Target = ExecuteDevicePolling;

            _dispatchTaskCancellation = new CancellationTokenSource();
            // The dispatch task starts first, but the receiver still waits on _dispatcherStarted
            // because the two tasks may begin in either order.
            _dispatchTask = Task.Factory.StartNew(() => DispatchTaskProcedure(_dispatchTaskCancellation.Token), TaskCreationOptions.LongRunning);

            _receiverTaskCancellation = new CancellationTokenSource();
            _receiverTask = Task.Factory.StartNew(() => ReceiverTaskProcedure(_receiverTaskCancellation.Token), TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// The process which handles the dispatch of messages
        /// </summary>
        /// <param name="token"></param>
        private void DispatchTaskProcedure(CancellationToken token)
        {
            // Progress<T> posts each Report to the SynchronizationContext current at construction,
            // or to the thread pool when there is none. Handlers therefore run off the receiver
            // thread and may overlap.
            _messageProgress = new Progress<rp1210.J1939Message>(message =>
            {
                // Claim-address replies are only acted on while an enumeration is polling;
                // otherwise they are dropped.
                if (message.PGN == J1939.J1939ClaimAddressMessagePgn && message.dataLength > 0)
                {
                    // Forward to enumerator for processing
                    if (_deviceEnumeratorService.IsPolling == true)
                    {
                        Log.Debug("Forward the data to the connection enumerator");
                        IDeviceConnection connection;
                        lock (_j1939Connections)
                            _j1939Connections.TryGetValue(message.SourceAddress, out connection);

                        // The enumerator may return the existing connection, a new one for a
                        // recognised manufacturer, or null, in which case the map is left
                        // unchanged.
                        connection = _deviceEnumeratorService.ReceiveMessage(this, message, connection);
                        if (connection != null)
                            lock (_j1939Connections)
                                _j1939Connections[message.SourceAddress] = connection;
                    }
                }
                else if (message.PGN == J1939.J1939Ef00MessagePgn && message.dataLength > 0)
                {
                    IDeviceConnection connection;
                    bool known;
                    lock (_j1939Connections)
                        known = _j1939Connections.TryGetValue(message.SourceAddress, out connection);
                    // EF00 traffic from a source address that never answered an address claim is
                    // ignored.
                    if (known)
                    {
                        ReceivedPacket pkt = new ReceivedPacket();
                        // Only frames whose first byte is the proprietary identifier that
                        // J1939Connection.Send prepends are unpacked; other EF00 users on the bus
                        // are skipped.
                        if (message.data[0] != J1939Connection.J1939PelsalixPropriataryMessageIdentifierByte)
                        {
                            return; // protect us from foreign processes too!
                        }

                        // Starts at 1 to drop the identifier byte; the rest is the packet exactly
                        // as the connection sent it.
                        for (int i = 1; i < message.dataLength; i++)
                            pkt.Packet.Append(message.data[i]);

                        if (pkt.Packet.IsComplete)
                        {
                            Log.Debug("EF00 received a complete message");

                            pkt.ReceiveComplete();
                        }

                        // The packet is handed on even when incomplete; ReceiveComplete is only
                        // called for complete packets.
                        connection.ReceivePacket(pkt);

                        if (_deviceEnumeratorService.IsPolling == true)
                        {
                            // A device answering over EF00 during polling is counted as
                            // discovered, even if its claim reply arrived before the poll.
                            _deviceEnumeratorService.ReceivedPollingResponse(connection);
                        }
                    }
                    else
                    {
                        Log.Debug("Message from J1939 SA " + message.SourceAddress + " ignored");
                    }
                }
            });
            // The dispatch task ends here; only the Progress object outlives it.
            _dispatcherStarted = true;

            if (token.IsCancellationRequested) token.ThrowIfCancellationRequested();
        }

        private bool SetupAdapter()
        {
            bool success = true;

            // RP1210A required setup
            string returnResult;
            // All filters are set to discard first, so only the PGN filters added below let
            // messages through. Each command returns null on success and an error text otherwise.
            returnResult = _dlaConnection.RP1210_SendCommand(rp1210.RP1210_Commands.RP1210_Set_All_Filters_States_to_Discard, new StringBuilder(""), 0);
            if (returnResult != null)
            {
                Log.Error("RP1210_Set_All_Filters_States_to_Discard failed: " + returnResult);
                success = false;
            }
            else Log.Debug("RP1210_Set_All_Filters_States_to_Discard completed");

            // Vansco VE1210:3 driver already enables the filtering itself, it does not allow re-enabling it afterwards so just skip it
            if (_rp1210Devices[_rp1210DeviceIndex] != VanscoDataLinkAdapterName)
            {
                // The filter bytes go through a StringBuilder because the command takes one; the
                // length passed is the byte array's length.
                returnResult = _dlaConnection.RP1210_SendCommand(
                        rp1210.RP1210_Commands.RP1210_Set_Message_Filtering_For_J1939,
                        new StringBuilder(Encoding.UTF7.GetString(J1939.J1939PgnEE00FilterMessage)),
                        (short)J1939.J1939PgnEE00FilterMessage.Length);
                if (returnResult != null)
                {
                    Log.Error("RP1210_Set_Message_Filtering_For_J1939 failed: " + returnResult);
                    success = false;
                }
                else Log.Debug("RP1210_Set_Message_Filtering_For_J1939 completed");
            }

            returnResult = _dlaConnection.RP1210_SendCommand(
                    rp1210.RP1210_Commands.RP1210_Set_Message_Filtering_For_J1939,
                    new StringBuilder(Encoding.UTF7.GetString(J1939.J1939PgnEF00FilterMessage)),
                    (short)J1939.J1939PgnEF00FilterMessage.Length);
            // A failed EF00 filter is logged but does not make SetupAdapter return false.
            if (returnResult != null) Log.Error("RP1210_Set_Message_Filtering_For_J1939 EF00 failed: " + returnResult);
            else Log.Debug("RP1210_Set_Message_Filtering_For_J1939 EF00 completed");

            // Registers the service tool's NAME so the adapter holds the J1939 address for this
            // client.
            returnResult = _dlaConnection.RP1210_SendCommand(
                    rp1210.RP1210_Commands.RP1210_Protect_J1939_Address,
                    new StringBuilder(Encoding.UTF7.GetString(J1939.J1939NameMessage)),
                    (short)J1939.J1939NameMessage.Length);
            if (returnResult != null)
            {
                Log.Error("RP1210_Protect_J1939_Address failed: " + returnResult);
                success = false;
            }
            else Log.Debug("RP1210_Protect_J1939_Address completed");

            return success;
        }
        /// <summary>
        /// Process the RP1210 messages
        /// </summary>
        /// <param name="token"></param>
        private void ReceiverTaskProcedure(CancellationToken token)
        {
            // Waits until the dispatch task has created _messageProgress.
            while(_dispatcherStarted == false)
                System.Threading.Thread.Sleep(1);

            if(token.IsCancellationRequested)
            {
                Log.Debug("Receiver task cancelled before starting");
                token.ThrowIfCancellationRequested();
            }

            // Scan for the devices
            if (_rp1210Devices == null)
            {
                Log.Debug("Scaning for RP1210 driver instances");
                _rp1210Devices = rp1210.RP121032.ScanForDrivers();
            }

            // With no RP1210 drivers installed the task ends quietly and _dlaConnection stays
            // null, so polling never starts.
            if (_rp1210Devices == null || _rp1210Devices.Count == 0) return;

            // The Vansco driver is preferred when present; otherwise the first driver found is
            // used.
            if (_rp1210Devices.Contains(VanscoDataLinkAdapterName))
            {
                Log.Debug("Auto-selecting Vansco DLA");
                _rp1210DeviceIndex = _rp1210Devices.IndexOf(VanscoDataLinkAdapterName);
                _dlaConnection = new rp1210.RP121032(VanscoDataLinkAdapterName);
            }
            else
            {
                _rp1210DeviceIndex = 0; // Use the first available
                _dlaConnection = new rp1210.RP121032(_rp1210Devices[0]);
            }

            // Read before connecting, so timestamps can be translated as soon as messages arrive.
            _timestampWeight = _dlaConnection.DriverInfo.TimestampWeight;


            // Opens the adapter for the J1939 protocol with 16384-byte send and receive buffers; a
            // non-null result is an error text and ends the task.
            string returnResult = _dlaConnection.RP1210_ClientConnect(
                    1,
                    new StringBuilder("J1939"),
                    16384,
                    16384,
                    (short)0);
            if (returnResult != null)
            {
                Log.Error("RP1210_ClientConnect failed: " + returnResult);
                return;
            }
            else Log.Debug("RP1210_ClientConnect completed");


            // A failed setup step ends the receiver task, so no messages are read.
            if (SetupAdapter() == false) return;

            Log.Info("J1939 Data Link Adapter configuration completed");

            while (true)
            {
                // Cancellation is only checked between reads, so Stop takes effect after the
                // current read returns.
                if (token.IsCancellationRequested) token.ThrowIfCancellationRequested();

                byte[] messageData = _dlaConnection.RP1210_ReadMessage(1);

                if (messageData != null)
                {
                    rp1210.J1939Message message = rp1210.RP121032.DecodeJ1939Message(messageData);

                    Log.Info("RP1210_ReadMessage - received a J1939 message");

                    // A null result from the read is not reported, and the loop tries again.
                    if (_messageProgress != null)
                        _messageProgress.Report(message);
                }
            }
        }

        /// <summary>
        /// Requests cancellation of the receiver task
        /// </summary>
        public void Stop()
        {
            // Only the receiver task is cancelled; it ends by throwing OperationCanceledException,
            // which leaves that task in the cancelled state.
            if (_receiverTaskCancellation != null) _receiverTaskCancellation.Cancel();
        }

        /// <summary>
        /// Checks whether the J1939 adapter is available to communicate on any of the devices.
        /// </summary>
        /// <returns></returns>
        public bool IsAvailable()
        {
            bool success = false;

            ManagementClass interfaceFilterClass;
            ManagementObjectCollection objCollection;

            interfaceFilterClass = new ManagementClass("Win32_PnPEntity");
            objCollection = interfaceFilterClass.GetInstances();
            foreach (ManagementObject myObject in objCollection)
            {
                // True if any Plug and Play entity's device ID contains this USB vendor and
                // product ID pair; the loop checks every entity and does not stop at the first
                // match.
                if (myObject["deviceId"].ToString().Contains("VID_14EC&PID_7790"))
                {
                    success = true;
                }

            }

            return success;
        }

        /// <summary>
        /// Transmit the message to the attached controller
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Write(byte[] message)
        {
            bool success = false;

            lock (_lock)
            {
                // Sends the whole buffer; a result other than NoErrors is logged and reported as
                // false.
                rp1210.RP1210_Returns returnResult = _dlaConnection.RP1210_SendMessage(message, (short)message.Length, 0, 1);

                if (returnResult != rp1210.RP1210_Returns.NoErrors)
                {
                    Log.Error("RP1210_SendMessage failed: " + returnResult);
                }
                else
                {
                    Log.Debug("RP1210_SendMessage - transmission completed");
                    success = true;
                }
            }

            return success;
        }

        public bool Write(byte[] message, int messageLength)
        {
            bool success = false;

            lock (_lock)
            {
                // Sends only the first messageLength bytes of the buffer, so callers can reuse a
                // larger buffer.
                rp1210.RP1210_Returns returnResult = _dlaConnection.RP1210_SendMessage(message, (short)messageLength, 0, 1);

                if (returnResult != rp1210.RP1210_Returns.NoErrors)
                {
                    Log.Error("RP1210_SendMessage failed: " + returnResult);
                }
                else
                {
                    Log.Debug("RP1210_SendMessage - transmission completed");
                    success = true;
                }
            }

            return success;
        }


        public bool Write(rp1210.J1939Message message)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            if (_dlaConnection != null)
            {
                _dlaConnection.Dispose();
                // Cleared so that ExecuteDevicePolling later returns false.
                _dlaConnection = null;
            }
        }

    }
}
