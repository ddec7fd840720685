namespace PrivaZo.ControllerTools.FileOperations
{
  /// <summary>
  /// Formatter that constructs the packet for requesting a directory listing.
  /// </summary>
  [System.CLSCompliant(false)]
  public class DirectoryListRequestFormatter : FileRequestFormatter
  {
    /// <summary>
    /// Creates the request packet header.
    /// </summary>
    /// <param name="address">The packet destination address.</param>
    public override void CreatePacket(byte address)
    {
      // The base call creates the packet and the header. The operation byte can only be appended
      // after that.
      base.CreatePacket(address);

      // Set the file operation type.
      this.SetOperationType(FileOperation.DirectoryListing);
    }
  }
}
