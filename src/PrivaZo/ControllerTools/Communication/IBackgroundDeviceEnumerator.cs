namespace PrivaZo.ControllerTools.Communication
{
    using System;
    using System.Collections.Generic;
 
    /// <summary>
    /// Provides enumeration as a background thread - different device types may have standard polling or even send event type mechanisms to achieve enumerationi
    /// </summary>
    public interface IBackgroundDeviceEnumerator
    {
        /// <summary>
        /// Gets or sets and asynchronous method to retrieve all devices currently connected
        /// </summary>
        Func<IList<IDeviceConnection>> GetConnectedDevices { get; set; }

        /// <summary>
        /// Gets or sets an action to perform when a connect completion has been received
        /// </summary>
        Func<IList<IDeviceConnection>, bool> GetConnectedDevicesCompleted { get; set; }

        /// <summary>
        /// Starts the continued monitoring of the device(s)
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the continued monitoring of the device(s)
        /// </summary>
        void Stop();
    }
}
