/*
 * Event data carrying the device connection wrapper that a reprogramming request targets; the
 * target can still be changed after construction.
 */
using System;
using PrivaZo.ControllerTools.Models;

namespace PrivaZo.ControllerTools.Views
{
    public class ReprogrammingRequestEventArgs : EventArgs
    {


        public ReprogrammingRequestEventArgs(DeviceConnectionDisplayWrapper target)
        {
            RequestedTarget = target;
        }

        public DeviceConnectionDisplayWrapper RequestedTarget
        {
            get;
            set;
        }

    }
}
