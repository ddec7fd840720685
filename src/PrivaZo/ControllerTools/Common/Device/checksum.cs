/*
 * Adds number_of_bytes bytes, starting at offset, into one byte that wraps modulo 256; for
 * example, 0xF0 plus 0x20 gives 0x10.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    class checksum
    {
        public static byte calculate(byte[] data_buffer, byte offset, byte number_of_bytes)
        {
            byte truncated_result = 0;
		    for (int i = 0; i < number_of_bytes; ++i)
		    {
                truncated_result = (byte)(truncated_result + data_buffer[i + offset]);
		    }

		    return truncated_result;
        }
    }
}
