namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Base of the request formatters: CreatePacket starts the frame for an address, the
    /// formatter's own members add the payload, and CompletePacket closes it.
    /// </summary>
    public abstract class PacketFormatter
    {
        public Packet Packet { get; protected set; }

        public abstract void CreatePacket(byte address);

        /// <summary>
        /// Updates the length, then appends the CRC.
        /// </summary>
        public virtual void CompletePacket()
        {
            Packet.UpdateLength();
            PacketCrc.ApplyCrc(Packet);
        }
    }
}
