namespace PrivaZo.ControllerTools.FileOperations
{
  /// <summary>
  ///   <para>Supplies optional arguments to the <see cref="FileService.WriteFile"/> method.</para>
  /// </summary>
  [System.CLSCompliant(false)]
  public class FileWriteArguments : FileOperationArguments
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FileWriteArguments"/> class.
    /// </summary>
    public FileWriteArguments()
    {
      // The operation tag ties these arguments to FileService.WriteFile.
      this.Operation = FileOperation.OpenFileWrite;
    }

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    /// <value>
    /// The name of the file.
    /// </value>
    public string FilePathOnDevice
    {
      // The device path is null until it is set.
      get { return (string)this.GetArgument("FilePathOnDevice"); }
      set { this.SetArgument("FilePathOnDevice", value); }
    }

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    /// <value>
    /// The name of the file.
    /// </value>
    public string FilePathOnHost
    {
      // The host path is null until it is set.
      get { return (string)this.GetArgument("FilePathOnHost"); }
      set { this.SetArgument("FilePathOnHost", value); }
    }
  }
}
