/*
 * One entry in a file listing. The timestamps and size are nullable, so each can be absent.
 */
using System;

namespace PrivaZo.ControllerTools.Models
{
    public class FileInformation
    {
        public string Name { get; set; }

        public DateTime? Created { get; set; }

        public DateTime? Modified { get; set; }

        public uint? Size { get; set; }
    }
}
