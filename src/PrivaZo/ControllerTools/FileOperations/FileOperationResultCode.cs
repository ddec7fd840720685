namespace PrivaZo.ControllerTools.FileOperations
{
  /// <summary>
  /// Defines values for the response wit if file commands completed successfully.
  /// </summary>
  public enum FileOperationResultCode
  {
    /// <summary>
    /// No operational errors.
    /// </summary>
    Success = 0,

    /// <summary>
    /// An error occurred while reading or writing to the file.
    /// </summary>
    DiskError,

    /// <summary>
    /// The filename string is too long for the local storage system.
    /// </summary>
    FileNameTooLong,

    /// <summary>
    /// The file name does not exist in the filesystem.
    /// </summary>
    FileNotFound,

    /// <summary>
    /// The selected file index is not supported by the host.
    /// </summary>
    InvalidIndex,

    /// <summary>
    /// The selected file index is already in use.
    /// </summary>
    IndexInUse,

    /// <summary>
    /// The file operation type is not supported by the host.
    /// </summary>
    OperationNotSupported,

    /// <summary>
    /// The file listing operation is not complete. 
    /// </summary>
    FileListingNotComplete,
  }
}
