/*
 * Extracts the connection result byte from a ConnectResponse packet, rejecting a null packet or
 * any other packet type.
 */
using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Reads the single result byte of a ConnectResponse; compare it with ConnectResultCode.
    /// </summary>
    public class ConnectionResultParser
    {
        public const int ResultOffset = 0;

        public static byte GetResult(Packet packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }
            if (packet.Type != PacketType.ConnectResponse)
            {
                throw new ArgumentException("Unexpected packet type found in the validation");
            }

            var payload = packet.GetPayload();
            // Indexes the shared buffer at the segment offset, because the payload segment begins
            // after the header rather than at zero.
            return payload.Array[payload.Offset + ResultOffset];
        }
    }
}
