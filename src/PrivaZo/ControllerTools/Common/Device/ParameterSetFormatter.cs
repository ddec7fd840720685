using System;
using System.Linq;
using System.Text;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Builds a SetParameter request; each entry is a two-byte ID, a one-byte length, then that
    /// many value bytes.
    /// </summary>
    public class ParameterSetFormatter : PacketFormatter
    {
        public override void CreatePacket(byte address)
        {
            this.Packet = new Packet(PacketType.SetParameter);
            this.Packet.InitializeHeader(address);
        }

        public void Add(ushort parameterId, DateTime value)
        {
            // Append the parameter ID
            this.Packet.Append(BitConverter.GetBytes(parameterId));

            // Append the length which is always 7
            this.Packet.Append((byte)7);

            // Append the value using the byte representation used on the device
            var byteValue = new byte[7];
            // Only years 2000 to 2255 fit in the byte, and months are sent as 0 to 11. For
            // example, 2024-03-15 14:30:05 becomes 24, 2, 15, 14, 30, 5.
            byteValue[0] = (byte)(value.Year - 2000);
            byteValue[1] = (byte)(value.Month - 1);
            byteValue[2] = (byte)value.Day;
            byteValue[3] = (byte)value.Hour;
            byteValue[4] = (byte)value.Minute;
            byteValue[5] = (byte)value.Second;
            if (value.DayOfWeek == DayOfWeek.Sunday)
            {
                // The device counts the week from Monday as 0, so Sunday is the final day
                byteValue[6] = 6; 
            }
            else
            {
                // Monday (1) becomes 0 and Saturday (6) becomes 5.
                byteValue[6] = (byte)((int)value.DayOfWeek - 1);
            }
            this.Packet.Append(byteValue);

            // Update the length
            this.Packet.UpdateLength();
        }

        public void Add(ushort parameterId, byte[] dataBytes)
        {
            this.Packet.Append(BitConverter.GetBytes(parameterId));
            // The length travels in a single byte, so values over 255 bytes cannot be encoded.
            if (dataBytes.Length > byte.MaxValue)
            {
                throw new InsufficientMemoryException("Not enough room in the packet to fit the parameter data.");
            }
            this.Packet.Append((byte)dataBytes.Length);
            this.Packet.Append(dataBytes);
            this.Packet.UpdateLength();
        }

        /// <summary>
        /// The value bytes come from the parameter's own raw encoding.
        /// </summary>
        public void Add(ControllerParameter parameter)
        {
            // Append based on the parameter's raw version
            this.Add((ushort)parameter.Descriptor.Id, parameter.GetBytes());            
        }
    }
}
