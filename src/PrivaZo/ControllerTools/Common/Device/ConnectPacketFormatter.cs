namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Builds a Connect request whose payload is the connect key.
    /// </summary>
    public class ConnectPacketFormatter : PacketFormatter
    {
        public override void CreatePacket(byte address)
        {
            this.Packet = new Packet(PacketType.Connect);
            this.Packet.InitializeHeader(address);
        }

        public void AddData(byte[] key)
        {
            this.Packet.Append(key);
            this.Packet.UpdateLength();
        }
    }
}
