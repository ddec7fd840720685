namespace PrivaZo.ControllerTools.FileOperations
{
  using System.Text;
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// Formatter that constructs the packet for requesting a file deletion.
  /// </summary>
  internal class RemoveFileRequestFormatter : PacketFormatter
  {

    /// <summary>
    /// Gets or sets the name of the file to remove.
    /// </summary>
    public string FileName { protected get; set; }

    /// <summary>
    /// Creates the request packet header.
    /// </summary>
    /// <param name="address">The packet destination address.</param>
    public override void CreatePacket(byte address)
    {
      // This uses the same header value, 20, as the other file-name requests.
      Packet = new Packet(PacketType.FileOperation);
      Packet.InitializeHeader(address);
    }

    /// <summary>
    /// Formats the packet into an array that is ready for transmission.
    /// </summary>
    public override void CompletePacket()
    {
      // The layout is the same as the open requests, with the operation code RemoveFile.
      byte[] length = new byte[7] { (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF };

      // Set the file operation type.
      Packet.Append((byte)FileOperation.RemoveFile);

      Packet.Append((byte)0); // file index

      // The filler keeps the file name at payload offset 9.
      Packet.Append(length);

      // Append the file name.
      Packet.Append(Encoding.ASCII.GetBytes(this.FileName));

      // Append the null string terminator.
      Packet.Append((byte)0);

      // Update the packet length.
      Packet.UpdateLength();

      // Calculate the CRC.
      PacketCrc.ApplyCrc(Packet);
    }
  }
}
