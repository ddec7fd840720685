/*
 * Builds a SectorEraseRequest. CreatePacket starts a packet with a maximum length of 16 for an
 * address, and AddData appends up to six sector bytes and updates the length.
 */
using System;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Device
{
    public class SectorEraseFormatter : PacketFormatter
    {
        public const int MaxSectors = 6;

        public const int MaximumLength = 16;

        public override void CreatePacket(byte address)
        {
            this.Packet = new Packet(PacketType.SectorEraseRequest, MaximumLength);
            this.Packet.InitializeHeader(address);
        }

        public void AddData(byte[] sectors)
        {
            // More than MaxSectors throws before anything is appended, so the packet is left
            // unchanged.
            if (sectors.Length > MaxSectors)
            {
                throw new ArgumentException("Too many sectors specified");
            }
            this.Packet.Append(sectors);
            this.Packet.UpdateLength();
        }
    }
}
