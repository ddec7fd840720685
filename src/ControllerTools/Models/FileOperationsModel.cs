/*
 * Model for the file operations view: entries describing files, the current directory, and whether
 * a device connection exists.
 */
using ControllerTools.Communication;
using System;
using System.Collections.Generic;

namespace ControllerTools.Models
{
    public class FileInformation
    {
        public String Name { get; set; }
        /// <summary>
        /// Created, Modified and Size are nullable, so any entry may leave them unset.
        /// </summary>
        public DateTime? Created { get; set; }
        public DateTime? Modified { get; set; }
        public UInt32? Size { get; set; }
    }

    public class FileOperationsModel
    {
        public Boolean HasDeviceConnection { get; set; }
        public List<FileInformation> Files;
        public String CurrentDirectory;
    }
}
