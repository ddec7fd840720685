using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Responsible for interpreting the response of a ParameterSet command
    /// </summary>
    public class ParameterSetParser
    {
        /// <summary>
        /// Reads three-byte entries (two-byte ID, one-byte result) from a SetParameterResult
        /// payload. stoppedIndex returns the offset of the first unread byte.
        /// </summary>
        public static IList<ParameterSetResultFragment> GetParameterResults(Packet packet, ref int stoppedIndex)
        {
            // Our resulting list
            var result = new List<ParameterSetResultFragment>();

            // Fetch our bytes
            var bytes = packet.GetPayload();
            
            // The maximum number of sets is bounded by the number of bytes
            var lastItem = false;
            // A tail shorter than three bytes stops the loop and is left unread.
            var index = 0;
            while (!lastItem)
            {
                // Figure out how many bytes we have left
                var remainingBytes = bytes.Count - index;

                // Check for the end
                if (remainingBytes <= 0)
                {
                    // Exit loop
                    lastItem = true;
                }
                else
                {
                    // Check if we have enough bytes to read a result fragment
                    if (remainingBytes >= 3)
                    {
                        // Grab the fragment
                        var fragment = new ParameterSetResultFragment();

                        // Get the parameter ID from the next set of bytes
                        var parameterId = BitConverter.ToUInt16(bytes.Array, bytes.Offset + index);
                        fragment.ParameterId = parameterId;

                        // Get the result code
                        var resultCode = bytes.Array[bytes.Offset + index + 2];
                        fragment.ResultCode = resultCode;

                        // Append this fragment
                        result.Add(fragment);

                        // Increment the index
                        index += 3;
                    }
                    else
                    {
                        // Tell the caller where we stopped so they can continue later
                        stoppedIndex = index;
                        // stoppedIndex points at the partial entry. With a 7-byte payload, two
                        // entries are read and stoppedIndex is 6.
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
            if (packet.Type != PacketType.SetParameterResult)
            {
                throw new ArgumentException("Unexpected packet type found in the validation");
            }
        }
    }
}
