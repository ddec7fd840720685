namespace PrivaZo.ControllerTools.FileOperations
{
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// Formatter that constructs the packet used to close a file.
  /// </summary>
  [System.CLSCompliant(false)]
  public class CloseFormatter : PacketFormatter
  {
    /// <summary>
    /// Creates the request packet header.
    /// </summary>
    /// <param name="address">The packet destination address.</param>
    public override void CreatePacket(byte address)
    {
      // Every request built here starts from a fresh Packet, so calling CreatePacket again
      // discards anything appended before. CompletePacket must follow, because it appends the
      // payload and applies the CRC last.
      Packet = new Packet(PacketType.FileOperation);
      Packet.InitializeHeader(address);
    }

    /// <summary>
    /// Formats the packet into an array that is ready for transmission.
    /// </summary>
    public override void CompletePacket()
    {
      // Set the file operation type.
      Packet.Append((byte)FileOperation.CloseFile);

      // No channel
      Packet.Append((byte)0);

      // Update the packet length.
      Packet.UpdateLength();

      // Calculate the CRC.
      PacketCrc.ApplyCrc(Packet);
    }
  }
}
