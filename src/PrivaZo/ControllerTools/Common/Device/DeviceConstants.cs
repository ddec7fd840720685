namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Fixed values of the controller protocol.
    /// </summary>
    public static class DeviceConstants
    {
        /// <summary>
        /// Written raw, ahead of a frame, to hold the bus for the tool; receivers skip it while
        /// they look for a header.
        /// </summary>
        public static readonly byte[] UsbLockKey = { 0x4C, 0x4F, 0x43, 0x4B };

        /// <summary>
        /// The sixteen-byte key carried by the Connect request.
        /// </summary>
        public static readonly byte[] ConnectKey = Protocol.CONNECT_KEY;

        /// <summary>
        /// The parameter id of the controller clock, kept clear of the configurations' ids.
        /// </summary>
        public const ushort DateTimeParameterId = 0xFF00;
    }
}
