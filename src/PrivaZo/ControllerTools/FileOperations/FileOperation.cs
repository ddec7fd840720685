namespace PrivaZo.ControllerTools.FileOperations
{
  /// <summary>
  /// Indicates the file operation definitions supported on the remote device interfaces.
  /// </summary>
  public enum FileOperation
  {
    /// <summary>
    /// Directory listing code.
    /// </summary>
    DirectoryListing = 0,

    /// <summary>
    /// Open file for reading code.
    /// </summary>
    OpenFileRead = 1,

    /// <summary>
    /// Open file for writing code.
    /// </summary>
    OpenFileWrite = 2,

    /// <summary>
    /// Close a previously opened file code.
    /// </summary>
    CloseFile = 3,

    /// <summary>
    /// Remove a file entry from disk code.
    /// </summary>
    RemoveFile = 4,
  }
}
