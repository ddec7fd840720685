namespace PrivaZo.ControllerTools.FileOperations
{
  /// <summary>
  ///   <para>Supplies optional arguments to the <see cref="FileService.ReadFile"/> method.</para>
  /// </summary>
  [System.CLSCompliant(false)]
  public class FileReadArguments : FileOperationArguments
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FileReadArguments"/> class.
    /// </summary>
    public FileReadArguments()
    {
      // The operation tag ties these arguments to FileService.ReadFile.
      this.Operation = FileOperation.OpenFileRead;
    }

    /// <summary>
    /// Gets or sets the name of the file.
    /// </summary>
    /// <value>
    /// The name of the file.
    /// </value>
    public string FilePathOnDevice
    {
      // Both path getters return null when the value was never set.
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
      get { return (string)this.GetArgument("FilePathOnHost"); }
      set { this.SetArgument("FilePathOnHost", value); }
    }

    /// <summary>
    /// Gets or sets the size of the file.
    /// </summary>
    /// <value>
    /// The size of the file.
    /// </value>
    public uint FileSize
    {
      // Unboxing a missing (null) value to uint throws NullReferenceException, so FileSize has to
      // be set before it is read.
      get { return (uint)this.GetArgument("FileSize"); }
      set { this.SetArgument("FileSize", value); }
    }
  }
}
