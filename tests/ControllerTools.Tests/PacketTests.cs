/*
 * Round-trips frames through the packet classes. Formatters build frames, and Receive copies their
 * bytes into a fresh ReceivedPacket. Validate is checked on the six-byte header, and the frame
 * must then be complete. Reply builds device-style replies for the parsers. Other tests use Reply
 * and Receive too, which is why both are internal.
 */
using System;
using System.Linq;
using PrivaZo.ControllerTools.Common.Device;
using Xunit;

namespace ControllerTools.Tests
{
    public class PacketTests
    {
        /// <summary>
        /// Only the used part of the buffer is copied. Validate reads the length from the first six
        /// bytes, and that length must equal the whole frame.
        /// </summary>
        internal static ReceivedPacket Receive(Packet sent)
        {
            var portion = sent.GetCompletePortion();
            var bytes = portion.Array.Take(portion.Count).ToArray();
            ushort length;
            Assert.True(Packet.Validate(bytes.Take(6).ToArray(), out length));
            Assert.Equal(bytes.Length, length);
            var received = new ReceivedPacket();
            received.Packet.SetData(bytes);
            return received;
        }

        /// <summary>
        /// The payload goes in before UpdateLength, and the CRC is applied last, so it is computed
        /// over the final bytes.
        /// </summary>
        internal static Packet Reply(byte type, params byte[] payload)
        {
            var packet = new Packet(type);
            packet.InitializeHeader(0);
            packet.Append(payload);
            packet.UpdateLength();
            PacketCrc.ApplyCrc(packet);
            return packet;
        }

        [Fact]
        public void FormattedFramesValidateAndGiveBackTypeAddressAndPayload()
        {
            var set = new ParameterSetFormatter();
            set.CreatePacket(3);
            set.Add(7, new byte[] { 0x10, 0x20 });
            set.CompletePacket();
            var received = Receive(set.Packet).Packet;
            Assert.True(received.IsComplete);
            Assert.Equal(PacketType.SetParameter, received.Type);
            Assert.Equal(3, received.SourceAddress);
            // Add(7, {0x10, 0x20}) gives 7, 0 for the id with its low byte first, then 2 for the
            // data length, then the data.
            Assert.Equal(new byte[] { 7, 0, 2, 0x10, 0x20 }, received.GetPayload().ToArray());

            var reboot = new RebootPacketFormatter();
            reboot.CreatePacket(1);
            reboot.CompletePacket();
            // The reboot frame fills MaxPacketLength even though its payload is empty.
            Assert.Equal(RebootPacketFormatter.MaxPacketLength, reboot.Packet.GetCompletePortion().Count);
            Assert.True(Receive(reboot.Packet).Packet.IsComplete);
            Assert.Equal(0, reboot.Packet.GetPayload().Count);
        }

        [Fact]
        public void ChangedByteFailsTheCrcAndBadHeadersAreRefused()
        {
            var read = new ParameterReadFormatter();
            read.CreatePacket(0);
            read.Add(12);
            read.CompletePacket();
            var bytes = read.Packet.GetCompletePortion().ToArray();
            // Flipping the lowest bit of one byte must make the frame fail its CRC check.
            bytes[7] ^= 0x01;
            var packet = new Packet(0);
            packet.SetData(bytes);
            Assert.False(packet.IsComplete);

            ushort length;
            // Validate refuses a header whose first byte is zero, and one whose length field in
            // bytes 4 and 5 declares 4000.
            Assert.False(Packet.Validate(new byte[] { 0x00, bytes[1], 0, 0, 0, 0 }, out length));
            var tooLong = BitConverter.GetBytes((ushort)4000);
            Assert.False(Packet.Validate(new[] { bytes[0], bytes[1], (byte)0, (byte)0, tooLong[0], tooLong[1] }, out length));
        }

        [Fact]
        public void ParsersReadTheirReplies()
        {
            // Two read results, then an entry whose value is cut short.
            var readReply = Reply(PacketType.ReadParameterResult, 1, 0, 0, 2, 0xE8, 0x03, 2, 0, 2, 0, 4, 0, 0, 4, 1);
            // Each parser reports where it stopped through stopped; the same variable is passed to
            // the second parser.
            var stopped = 0;
            var reads = ParameterReadParser.GetParameterResults(readReply, ref stopped);
            Assert.Equal(new ushort?[] { 1, 2 }, reads.Select(r => r.ParameterId));
            Assert.Equal(new byte[] { 0xE8, 0x03 }, reads[0].Value);
            Assert.Equal((byte)ParameterResultCode.InvalidParameter, reads[1].ResultCode);
            Assert.Equal(10, stopped);

            var setReply = Reply(PacketType.SetParameterResult, 1, 0, 0, 2, 0, 3, 9);
            var sets = ParameterSetParser.GetParameterResults(setReply, ref stopped);
            Assert.Equal((byte)ParameterResultCode.OutOfRange, sets[1].ResultCode);
            Assert.Equal(6, stopped);

            Assert.Equal(EraseSectorResultCode.Failed, SectorEraseResultParser.GetResult(Reply(PacketType.SectorEraseResponse, 1)));
            Assert.Equal((byte)ProgramDoneResultCode.CrcFailed, ProgrammingDoneResponseParser.GetResultCode(Reply(PacketType.ProgramDoneResponse, 1)));
            // Passing a frame of another type to this parser throws ArgumentException.
            Assert.Throws<ArgumentException>(() => ProgrammingDoneResponseParser.GetResultCode(setReply));
        }

        [Fact]
        public void PacketTypeNamesItsCodes()
        {
            Assert.Equal("DebugMessage", PacketType.GetPacketTypeString(0x25));
            // An unknown code gives an empty string, not null.
            Assert.Equal(string.Empty, PacketType.GetPacketTypeString(0xEE));
        }
    }
}
