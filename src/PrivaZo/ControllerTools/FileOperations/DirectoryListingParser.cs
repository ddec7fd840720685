namespace PrivaZo.ControllerTools.FileOperations
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// <para>Parses the incoming directory listing packet.</para>
  /// <para>
  /// The incoming packet consists of the standard packet header information, followed by  
  /// the single-byte result flag, zero or more detailed file entries, and a compulsory
  /// null-terminator. The layout of the detailed file entry is as follows:
  /// </para>
  /// <para>
  /// - 1 byte - File Name (null-terminated)<br />
  /// - 4 bytes - File Size (big endian)<br />
  /// - 2 bytes - File modification date (big endian)<br />
  /// - 2 bytes - File modification time (big endian)<br />
  /// </para>
  /// <para>
  /// The parser will also assume that the minimum layout will be the 1-byte operation result  
  /// followed by the null terminator. If a packet of only two bytes of data length is specified, 
  /// there will be an empty directory listing returned.
  /// </para>
  /// </summary>
  [System.CLSCompliant(false)]
  public static class DirectoryListingParser
  {
    /// <summary>
    /// The payload byte offset of the operation result.
    /// </summary>
    public const int OperationResultOffset = 0;

    /// <summary>
    /// The payload size of the operation result.
    /// </summary>
    public const int OperationResultSize = 1;

    /// <summary>
    /// The payload byte offset of the first file-name character.
    /// </summary>
    public const int OperationFileNameOffset = 9;

    /// <summary>
    /// The byte offset from the end of the filename to the file size.
    /// </summary>
    private const int FileInfoSizeOffset = 1;

    /// <summary>
    /// The byte offset from the end of the filename to the file date.
    /// </summary>
    private const int FileInfoDateOffset = 5;

    /// <summary>
    /// The byte offset from the end of the filename to the file time.
    /// </summary>
    private const int FileInfoTimeOffset = 7;

    /// <summary>
    /// The total size of the attribute block.
    /// </summary>
    private const int FileAttributesSize = 9;

    /// <summary>
    /// Gets the operation result code contained in the packet.
    /// </summary>
    /// <param name="packet">The devices received packet.</param>
    /// <returns></returns>
    public static byte GetResultCode(Packet packet)
    {
      ConfirmPacketType(packet);

      // The first payload byte is the operation result. An empty payload would make this index
      // throw.
      return ((IList<byte>)packet.GetPayload())[0];
    }

    /// <summary>
    /// <para>Gets the directory contents, as an <see cref="IList{T}"/> of <see cref="ControllerFileInformation"/>.</para>
    /// <para>If a <see langword="null"/> is passed in, <see langword="null"/> is returned.</para>
    /// </summary>
    /// <param name="packet">The packet to parse.</param>
    /// <returns>The list of items in the devices current directory.</returns>
    /// <exception cref="System.ArgumentException">
    /// <para>packet - specifies a packet of a non-file-operation  type.</para>
    /// </exception>
    public static IList<ControllerFileInformation> GetDirectoryListing(Packet packet)
    {
      // Null is returned for a null packet, for a result other than Success or
      // FileListingNotComplete, and for a payload too short to hold one entry. An empty list means
      // the payload was long enough but no complete entry could be parsed.
      List<ControllerFileInformation> directoryListing = null;

      int startIndex = 0;
      int endIndex = 0;
      int fileNameLength = 0;

      ControllerFileInformation currentEntry = null;

      // Confirm the packet is not null.
      if (null == packet || ((((int)FileOperationResultCode.Success) != DirectoryListingParser.GetResultCode(packet)) && (((int)FileOperationResultCode.FileListingNotComplete) != DirectoryListingParser.GetResultCode(packet))))
      {
        // The wrong packet type or parameter, return null.
        return null;
      }

      // GetResultCode above calls ConfirmPacketType, so a packet whose type is not 21 throws
      // ArgumentException here rather than returning null.
      ArraySegment<byte> payload = packet.GetPayload();

      // Bail out if the payload length does not include at least one byte for the oepration result
      // and the full attribute block.
      if (payload.Count <= DirectoryListingParser.FileAttributesSize)
      {
        // With 9 attribute bytes, a payload of 9 bytes or fewer is treated as holding no entry.
        return null;
      }

      // Create the directory info list.
      directoryListing = new List<ControllerFileInformation>();

      // Set the parsing offsets.
      startIndex = payload.Offset + DirectoryListingParser.FileAttributesSize;
      // The parsing indexes are absolute positions into payload.Array, not offsets within the
      // segment, so they include payload.Offset.
      endIndex = payload.Offset + payload.Count;

      // Parse each file entry, starting at the payload offset and ending at the last byte in the available payload data.
      while (startIndex < endIndex)
      {
        // Determine the filename length.
        fileNameLength = Array.IndexOf(payload.Array, (byte)0, startIndex) - startIndex;

        // Confirm there is enough space for:
        // 1 byte of filename,
        // 1 byte of the filename null terminator,
        // FileAttributesSize bytes for the file attributes.
        if (0 > fileNameLength || (startIndex + fileNameLength + DirectoryListingParser.FileAttributesSize) > endIndex)
        {
          // A missing terminator or a truncated attribute block ends the parse. Entries already
          // read are kept and the rest is dropped silently.
          break;
        }

        // Create a new file info entry.
        currentEntry = new ControllerFileInformation();

        // Parse the file name.
        currentEntry.Name = Encoding.ASCII.GetString(payload.Array, startIndex, fileNameLength);
        // startIndex now points at the name's null terminator, which is why the attribute offsets
        // start at 1. For example, the name "AB" at index 9 puts the size at 12, the date at 16,
        // the time at 18, and the next entry at 20.
        startIndex += fileNameLength;

        // Parse the remaining attributes.
        currentEntry.Size = BitConverter.ToUInt32(payload.Array, startIndex + DirectoryListingParser.FileInfoSizeOffset);
        // BitConverter reads in host byte order, which is little-endian on the usual .NET
        // platforms, whatever the summary says about the wire layout.
        currentEntry.Date = BitConverter.ToUInt16(payload.Array, startIndex + DirectoryListingParser.FileInfoDateOffset);
        currentEntry.Time = BitConverter.ToUInt16(payload.Array, startIndex + DirectoryListingParser.FileInfoTimeOffset);

        // Move past the null terminator and the attribute data.
        startIndex += DirectoryListingParser.FileAttributesSize;

        // Add the completed entry to the list.
        directoryListing.Add(currentEntry);
      }

      return directoryListing;
    }

    /// <summary>
    /// <para>Verifies the incoming packet type is the expected one for the operation.</para>
    /// </summary>
    /// <param name="packet">The packet to evaluate.</param>
    /// <exception cref="ArgumentNullException"><paramref name="packet"/> is null</exception>
    /// <exception cref="ArgumentException"><paramref name="packet"/> specifies a packet of the incorrect type for evaluation.</exception>
    private static void ConfirmPacketType(Packet packet)
    {
      if (null == packet)
      {
        throw new ArgumentNullException("packet");
      }

      // 21 is the only response type accepted as a file-operation result here.
      if (21 != packet.Type)
      {
        throw new ArgumentException("Unexpected packet type found in the validation");
      }
    }
  }
}
