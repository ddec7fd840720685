/*
 * Carries the path of one file to upload.
 */
namespace ControllerTools.Presenters
{
    using System;

    public class FileUploadEventArgs : EventArgs
    {
        public string FilePath { get; set; }
    }
}
