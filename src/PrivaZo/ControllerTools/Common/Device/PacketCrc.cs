namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Appends the frame CRC: a CRC-32 seeded with all ones over the header and the payload.
    /// </summary>
    public static class PacketCrc
    {
        public static void ApplyCrc(Packet packet)
        {
            var portion = packet.GetCompletePortion();
            var bytes = portion.Array;
            packet.Append(crc32.calculate_crc32(0xFFFFFFFF, ref bytes, portion.Offset, portion.Count));
        }
    }
}
