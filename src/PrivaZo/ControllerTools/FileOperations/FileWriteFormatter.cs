namespace PrivaZo.ControllerTools.FileOperations
{
  using System;
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// Formatter that constructs the packet used to write a region of the opened file.
  /// </summary>
  [System.CLSCompliant(false)]
  public class FileWriteFormatter : PacketFormatter
  {
    /// <summary>
    /// A properly-sized chunk of file data to be sent to the device.
    /// </summary>
    private byte[] _data;

    /// <summary>
    /// Creates the request packet header.
    /// </summary>
    /// <param name="address">The packet destination address.</param>
    public override void CreatePacket(byte address)
    {
      // The write request uses 22.
      Packet = new Packet(PacketType.FileWrite);
      Packet.InitializeHeader(address);
    }

    /// <summary>
    /// Sets the file data byte array for the packet.
    /// </summary>
    /// <param name="data">The array of file data block. Length should be less that the target
    /// platforms max packet size and non-zero.</param>
    public void SetData(byte[] data)
    {
      this._data = data;
    }

    /// <summary>
    /// Formats the packet into an array that is ready for transmission.
    /// </summary>
    public override void CompletePacket()
    {
      // Four 0xFF bytes fill the length field, and the data block follows after them.
      byte[] length = new byte[4] { (byte)0xFF, (byte)0xFF, (byte)0xFF, (byte)0xFF };

      Packet.Append((byte)0); // file index

      Packet.Append(length);

      // SetData must be called before this. The block goes into the packet as it was passed in, so
      // its length alone sets how many data bytes are sent.
      Packet.Append(this._data);

      // Update the packet length.
      Packet.UpdateLength();

      // Calculate the CRC.
      PacketCrc.ApplyCrc(Packet);
    }
  }
}
