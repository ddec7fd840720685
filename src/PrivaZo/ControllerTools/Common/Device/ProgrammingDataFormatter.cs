/*
 * Builds a ProgramDataRequest. CreatePacket starts the packet for an address, and each AddData
 * call appends raw bytes and updates the header length.
 */
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Device
{
    public class ProgrammingDataFormatter : PacketFormatter
    {
        public override void CreatePacket(byte address)
        {
            this.Packet = new Packet(PacketType.ProgramDataRequest);
            this.Packet.InitializeHeader(address);
        }

        public void AddData(byte[] data)
        {
            this.Packet.Append(data);
            this.Packet.UpdateLength();
        }
    }
}
