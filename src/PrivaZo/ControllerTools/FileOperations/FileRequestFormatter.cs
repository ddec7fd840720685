namespace PrivaZo.ControllerTools.FileOperations
{
  using PrivaZo.ControllerTools.Common.Device;

  /// <summary>
  /// General-purpose file operation request formatter.
  /// </summary>
  /// <remarks>
  /// The file operation requests are formatted in the following manner:
  /// <para>
  /// The first byte of the packet payload is the operation type code.
  /// The second byte if the file index (zero/unused in file list requests).
  /// </para>
  /// </remarks>
  [System.CLSCompliant(false)]
  public abstract class FileRequestFormatter : PacketFormatter
  {
    /// <summary>
    /// The byte location of the operation type code.
    /// </summary>
    public const int OperationOffset = 0;

    /// <summary>
    /// The payload size of the operation offset.
    /// </summary>
    public const int OperationSize = 1;

    /// <summary>
    /// The byte location of the operation target index.
    /// </summary>
    public const int IndexOffset = 1;

    /// <summary>
    /// The payload size of the optional index.
    /// </summary>
    public const int IndexSize = 1;

    /// <summary>
    /// Creates the request packet header.
    /// </summary>
    /// <param name="address">The packet destination address.</param>
    public override void CreatePacket(byte address)
    {
      // The value 20 passed to Packet is shared with the close, open and remove requests. The read
      // request uses 24 and the write request uses 22.
      Packet = new Packet(PacketType.FileOperation);
      Packet.InitializeHeader(address);
    }

    /// <summary>
    /// Sets the file Operation type code in the packet.
    /// </summary>
    /// <param name="operation">The file operation to perform.</param>
    protected void SetOperationType(FileOperation operation)
    {
      // The length is refreshed right after the append, so the packet stays consistent even if
      // nothing more is appended.
      this.Packet.Append((byte)operation);
      this.Packet.UpdateLength();
    }
  }
}
