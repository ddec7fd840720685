namespace PrivaZo.ControllerTools.FileOperations
{
  /// <summary>
  /// A class containing the records of a file contained on the device.
  /// </summary>
  [System.CLSCompliant(false)]
  public class ControllerFileInformation
  {
    /// <summary>
    /// Gets or sets the name used to store the file.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the size of the file.
    /// </summary>
    public uint Size { get; set; }

    /// <summary>
    /// Gets or sets the date of the file. 
    /// </summary>
    public ushort Date { get; set; }

    /// <summary>
    /// Gets or sets the time of the file.
    /// </summary>
    public ushort Time { get; set; }
  }
}
