/*
 * Builds the ProgramDone packet for an address, with no payload and a maximum length of 10.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public class ProgrammingDoneFormatter : PacketFormatter
    {
        public const int MaximumLength = 10;

        public override void CreatePacket(byte address)
        {
            // This packet needs no payload
            this.Packet = new Packet(PacketType.ProgramDone, MaximumLength);
            this.Packet.InitializeHeader(address);
        }
    }
}
