/*
 * Builds a RebootRequest packet with no payload for an address.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public class RebootPacketFormatter : PacketFormatter
    {
        public const int PayloadSize = 0;
        public const int MaxPacketLength = 10;

        public override void CreatePacket(byte address)
        {
            // The packet is built only once. Later calls keep the first packet and its address,
            // even when a different address is passed.
            if (this.Packet == null)
            {
                // Create the reboot request packet and prime the header
                this.Packet = new Packet(PacketType.RebootRequest, MaxPacketLength);
                this.Packet.InitializeHeader(address);
            }
        }
    }
}
