/*
 * Holds one entry decoded from a parameter read reply: the ID, the result code, the value length
 * and a copy of the value bytes. ParameterReadParser sets the three header fields first and then
 * calls AddValue.
 */
using System;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Device
{
    public class ParameterReadResultFragment
    {
        public ParameterReadResultFragment()
        {
            this.ParameterId = null;
            this.ResultCode = null;
            this.ValueLength = null;
            this.Value = null;
        }

        public ushort? ParameterId { get; set; }

        public byte? ResultCode { get; set; }

        public byte? ValueLength { get; set; }

        public byte[] Value { get; set; }

        public void AddValue(ArraySegment<byte> array)
        {
            // Verify the lengths
            if ((byte)array.Count != this.ValueLength)
            {
                throw new InvalidOperationException("buffer incorrectly sized. Expected the bytes to have matching length");
            }

            // Allocate the byte array
            this.Value = new byte[array.Count];

            // Copy the data items
            Array.Copy(array.Array, array.Offset, this.Value, 0, array.Count);
        }
    }
}
