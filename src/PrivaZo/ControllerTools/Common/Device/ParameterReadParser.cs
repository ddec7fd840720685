using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Responsible for interpreting the response of a ParameterRead command
    /// </summary>
    public class ParameterReadParser
    {
        /// <summary>
        /// Offsets and sizes within the complete portion that the feature and support getters below
        /// read.
        /// </summary>
        public const int FeatureOffset = 0;
        public const int FeatureSize = 2;
        public const int SupportOffset = 2;
        public const int SupportSize = 1;
        /// <summary>
        /// Reads the two-byte feature ID at the start of the complete portion.
        /// </summary>
        public static ushort GetRequestedFeature(Packet packet)
        {
            ConfirmPacketType(packet);
            var bytes = packet.GetCompletePortion();
            return BitConverter.ToUInt16(bytes.Array, bytes.Offset);
        }

        public static byte GetSupportResult(Packet packet)
        {
            ConfirmPacketType(packet);
            var bytes = packet.GetCompletePortion();
            return bytes.Array[bytes.Offset + SupportOffset];
        }

        /// <summary>
        /// Reads variable-length entries: two-byte ID, result byte, length byte, then the value. An
        /// entry is consumed only if its whole value is present.
        /// </summary>
        public static IList<ParameterReadResultFragment> GetParameterResults(Packet packet, ref int stoppedIndex)
        {
            // Our resulting list
            var result = new List<ParameterReadResultFragment>();

            // Fetch our bytes
            var bytes = packet.GetPayload();

            // The maximum number of sets is bounded by the number of bytes
            var lastItem = false;
            // On return, stoppedIndex is either the payload length or the start of an incomplete
            // entry.
            var index = 0;
            while (!lastItem)
            {
                // Figure out how many bytes we have left
                var remainingBytes = bytes.Count - index;

                // Check for the end
                if (remainingBytes == 0)
                {
                    // Exit loop
                    lastItem = true;
                }
                else
                {
                    // Check if we have enough bytes to read a result fragment
                    if (remainingBytes >= 4 && remainingBytes >= 4 + bytes.Array[bytes.Offset + index + 3])
                    {
                        // Grab the fragment
                        var fragment = new ParameterReadResultFragment();

                        // Get the parameter ID from the next set of bytes
                        var parameterId = BitConverter.ToUInt16(bytes.Array, bytes.Offset + index);
                        fragment.ParameterId = parameterId;
                        
                        // Get the result code
                        var resultCode = bytes.Array[bytes.Offset + index + 2];
                        fragment.ResultCode = resultCode;

                        // Get the value pieces
                        var valueLength = bytes.Array[bytes.Offset + index + 3];
                        fragment.ValueLength = valueLength;
                        
                        // The segment has exactly ValueLength bytes, so the length check in
                        // AddValue always passes here.
                        var valueBytes = new ArraySegment<byte>(bytes.Array, bytes.Offset + index + 4, fragment.ValueLength.Value);
                        fragment.AddValue(valueBytes);

                        // Append this fragment
                        result.Add(fragment);

                        // Increment the index
                        index += (4 + fragment.ValueLength.Value);
                    }
                    else
                    {
                        // Tell the caller where we stopped so they can continue later
                        stoppedIndex = index;
                        break;
                    }
                }
            }

            // Check if we processed all the bytes
            if (lastItem == true)
            {
                // Tell the caller where we stopped so they can continue later
                stoppedIndex = bytes.Count;
            }

            // Done
            return result;
        }

        /// <summary>
        /// Confirms that the packet is correct for this type of parser
        /// </summary>
        /// <param name="packet"></param>
        private static void ConfirmPacketType(Packet packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }
            if (packet.Type != PacketType.ReadParameterResult)
            {
                throw new ArgumentException("Unexpected packet type found in the validation");
            }
        }
    }
}
