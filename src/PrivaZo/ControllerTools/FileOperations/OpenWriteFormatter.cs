namespace PrivaZo.ControllerTools.FileOperations
{
  using System;
  using System.Text;
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// Formatter that constructs the packet used to open and write to the a file.
  /// </summary>
  [System.CLSCompliant(false)]
  public class OpenWriteFormatter : PacketFormatter
  {
    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Creates the request packet header.
    /// </summary>
    /// <param name="address">The packet destination address.</param>
    public override void CreatePacket(byte address)
    {
      // The same header value, 20, is used by the close, open-read and remove requests.
      Packet = new Packet(PacketType.FileOperation);
      Packet.InitializeHeader(address);
    }

    /// <summary>
    /// Formats the packet into an array that is ready for transmission.
    /// </summary>
    public override void CompletePacket()
    {
      // Seven 0xFF filler bytes sit between the index and the file name. The read and remove
      // requests use the same layout.
      byte[] length = new byte[7] { (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF };

      // Set the file operation type.
      Packet.Append((byte)FileOperation.OpenFileWrite);

      // Set the file index
      Packet.Append((byte)0);

      // The name starts 9 bytes into the payload: 1 operation byte, 1 index byte and 7 filler
      // bytes.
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
