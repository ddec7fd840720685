namespace PrivaZo.ControllerTools.Services
{
    /// <summary>
    /// Starts and cancels device polling. The bool result reports whether the request was taken.
    /// </summary>
    public interface IDevicePollingService
    {
        /// <summary>
        /// Initiate a polling request for devices
        /// </summary>
        /// <returns></returns>
        bool InitiatePolling();

        /// <summary>
        /// Cancel the active polling request
        /// </summary>
        /// <returns></returns>
        bool CancelPolling();
    }
}
