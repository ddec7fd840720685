using System;
using rp1210;

namespace PrivaZo.ControllerTools.Communication
{
    internal class J1939
    {
        /// <summary>
        /// Length of a standard J1939 message
        /// </summary>
        public const short J1939StandardMessageLength = 8;

        /// <summary>
        /// J1939 Source address - our Service Tool or BID
        /// </summary>
        public const short ServiceToolSourceAddress = 0xF9;

        /// <summary>
        /// BAM/ J1939 Broadcast address
        /// </summary>
        public const short J1939GlobalAddress = 0xFF;

        /// <summary>
        /// J1939 Request message PGN (Parameter Group Number)
        /// </summary>
        public const ushort J1939RequestMessagePgn = 0xEA00;

        /// <summary>
        /// J1939 Claim Address PGN (Parameter Group Number)
        /// </summary>
        public const ushort J1939ClaimAddressMessagePgn = 0xEE00;

        /// <summary>
        /// J1939 EF00 PGN (Parameter Group Number)
        /// </summary>
        public const ushort J1939Ef00MessagePgn = 0xEF00;

        /// <summary>
        /// J1939 NAME data required by the DLA when setting up data filtering for J1939 addresses
        /// </summary>
        public static readonly byte[] J1939NameMessage = new byte[] { 0xF9, 0x00, 0x00, 0x60, 0x49, 0x00, 0x81, 0x00, 0x00, 0x00 };

        /// <summary>
        /// The parameters to filter the EF00 J1939 messages.
        /// </summary>
        /// <remarks>
        /// 0x01 - Filter on J1939 PGN
        /// 0x00 - Padding
        /// 0xEF - LSByte of PGN
        /// 0x00 - 2nd Byte - LSBs of the PGN
        /// 0x00 - 3rd Byte - MSBs of the PGN
        /// 0x00 - 4th Byte - ignored if 2nd and 3rd Byte are not set to WILDCARD
        /// 0x00 - 5th Byte - ignored if 2nd and 3rd Byte are not set to WILDCARD
        /// </remarks>
        public static readonly byte[] J1939PgnEF00FilterMessage = new byte[] { 0x01, 0x00, 0xEF, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// The parameters to filter the EE00 J1939 messages.
        /// </summary>
        /// <remarks>
        /// 0x01 - Filter on J1939 PGN
        /// 0x00 - Padding
        /// 0xEE - LSByte of PGN
        /// 0x00 - 2nd Byte - LSBs of the PGN
        /// 0x00 - 3rd Byte - MSBs of the PGN
        /// 0x00 - 4th Byte - ignored if 2nd and 3rd Byte are not set to WILDCARD
        /// 0x00 - 5th Byte - ignored if 2nd and 3rd Byte are not set to WILDCARD
        /// </remarks>
        public static readonly byte[] J1939PgnEE00FilterMessage = new byte[] { 0x01, 0x00, 0xEE, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Sends the global address claim request straight through the adapter passed in, without
        /// using a connection manager's lock.
        /// </summary>
        public static void transmit_claim_address_request_message(RP121032 J1939inst)
        {
            byte[] payloadData = GetClaimAddressRequest();

            J1939inst.RP1210_SendMessage(payloadData, (short)payloadData.Length, 0, 1);
        }

        /// <summary>
        /// Builds an encoded J1939 Request (PGN EA00) sent to the global address, asking every node
        /// to send its Address Claimed message (PGN EE00).
        /// </summary>
        public static byte[] GetClaimAddressRequest()
        {
            J1939Message message = new J1939Message();
            // The three bytes carry the requested PGN least significant byte first, so 0x00, 0xEE,
            // 0x00 asks for 0x00EE00.
            byte[] data = { 0x00, 0xEE, 0x00 };
            byte[]   payloadData;

            message.SourceAddress = J1939.ServiceToolSourceAddress;
            message.Priority = 6;
            message.DestinationAddress = J1939.J1939GlobalAddress;
            // Must match the length of data; the encoder is given both.
            message.dataLength = 3;
            message.data = data;
            message.PGN = J1939.J1939RequestMessagePgn;

            payloadData = RP121032.EncodeJ1939Message(message);
            return payloadData;
        }
    }
}
