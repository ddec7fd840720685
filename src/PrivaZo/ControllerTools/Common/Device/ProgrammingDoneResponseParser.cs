using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Reads the single result byte of a ProgramDoneResponse; compare it with
    /// ProgramDoneResultCode.
    /// </summary>
    public class ProgrammingDoneResponseParser
    {
        public const int ResultOffset = 0;
        public const int ResultSize = 1;

        /// <summary>
        /// The type is checked first so that a payload from another packet type is never read as
        /// this result.
        /// </summary>
        public static byte GetResultCode(Packet packet)
        {
            // Verify we have the correct packet type
            ConfirmPacketType(packet);

            // Fetch our payload
            var payload = packet.GetPayload();

            // Return the one byte holding our result
            return payload.Array[payload.Offset + ResultOffset];
        }

        /// <summary>
        /// Confirms that the packet is correct for this type of parser
        /// </summary>
        /// <param name="packet"></param>
        private static void ConfirmPacketType(Packet packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }
            if (packet.Type != PacketType.ProgramDoneResponse)
            {
                throw new ArgumentException("Unexpected packet type found in the validation");
            }
        }
    }
}
