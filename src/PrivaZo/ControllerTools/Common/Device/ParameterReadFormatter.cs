/*
 * Builds a ReadParameter request. CreatePacket must run first to start the packet and its header
 * for an address. After that, each Add appends one parameter ID as two BitConverter bytes and
 * refreshes the length.
 */
using System;
using System.Linq;
using System.Text;
using PrivaZo.ControllerTools.Common.Device;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Common.Device
{
    public class ParameterReadFormatter : PacketFormatter
    {
        public override void CreatePacket(byte address)
        {
            this.Packet = new Packet(PacketType.ReadParameter);
            this.Packet.InitializeHeader(address);
        }

        public void Add(ControllerParameter parameter)
        {
            // The descriptor ID is narrowed to ushort, so exactly two bytes are written per
            // parameter.
            var id = (ushort)parameter.Descriptor.Id;
            this.Packet.Append(BitConverter.GetBytes(id));
            this.Packet.UpdateLength();
        }

        public void Add(ushort parameterId)
        {
            this.Packet.Append(BitConverter.GetBytes(parameterId));
            this.Packet.UpdateLength();
        }
    }
}
