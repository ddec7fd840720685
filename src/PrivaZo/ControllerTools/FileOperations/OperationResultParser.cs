namespace PrivaZo.ControllerTools.FileOperations
{
  using System;
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// <para>Parses the incoming operation result packet.</para>
  /// <para>
  /// The incoming packet consists of the standard packet header information, followed by  
  /// the single-byte result flag.
  /// </para>
  /// </summary>
  [System.CLSCompliant(false)]
  public static class OperationResultParser
  {
    /// <summary>
    /// The byte offset of the operation result.
    /// </summary>
    public const int OperationResultOffset = 0;

    /// <summary>
    /// The size of the operation result.
    /// </summary>
    public const int OperationResultSize = 1;

    /// <summary>
    /// Gets the operation result code contained in the packet.
    /// </summary>
    /// <param name="packet">The device's received packet.</param>
    /// <returns></returns>
    public static byte GetResult(Packet packet)
    {
      // A null packet or a type other than 21 throws before any byte is read.
      ConfirmPacketType(packet);

      ArraySegment<byte> data = packet.GetCompletePortion();

      // The result is read at index 6 of the complete portion, which, unlike
      // DirectoryListingParser, is an absolute position within the frame rather than a payload
      // offset.
      return (byte)data.Array[data.Offset + 6];
    }

    /// <summary>
    /// <para>Verifies the incoming packet type is the expected one for the operation.</para>
    /// </summary>
    /// <param name="packet">The packet to evaluate.</param>
    /// <exception cref="ArgumentNullException"><paramref name="packet"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="packet"/> specifies a packet of the incorrect type for evaluation.</exception>
    private static void ConfirmPacketType(Packet packet)
    {
      // Confirm the packet is not null.
      if (null == packet)
      {
        // This mirrors the validation in DirectoryListingParser, so both parsers reject the same
        // inputs.
        throw new ArgumentNullException("packet");
      }

      // Confirm the file operation response packet type.
      if (21 != packet.Type)
      {
        // Only type 21 is checked. Type 23 and 25 responses, which FileService accepts, would
        // throw here.
        throw new ArgumentException("Unexpected packet type found in the validation");
      }
    }
  }
}
