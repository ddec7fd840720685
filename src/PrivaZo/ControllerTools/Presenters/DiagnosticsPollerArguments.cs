namespace PrivaZo.ControllerTools.Presenters
{
    using PrivaZo.ControllerTools.Communication;

    /// <summary>
    /// The diagnostics poller arguments.
    /// </summary>
    internal sealed class DiagnosticsPollerArguments
    {
        /// <summary>
        /// Gets or sets the polling interval.
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        public IDeviceConnection Connection { get; set; }
    }
}
