/*
 * Model for the devices view: a list of device wrappers, the active connection, and a polling
 * state.
 */
using System.Collections.Generic;
using ControllerTools.Communication;

namespace ControllerTools.Models
{
    public class DevicesModel
    {
        public enum ModelState
        {
            Initializing,
            PollingInProgress,
            PollingCompleted,
        }

        public ModelState CurrentState { get; set; }
        public IList<DeviceConnectionDisplayWrapper> Devices { get; set; }
        public IDeviceConnection ActiveConnection { get; set; }

        public DevicesModel()
        {
            // Only the state gets a starting value here; Devices and ActiveConnection stay null
            // until set.
            CurrentState = ModelState.Initializing;
        }
    }
}
