/*
 * Holds the file operations page state: the file list, the current directory, and whether a device
 * connection exists.
 */
using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Models
{
    public class FileOperationsModel
    {
        public List<FileInformation> Files;

        public string CurrentDirectory;

        public bool HasDeviceConnection { get; set; }
    }
}
