/*
 * Carries the host path, device path, size and optional creation time of one downloaded file.
 */
namespace ControllerTools.Presenters
{
    using System;

    public class FileDownloadEventArgs : EventArgs
    {
        public string FilePathOnHost { get; set; }

        public string FilePathOnDevice { get; set; }

        public uint FileSize { get; set; }

        public DateTime? FileCreatedTime { get; set; }
    }
}
