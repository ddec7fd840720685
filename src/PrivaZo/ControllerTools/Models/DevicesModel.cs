using System.Collections.Generic;
using PrivaZo.ControllerTools.Communication;

namespace PrivaZo.ControllerTools.Models
{
    /// <summary>
    /// State of the device list screen while the bus is polled for controllers.
    /// </summary>
    public class DevicesModel
    {
        public enum ModelState
        {
            Initializing,

            PollingInProgress,
            
            PollingCompleted
        }

        /// <summary>
        /// Starts in Initializing; Devices stays null until the first poll fills it.
        /// </summary>
        public DevicesModel()
        {
            this.CurrentState = ModelState.Initializing;
        }

        /// <summary>
        /// Update when the model is in a specific state before rendering the view.
        /// </summary>
        public ModelState CurrentState { get; set; }

        /// <summary>
        /// List of devices found when polling the bus for controller type devices
        /// </summary>
        public IList<DeviceConnectionDisplayWrapper> Devices { get; set; }

        /// <summary>
        /// Update when entering the polling complete state
        /// </summary>
        public IDeviceConnection ActiveConnection { get; set; }
    }
}
