namespace PrivaZo.ControllerTools.FileOperations
{
  using System;
  using System.Text;
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// Formatter that constructs the packet used to open and read the contents of a file.
  /// </summary>
  [System.CLSCompliant(false)]
  public class OpenReadFormatter : PacketFormatter
  {
    /// <summary>
    /// Gets the name of the file. [Required]
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Creates the request packet header.
    /// </summary>
    /// <param name="address">The packet destination address.</param>
    public override void CreatePacket(byte address)
    {
      // The open-read request uses the same header value, 20, as the open-write request.
      Packet = new Packet(PacketType.FileOperation);
      Packet.InitializeHeader(address);
    }

    /// <summary>
    /// Formats the packet into an array that is ready for transmission.
    /// </summary>
    public override void CompletePacket()
    {
      // The filler and the layout are the same as in OpenWriteFormatter. Only the operation code
      // differs.
      byte[] length = new byte[7] { (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF };

      // Set the file operation type.
      Packet.Append((byte)FileOperation.OpenFileRead);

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
