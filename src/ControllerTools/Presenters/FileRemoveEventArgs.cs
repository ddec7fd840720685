/*
 * Carries the path of one file to be removed.
 */
namespace ControllerTools.Presenters
{
    using System;

    public class FileRemoveEventArgs : EventArgs
    {
        public string FilePath { get; set; }
    }
}
