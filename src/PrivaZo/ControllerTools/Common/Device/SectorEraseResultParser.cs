/*
 * Checks that a packet is a non-null SectorEraseResponse, then reads its first payload byte as an
 * EraseSectorResultCode.
 */
using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    public class SectorEraseResultParser
    {
        public const int ResultOffset = 0;
        public const int ResultSize = 1;

        public static EraseSectorResultCode GetResult(Packet packet)
        {
            ConfirmPacketType(packet);
            var payload = packet.GetPayload();
            // The cast does not check the value, so a byte other than 0 or 1 gives an unnamed enum
            // value rather than an exception.
            return (EraseSectorResultCode)payload.Array[payload.Offset + ResultOffset];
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
            if (packet.Type != PacketType.SectorEraseResponse)
            {
                throw new ArgumentException("Unexpected packet type found in the validation");
            }
        }
    }
}
