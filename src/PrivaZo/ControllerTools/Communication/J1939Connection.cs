using System;
using System.Linq;
using NLog;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Device;
using rp1210;

namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// One controller on the bus, identified by its J1939 source address. It holds no adapter
    /// itself; Open must supply the shared connection manager before Send is used.
    /// </summary>
    public class J1939Connection : IDeviceConnection
    {
        /// <summary>
        /// First payload byte of every proprietary EF00 packet sent or accepted; the manager drops
        /// EF00 frames whose first byte differs.
        /// </summary>
        public const byte J1939PelsalixPropriataryMessageIdentifierByte = 0x00;

        private J1939DeviceConnectionManager _connectionManager;

        private static readonly NLog.Logger Log = NLog.LogManager.GetLogger("J1939Connection");
        private static readonly NLog.Logger PacketLog = NLog.LogManager.GetLogger("J1939");

        /// <summary>
        /// When the most recent packet was received
        /// </summary>
        public DateTime LastReceived { get; set; }

        /// <summary>
        /// Controller information for the connection
        /// </summary>
        public PelsalixController ControllerInformation { get; set; }

        /// <summary>
        /// Gets the J1939 source address of the connected device.
        /// </summary>
        public byte Address { get; private set; }

        /// <summary>
        /// Gets the J1939 destination address of the connected device.
        /// </summary>
        /// <remarks>
        /// Since all the communication is built on peer-to-peer basis the destination address is same as the source address Address.
        /// </remarks>
        public byte DestinationAddress { get { return Address; } }

        public J1939Connection(byte controllerAddress)
        {
            this.ControllerInformation = new PelsalixController();
            this.Address = controllerAddress;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Invoked when a packet is received from the device.
        /// </summary>
        public event PacketReceivedEventHandler PacketReceived;

        public event DebugMessageReceivedEventHandler DebugMessageReceived;

        public bool Send(byte[] data)
        {
            return false;
        }

        public bool Read(byte[] data)
        {
            return false;
        }

        /// <summary>
        /// Wraps the complete portion of the packet in a proprietary EF00 message addressed to this
        /// controller. The payload is one byte longer than the packet because of the identifier
        /// byte in front.
        /// </summary>
        public bool Send(PrivaZo.ControllerTools.Common.Device.Packet data)
        {
            bool success = false;
            ArraySegment<byte> completePortion = data.GetCompletePortion();
            byte[] payload = new byte[completePortion.Count + 1];
            byte[] payloadData;
            J1939Message txMessage = new J1939Message();

            payload[0] = J1939PelsalixPropriataryMessageIdentifierByte;
            Array.Copy(completePortion.Array, completePortion.Offset, payload, 1, completePortion.Count);

            txMessage.SourceAddress = J1939.ServiceToolSourceAddress;
            txMessage.Priority = 6;
            txMessage.DestinationAddress = DestinationAddress;
            // Payloads longer than eight bytes exceed a standard frame, so the adapter has to send
            // them as a multi-packet transfer.
            txMessage.dataLength = (ushort)payload.Length;
            txMessage.data = payload;
            txMessage.PGN = J1939.J1939Ef00MessagePgn;

            payloadData = RP121032.EncodeJ1939Message(txMessage);

            PacketLog.Debug("Sending packet {0}", data.ToString());

            // Throws a NullReferenceException if Open has not set the manager.
            if (_connectionManager.Write(payloadData) == true)
            {
                Log.Debug("J1939 Message sent successfully");
                success = true;
            }
            else
            {
                Log.Error("J1939 message transmission failed");
            }

            return success;
        }

        /// <summary>
        /// Not supported by J1939 connections; reception is handled by the connection manager.
        /// </summary>
        public void StartReceiver()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Generic open connection method defining the default communication settings.
        /// The arguments holds a device specific information which will connection will use.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Open(params object[] args)
        {
            // Connection to J1939 is on managed by the connection manager.
            // Verify the expected type is correct and continue with setup
            if (args != null)
            {
                // Only the first argument is used; any other type makes Open return false, leaving
                // the connection without a manager.
                _connectionManager = args[0] as J1939DeviceConnectionManager;
                if (_connectionManager == null) return false;
            }
            else
            {
                throw new ArgumentNullException("args");
            }
 
            return true;
        }

        public void LockBus()
        {
        }

        /// <summary>
        /// Adds the packet filter to the set of filters
        /// </summary>
        /// <param name="filter"></param>
        public void RegisterFilter(IPacketFilter filter, IDeviceConnection receiver)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the registered packet filter
        /// </summary>
        /// <param name="filter"></param>
        public void UnregisterFilter(IPacketFilter filter)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Called by the manager's dispatcher for every EF00 frame from this address. LastReceived
        /// updates only when the packet carries a receive time, and the enumerator uses it to time
        /// the connection out.
        /// </summary>
        public void ReceivePacket(ReceivedPacket packet)
        {
            if (packet.Received.HasValue) LastReceived = packet.Received.Value;

            // A device information reply overwrites the stored controller details; the slave
            // address is always reset to 0 for J1939 devices.
            if (packet.Packet.Type == PacketType.DeviceInfoResponse)
            {
                this.ControllerInformation.SlaveAddress = 0;
                this.ControllerInformation.SerialNumber = DeviceInfoUnpacker.GetSerialNumber(packet.Packet);
                this.ControllerInformation.SoftwarePartNumber = DeviceInfoUnpacker.GetSoftwarePartNumber(packet.Packet);
                this.ControllerInformation.SoftwareVersion = DeviceInfoUnpacker.GetSoftwareVersion(packet.Packet);
                this.ControllerInformation.DeviceName = DeviceInfoUnpacker.GetDeviceName(packet.Packet);
                this.ControllerInformation.HardwareRevision = DeviceInfoUnpacker.GetHardwareRevision(packet.Packet);
                this.ControllerInformation.PlatformId = DeviceInfoUnpacker.GetPlatformId(packet.Packet);
            }

            PacketLog.Debug("Packet Received: {0}", packet.Packet.ToString());

            // Debug messages raise DebugMessageReceived first, then PacketReceived is raised for
            // every packet type, including these.
            if (packet.Packet.Type == PacketType.DebugMessage)
            {
                string message = DebugMessageUnpacker.GetMessage(packet.Packet);

                if (DebugMessageReceived != null)
                    DebugMessageReceived(this, new DebugMessageReceivedEventArgs(EventLogLevel.Info, message));
            }

            if (PacketReceived != null)
                PacketReceived(this, new PacketReceivedEventArgs(packet));
        }

        public bool SupportsTerminal
        {
            get { return false; }
        }

        public string SerialPort
        {
            get { return null; }
        }

        public void Close()
        {
        }
    }
}
