/*
 * Represents one device reached through another connection. Every Read and Send is forwarded to
 * the master connection, while the slave exposes an AddressFilter on its own address and raises
 * received packets as itself. Packets arrive through ReceivePacket, which also refreshes
 * ControllerInformation from device info replies. Open always succeeds, LockBus, StartReceiver and
 * Close do nothing, and filter registration is not supported.
 */
using System;
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.Parameters;
using NLog;

namespace PrivaZo.ControllerTools.Communication
{
    public class SlaveDeviceConnection : IDeviceConnection
    {
        static readonly NLog.Logger Log = NLog.LogManager.GetLogger("SlaveDeviceConnection");

        /// <summary>
        /// Handlers are discarded, so subscribers to this event never receive anything.
        /// </summary>
        public event DebugMessageReceivedEventHandler DebugMessageReceived
        {
            add { }
            remove { }
        }

        public PelsalixController ControllerInformation { get; set; }

        public DateTime LastReceived { get; set; }
        public IDeviceConnection MasterConnection { get; protected set; }
        /// <summary>
        /// Only drops the reference to the master; the master connection itself is not closed.
        /// </summary>
        public void Dispose()
        {
            MasterConnection = null;
        }

        public bool Open(params object[] args)
        {
            return true;
        }

        public void LockBus()
        {
        }

        /// <summary>
        /// The address is fixed here and is used both for PacketFilter and for matching device info
        /// replies.
        /// </summary>
        public SlaveDeviceConnection(IDeviceConnection masterConnection, byte slaveAddress)
        {
            Address = slaveAddress;
            PacketFilter = new AddressFilter(Address);
            MasterConnection = masterConnection;
            ControllerInformation = new PelsalixController();
        }

        public event PacketReceivedEventHandler PacketReceived;

        public bool Read(byte[] data)
        {
            return MasterConnection.Read(data);
        }

        public byte Address { get; private set; }

        public bool Send(byte[] data)
        {
            return MasterConnection.Send(data);
        }

        public bool Send(Packet data)
        {
            return MasterConnection.Send(data);
        }

        public void StartReceiver()
        {
            // used for child device
        }

        /// <summary>
        /// A slave cannot host further connections, so both filter methods throw
        /// NotSupportedException.
        /// </summary>
        public void RegisterFilter(IPacketFilter filter, IDeviceConnection receiver)
        {
            throw new NotSupportedException();
        }

        public void UnregisterFilter(IPacketFilter filter)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only a DeviceInfoResponse whose source address equals this slave's address updates
        /// ControllerInformation. Every packet, matching or not, updates LastReceived and is raised
        /// through PacketReceived.
        /// </summary>
        public void ReceivePacket(ReceivedPacket receivedPacket)
        {
            var packetReceivedEventArgs = new PacketReceivedEventArgs(receivedPacket);

            if (receivedPacket.Packet.SourceAddress == Address && receivedPacket.Packet.Type == (byte)PacketType.Type.DeviceInfoResponse)
            {
                Log.Debug("Slave {0} processing DeviceInfoResponse", Address);
                ControllerInformation.SerialNumber = DeviceInfoUnpacker.GetSerialNumber(receivedPacket.Packet);
                ControllerInformation.SoftwarePartNumber = DeviceInfoUnpacker.GetSoftwarePartNumber(receivedPacket.Packet);
                ControllerInformation.SoftwareVersion = DeviceInfoUnpacker.GetSoftwareVersion(receivedPacket.Packet);
                ControllerInformation.SlaveAddress = Address;
                ControllerInformation.HardwareRevision = DeviceInfoUnpacker.GetHardwareRevision(receivedPacket.Packet);
                ControllerInformation.DeviceName = DeviceInfoUnpacker.GetDeviceName(receivedPacket.Packet);
            }

            LastReceived = DateTime.Now;
            if (PacketReceived != null)
            {
                PacketReceived(this, packetReceivedEventArgs);
            }

        }

        public bool SupportsTerminal
        {
            get { return false; }
        }

        public string SerialPort
        {
            get { return null; }
        }

        public IPacketFilter PacketFilter { get; private set; }

        public void Close()
        {
            // nothing needs to close here
        }
    }
}
