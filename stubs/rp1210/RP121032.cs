// Stand-in for the rp1210 wrapper of an RP1210 J1939 data link adapter, which can't be had here.
// No adapter is installed on this machine: ScanForDrivers finds no driver, and a client can't
// connect. The J1939 message layout (EncodeJ1939Message / DecodeJ1939Message) is the RP1210 one.
using System;
using System.Collections.Generic;
using System.Text;

namespace rp1210
{
    public enum RP1210_Returns : short
    {
        NoErrors = 0,
        ERR_CLIENT_DISCONNECTED = 151,
    }

    public enum RP1210_Commands : short
    {
        RP1210_Set_All_Filters_States_to_Discard = 14,
        RP1210_Set_Message_Filtering_For_J1939 = 4,
        RP1210_Protect_J1939_Address = 19,
    }

    public class J1939Message
    {
        public ushort PGN;
        public byte Priority;
        public short SourceAddress;
        public short DestinationAddress;
        public ushort dataLength;
        public byte[] data;
    }

    public class DriverInfo
    {
        public int TimestampWeight = 1;
    }

    public class RP121032 : IDisposable
    {
        private const string NotConnected = "No RP1210 adapter is installed on this machine";

        public RP121032(string driverName)
        {
            DriverInfo = new DriverInfo();
        }

        public DriverInfo DriverInfo { get; private set; }

        /// <summary>
        /// The names of the RP1210 drivers installed: none here.
        /// </summary>
        public static List<string> ScanForDrivers()
        {
            return new List<string>();
        }

        public string RP1210_ClientConnect(short deviceId, StringBuilder protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs)
        {
            return NotConnected;
        }

        public string RP1210_SendCommand(RP1210_Commands command, StringBuilder clientCommand, short clientCommandSize)
        {
            return NotConnected;
        }

        public RP1210_Returns RP1210_SendMessage(byte[] clientMessage, short messageSize, short notifyStatusOnTx, short blockOnSend)
        {
            return RP1210_Returns.ERR_CLIENT_DISCONNECTED;
        }

        public byte[] RP1210_ReadMessage(short blockOnRead)
        {
            return null;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// PGN (3 bytes, low first), priority, source, destination, then the data.
        /// </summary>
        public static byte[] EncodeJ1939Message(J1939Message message)
        {
            var encoded = new byte[6 + message.dataLength];
            encoded[0] = (byte)message.PGN;
            encoded[1] = (byte)(message.PGN >> 8);
            encoded[2] = 0;
            encoded[3] = (byte)(message.Priority & 0x07);
            encoded[4] = (byte)message.SourceAddress;
            encoded[5] = (byte)message.DestinationAddress;
            Array.Copy(message.data, 0, encoded, 6, message.dataLength);
            return encoded;
        }

        /// <summary>
        /// A received message: a 4-byte time stamp, then the sent layout.
        /// </summary>
        public static J1939Message DecodeJ1939Message(byte[] received)
        {
            var message = new J1939Message
            {
                PGN = (ushort)(received[4] | (received[5] << 8)),
                Priority = (byte)(received[7] & 0x07),
                SourceAddress = received[8],
                DestinationAddress = received[9],
                dataLength = (ushort)(received.Length - 10)
            };
            message.data = new byte[message.dataLength];
            Array.Copy(received, 10, message.data, 0, message.dataLength);
            return message;
        }
    }
}
