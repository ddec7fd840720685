namespace PrivaZo.ControllerTools.FileOperations
{
  using System;
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// Formatter that constructs the packet used to read a region of the opened file.
  /// </summary>
  [System.CLSCompliant(false)]
  public class FileReadFormatter : PacketFormatter
  {
    /// <summary>
    /// Gets or sets the read offset.
    /// </summary>
    public uint Offset { get; set; }

    /// <summary>
    /// Gets or sets the read length. A value of 4,294,967,295 should be used for full-file reads.
    /// </summary>
    public uint Length { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileReadFormatter"/> class.
    /// </summary>
    public FileReadFormatter()
      : base()
    {
      // Both fields default to UInt32.MaxValue, and FileService never changes them, so every read
      // request carries the same values.
      this.Offset = UInt32.MaxValue;
      this.Length = UInt32.MaxValue;
    }

    /// <summary>
    /// Creates the request packet header.
    /// </summary>
    /// <param name="address">The packet destination address.</param>
    public override void CreatePacket(byte address)
    {
      // The read request uses 24 where most other requests here use 20.
      Packet = new Packet(PacketType.FileRead);
      Packet.InitializeHeader(address);
    }

    /// <summary>
    /// Formats the packet into an array that is ready for transmission.
    /// </summary>
    public override void CompletePacket()
    {
      // No operation-type byte is written, unlike the open, close and remove requests.
      Packet.Append((byte)0); // file index

      // BitConverter.GetBytes uses host byte order. The value here is all 0xFF bytes either way.
      Packet.Append(BitConverter.GetBytes(this.Offset));

      Packet.Append(BitConverter.GetBytes(this.Length));

      // Update the packet length.
      Packet.UpdateLength();

      // Calculate the CRC.
      PacketCrc.ApplyCrc(Packet);
    }
  }
}
