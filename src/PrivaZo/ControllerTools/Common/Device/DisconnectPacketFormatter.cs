namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Disconnect carries no payload, so the packet has a fixed maximum length of 10.
    /// </summary>
    public class DisconnectPacketFormatter : PacketFormatter
    {
        public const int MaximumLength = 10;

        public override void CreatePacket(byte address)
        {
            this.Packet = new Packet(PacketType.Disconnect, MaximumLength);
            this.Packet.InitializeHeader(address);
        }
    }
}
