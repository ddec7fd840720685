using System;
using System.Text;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Reads the fields of a DeviceInfoResponse payload. Older controllers send a shorter
    /// payload, so every field is read only when the payload reaches it.
    /// </summary>
    /// <remarks>
    /// Payload layout: serial number (16 bytes, ASCII, zero padded), hardware revision (1 byte),
    /// platform id (4 bytes), software part number (4 bytes), software version (4 bytes),
    /// device name (16 bytes, ASCII, zero padded).
    /// </remarks>
    public static class DeviceInfoUnpacker
    {
        public const int SerialNumberOffset = 0;
        public const int SerialNumberSize = 16;
        public const int HardwareRevisionOffset = 16;
        public const int PlatformIdOffset = 17;
        public const int SoftwarePartNumberOffset = 21;
        public const int SoftwareVersionOffset = 25;
        public const int DeviceNameOffset = 29;
        public const int DeviceNameSize = 16;

        public static string GetSerialNumber(Packet packet)
        {
            var field = GetField(packet, SerialNumberOffset, SerialNumberSize);
            return field == null ? null : Encoding.ASCII.GetString(field).TrimEnd('\0');
        }

        public static byte? GetHardwareRevision(Packet packet)
        {
            var field = GetField(packet, HardwareRevisionOffset, 1);
            return field == null ? (byte?)null : field[0];
        }

        public static uint? GetPlatformId(Packet packet)
        {
            return GetUInt32(packet, PlatformIdOffset);
        }

        public static uint? GetSoftwarePartNumber(Packet packet)
        {
            return GetUInt32(packet, SoftwarePartNumberOffset);
        }

        public static uint? GetSoftwareVersion(Packet packet)
        {
            return GetUInt32(packet, SoftwareVersionOffset);
        }

        public static byte[] GetDeviceName(Packet packet)
        {
            return GetField(packet, DeviceNameOffset, DeviceNameSize);
        }

        private static uint? GetUInt32(Packet packet, int offset)
        {
            var field = GetField(packet, offset, 4);
            return field == null ? (uint?)null : BitConverter.ToUInt32(field, 0);
        }

        private static byte[] GetField(Packet packet, int offset, int size)
        {
            if (packet.Type != PacketType.DeviceInfoResponse)
            {
                throw new ArgumentException("Unexpected packet type found in the validation");
            }

            var payload = packet.GetPayload();
            if (payload.Count < offset + size)
            {
                return null;
            }

            var field = new byte[size];
            Array.Copy(payload.Array, payload.Offset + offset, field, 0, size);
            return field;
        }
    }
}
