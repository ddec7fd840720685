/*
 * Event data carrying the device connection wrapper to activate; the constructor stores it in the
 * settable Device property.
 */
using System;
using ControllerTools.Models;

namespace ControllerTools.Views
{
    public class ActivateDeviceEventArgs : EventArgs
    {
        #region Properties

        public DeviceConnectionDisplayWrapper Device { get; set; }

        #endregion

        #region Constructors

        public ActivateDeviceEventArgs(DeviceConnectionDisplayWrapper target)
        {
            Device = target;
        }

        #endregion
    }
}
