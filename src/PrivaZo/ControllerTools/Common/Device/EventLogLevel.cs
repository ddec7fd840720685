namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Syslog-style level of a device message. EmergOrAlertOrError is given to messages whose
    /// level the transport cannot tell apart.
    /// </summary>
    public enum EventLogLevel
    {
        None,
        Debug,
        Info,
        Notice,
        Warning,
        Error,
        Critical,
        Alert,
        Emergency,
        EmergOrAlertOrError
    }
}
