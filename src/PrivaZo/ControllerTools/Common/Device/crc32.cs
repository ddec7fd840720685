namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// The reflected CRC-32 (polynomial 0xEDB88320) used by the frames, with no final inversion.
    /// </summary>
    public class crc32
    {
        private static readonly uint[] table = create_table();

        private static uint[] create_table()
        {
            var result = new uint[256];
            for (uint i = 0; i < 256; ++i)
            {
                var value = i;
                for (var bit = 0; bit < 8; ++bit)
                {
                    value = (value & 1) != 0 ? (value >> 1) ^ 0xEDB88320 : value >> 1;
                }

                result[i] = value;
            }

            return result;
        }

        /// <summary>
        /// Continues the CRC in crc over number_of_bytes bytes starting at offset.
        /// </summary>
        public static uint calculate_crc32(uint crc, ref byte[] data_buffer, int offset, int number_of_bytes)
        {
            for (var i = 0; i < number_of_bytes; ++i)
            {
                crc = table[(crc ^ data_buffer[offset + i]) & 0xFF] ^ (crc >> 8);
            }

            return crc;
        }
    }
}
