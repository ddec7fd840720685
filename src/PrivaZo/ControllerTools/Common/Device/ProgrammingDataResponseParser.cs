/*
 * Reads the single result byte of a ProgramDataResponse after checking that the packet is not null
 * and has that type.
 */
using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    public class ProgrammingDataResponseParser
    {
        public const int ResultOffset = 0;
        public const int ResultSize = 1;

        public static byte GetResultCode(Packet packet)
        {
            ConfirmPacketType(packet);
            var payload = packet.GetPayload();
            // The result is at payload offset 0. The segment's Offset is added because indexing
            // goes into the shared backing array, not the segment.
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
            if (packet.Type != PacketType.ProgramDataResponse)
            {
                throw new ArgumentException("Unexpected packet type found in the validation");
            }
        }
    }
}
