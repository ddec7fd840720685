namespace PrivaZo.ControllerTools.FileOperations
{
  /// <summary>
  ///   <para>Supplies optional arguments to the <see cref="FileService.ListDirectory"/> method.</para>
  /// </summary>
  public class DirectoryListingArguments : FileOperationArguments
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DirectoryListingArguments"/> class.
    /// </summary>
    public DirectoryListingArguments()
    {
      // The operation tag is fixed at construction, and the Path argument starts unset.
      this.Operation = FileOperation.DirectoryListing;
    }

    /// <summary>
    /// Gets or sets the directory path.
    /// </summary>
    /// <value>
    /// The path.
    /// </value>
    public string Path
    {
      // The cast returns null when Path was never set. It throws if a non-string value is stored
      // under "Path".
      get { return (string)this.GetArgument("Path"); }
      set { this.SetArgument("Path", value); }
    }
  }
}
