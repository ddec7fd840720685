/*
 * Holds the one-byte codes that identify each packet kind, and maps a code back to its constant's
 * name. Every code constant carries the PacketTypeCode attribute, and GetPacketTypeString uses
 * that attribute to tell codes apart from other public fields when it scans the class by
 * reflection. The nested Type enum is built from a subset of these constants, so its members equal
 * the raw codes. Formatters pass a constant to the Packet constructor, and parsers compare
 * Packet.Type against one to confirm they were given the right reply.
 */
using System;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Device
{
    public static class PacketType
    {
        /// <summary>
        /// An acknowledge of a received frame; it carries no other information.
        /// </summary>
        [PacketTypeCode]
        public const byte Response = 0x01;

        /// <summary>
        /// Many replies use the request code plus one, such as Connect 0x02 and ConnectResponse
        /// 0x03. ProgramDone 0x0A and ProgramDoneResponse 0x12 do not follow this pattern, and the
        /// codes 0x0C to 0x0F, 0x11 and 0x13 are not assigned.
        /// </summary>
        [PacketTypeCode]
        public const byte Connect = 0x02;

        [PacketTypeCode]
        public const byte ConnectResponse = 0x03;

        [PacketTypeCode]
        public const byte SectorEraseRequest = 0x04;

        [PacketTypeCode]
        public const byte SectorEraseResponse = 0x05;

        [PacketTypeCode]
        public const byte DeviceInfoRequest = 0x06;

        [PacketTypeCode]
        public const byte DeviceInfoResponse = 0x07;

        [PacketTypeCode]
        public const byte ProgramDataRequest = 0x08;

        [PacketTypeCode]
        public const byte ProgramDataResponse = 0x09;

        [PacketTypeCode]
        public const byte ProgramDone = 0x0A;

        [PacketTypeCode]
        public const byte Disconnect = 0x0B;

        [PacketTypeCode]
        public const byte RebootRequest = 0x10;

        [PacketTypeCode]
        public const byte ProgramDoneResponse = 0x12;

        [PacketTypeCode]
        public const byte FileOperation = 0x14;

        [PacketTypeCode]
        public const byte FileOperationResponse = 0x15;

        [PacketTypeCode]
        public const byte FileWrite = 0x16;

        [PacketTypeCode]
        public const byte FileWriteResponse = 0x17;

        [PacketTypeCode]
        public const byte FileRead = 0x18;

        [PacketTypeCode]
        public const byte FileReadResponse = 0x19;

        [PacketTypeCode]
        public const byte FeatureQuery = 0x1A;

        [PacketTypeCode]
        public const byte FeatureQueryResponse = 0x1B;

        [PacketTypeCode]
        public const byte ParameterTransaction = 0x1C;

        [PacketTypeCode]
        public const byte ParameterTransactionResult = 0x1D;

        [PacketTypeCode]
        public const byte ReadParameter = 0x1E;

        [PacketTypeCode]
        public const byte ReadParameterResult = 0x1F;

        [PacketTypeCode]
        public const byte SetParameter = 0x20;

        [PacketTypeCode]
        public const byte SetParameterResult = 0x21;

        [PacketTypeCode]
        public const byte SpeedChangeRequest = 0x22;

        [PacketTypeCode]
        public const byte SpeedChangeResponse = 0x23;

        [PacketTypeCode]
        public const byte CanMessage = 0x24;

        [PacketTypeCode]
        public const byte DebugMessage = 0x25;

        /// <summary>
        /// The reply types that the reprogramming and slave connections filter on.
        /// </summary>
        public enum Type : byte
        {
            /// <summary>
            /// Each member is defined from the matching constant, so casting a received type byte
            /// to this enum keeps the same number.
            /// </summary>
            ConnectResponse = PacketType.ConnectResponse,
            SectorErasePacketResponse = PacketType.SectorEraseResponse,
            DeviceInfoResponse = PacketType.DeviceInfoResponse,
            ProgramDataResponse = PacketType.ProgramDataResponse,
            ProgramDoneResponse = PacketType.ProgramDoneResponse,
        }

        /// <summary>
        /// Returns the name of the attributed constant whose value equals typeCode, for example
        /// 0x1C gives "ParameterTransaction". It returns an empty string when no constant matches.
        /// </summary>
        public static string GetPacketTypeString(byte typeCode)
        {
            // GetFields returns the public fields, which include these constants. The attribute
            // check limits the scan to code constants, and GetRawConstantValue reads each one's
            // byte value.
            var result = typeof(PacketType).GetFields().FirstOrDefault(f => Attribute.IsDefined(f, typeof(PacketTypeCode)) && typeCode == ((byte)f.GetRawConstantValue()));
            if (result == null)
            {
                return string.Empty;
            }
            else
            {
                return result.Name;
            }
        }
    }

}
