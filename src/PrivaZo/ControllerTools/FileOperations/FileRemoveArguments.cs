namespace PrivaZo.ControllerTools.FileOperations
{
  /// <summary>
  ///   <para>Supplies optional arguments to the <see cref="FileService.RemoveFile"/> method.</para>
  /// </summary>
  public class FileRemoveArguments : FileOperationArguments
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FileRemoveArguments"/> class.
    /// </summary>
    public FileRemoveArguments()
    {
      // The operation tag ties these arguments to FileService.RemoveFile.
      this.Operation = FileOperation.RemoveFile;
    }

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    /// <value>
    /// The name of the file.
    /// </value>
    public string FilePathOnDevice
    {
      // The value is null until it is set. Storing it in the dictionary makes it an optional
      // argument.
      get { return (string)this.GetArgument("FilePathOnDevice"); }
      set { this.SetArgument("FilePathOnDevice", value); }
    }
  }
}
