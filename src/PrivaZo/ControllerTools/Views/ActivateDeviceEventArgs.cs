/*
 * Carries the device display wrapper that an activate-device event refers to; the wrapper can be
 * replaced after construction.
 */
using PrivaZo.ControllerTools.Models;
using System;

namespace PrivaZo.ControllerTools.Views
{
    public class ActivateDeviceEventArgs : EventArgs
    {
        public ActivateDeviceEventArgs(DeviceConnectionDisplayWrapper target)
        {
            this.Device = target;
        }

        public DeviceConnectionDisplayWrapper Device { get; set; }
    }

}
