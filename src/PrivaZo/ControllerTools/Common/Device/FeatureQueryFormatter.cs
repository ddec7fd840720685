using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Builds a FeatureQuery request whose payload is the two-byte feature id.
    /// </summary>
    public class FeatureQueryFormatter : PacketFormatter
    {
        public override void CreatePacket(byte address)
        {
            this.Packet = new Packet(PacketType.FeatureQuery);
            this.Packet.InitializeHeader(address);
        }

        public void SetData(ushort feature)
        {
            this.Packet.Append(BitConverter.GetBytes(feature));
            this.Packet.UpdateLength();
        }
    }
}
