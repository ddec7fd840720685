using System;
using System.Text;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// One frame of the controller protocol, built up in place or filled from received bytes.
    /// </summary>
    /// <remarks>
    /// A frame is laid out as follows, multi-byte fields in the BitConverter byte order:
    /// <para>byte 0: PacketId0 (0x50), byte 1: PacketId1 (0x5A)</para>
    /// <para>byte 2: the address (the destination on requests, the source on replies)</para>
    /// <para>byte 3: the type (a PacketType code)</para>
    /// <para>bytes 4-5: the payload length (16 bit); the header and the CRC are not counted</para>
    /// <para>then the payload, then the CRC-32 (reflected, polynomial 0xEDB88320, seeded with
    /// 0xFFFFFFFF) over the header and the payload, appended after UpdateLength.</para>
    /// </remarks>
    public class Packet
    {
        public const byte PacketId0 = 0x50;
        public const byte PacketId1 = 0x5A;

        public const int AddressOffset = 2;
        public const int TypeOffset = 3;
        public const int LengthOffset = 4;
        public const int HeaderSize = 6;
        public const int CrcSize = 4;

        /// <summary>
        /// Receivers buffer at most 3999 bytes, so no frame may be longer.
        /// </summary>
        public const int MaximumPacketLength = 3999;

        /// <summary>
        /// Address used by InitializeHeader() when no destination is given: every device on the bus.
        /// </summary>
        public const byte BroadcastAddress = 0xFF;

        private readonly byte[] _data;
        private readonly byte _type;
        private int _count;

        public Packet(byte type) : this(type, MaximumPacketLength)
        {
        }

        public Packet(byte type, int maximumLength)
        {
            _type = type;
            _data = new byte[maximumLength];
        }

        /// <summary>
        /// The type from the header, or the type given at construction while there is no header.
        /// </summary>
        public byte Type
        {
            get { return _count > TypeOffset ? _data[TypeOffset] : _type; }
        }

        public byte SourceAddress
        {
            get { return _data[AddressOffset]; }
        }

        /// <summary>
        /// True when the bytes hold a valid header, the whole frame and a matching CRC.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                ushort length;
                if (_count < HeaderSize || !Validate(_data, out length) || _count < length)
                {
                    return false;
                }

                var received = BitConverter.ToUInt32(_data, length - CrcSize);
                var bytes = _data;
                return received == crc32.calculate_crc32(0xFFFFFFFF, ref bytes, 0, length - CrcSize);
            }
        }

        public void InitializeHeader()
        {
            InitializeHeader(BroadcastAddress);
        }

        public void InitializeHeader(byte address)
        {
            _count = 0;
            Append(PacketId0);
            Append(PacketId1);
            Append(address);
            Append(_type);
            Append(BitConverter.GetBytes((ushort)0));
        }

        public void Append(byte value)
        {
            if (_count >= _data.Length)
            {
                throw new InsufficientMemoryException("Not enough room in the packet for the data.");
            }

            _data[_count++] = value;
        }

        public void Append(byte[] values)
        {
            if (_count + values.Length > _data.Length)
            {
                throw new InsufficientMemoryException("Not enough room in the packet for the data.");
            }

            Array.Copy(values, 0, _data, _count, values.Length);
            _count += values.Length;
        }

        public void Append(uint value)
        {
            Append(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Writes the number of bytes after the header into the length field.
        /// </summary>
        public void UpdateLength()
        {
            var length = BitConverter.GetBytes((ushort)(_count - HeaderSize));
            _data[LengthOffset] = length[0];
            _data[LengthOffset + 1] = length[1];
        }

        /// <summary>
        /// Replaces the contents with one received frame.
        /// </summary>
        public void SetData(byte[] data)
        {
            _count = 0;
            Append(data);
        }

        /// <summary>
        /// Every byte of the frame written so far, from offset 0.
        /// </summary>
        public ArraySegment<byte> GetCompletePortion()
        {
            return new ArraySegment<byte>(_data, 0, _count);
        }

        /// <summary>
        /// The payload as the length field gives it, without the header and the CRC.
        /// </summary>
        public ArraySegment<byte> GetPayload()
        {
            if (_count < HeaderSize)
            {
                return new ArraySegment<byte>(_data, 0, 0);
            }

            var length = Math.Min(BitConverter.ToUInt16(_data, LengthOffset), _count - HeaderSize);
            return new ArraySegment<byte>(_data, HeaderSize, length);
        }

        /// <summary>
        /// Checks the identifier bytes of a header and gives the length of the whole frame,
        /// CRC included. A frame longer than MaximumPacketLength is refused.
        /// </summary>
        public static bool Validate(byte[] header, out ushort length)
        {
            length = 0;
            if (header == null || header.Length < HeaderSize || header[0] != PacketId0 || header[1] != PacketId1)
            {
                return false;
            }

            var total = HeaderSize + BitConverter.ToUInt16(header, LengthOffset) + CrcSize;
            if (total > MaximumPacketLength)
            {
                return false;
            }

            length = (ushort)total;
            return true;
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            for (var i = 0; i < _count; i++)
            {
                text.Append(_data[i].ToString("X2"));
                if (i < _count - 1)
                {
                    text.Append(' ');
                }
            }

            return text.ToString();
        }
    }
}
