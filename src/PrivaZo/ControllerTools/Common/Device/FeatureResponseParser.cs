/*
 * Each static getter first goes through GetPayload, which throws on a null packet or a packet of
 * another type. Only then does it index the payload segment at a fixed offset, so a wrong packet
 * fails before any byte is read.
 */
using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Reads a FeatureQueryResponse payload: the two-byte feature id echoed, then the support
    /// byte (FeatureQueryResultCode).
    /// </summary>
    public class FeatureResponseParser
    {
        public const int FeatureOffset = 0;
        public const int SupportOffset = 2;

        public static ushort GetRequestedFeature(Packet packet)
        {
            var payload = GetPayload(packet);
            // The payload segment starts after the six-byte header, so the feature id is read from
            // frame bytes 6 and 7, in BitConverter byte order.
            return BitConverter.ToUInt16(payload.Array, payload.Offset + FeatureOffset);
        }

        public static byte GetSupportResult(Packet packet)
        {
            var payload = GetPayload(packet);
            // Frame byte 8 holds the support byte: the payload starts at 6, plus SupportOffset 2.
            return payload.Array[payload.Offset + SupportOffset];
        }

        private static ArraySegment<byte> GetPayload(Packet packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }
            if (packet.Type != PacketType.FeatureQueryResponse)
            {
                throw new ArgumentException("Unexpected packet type found in the validation");
            }

            return packet.GetPayload();
        }
    }
}
