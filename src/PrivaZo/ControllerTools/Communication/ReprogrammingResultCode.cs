namespace PrivaZo.ControllerTools.Communication
{
    /// <summary>
    /// The outcome of a reprogramming operation
    /// </summary>
    public enum ReprogrammingResultCode
    {
        /// <summary>
        /// Reprogramming succeeded
        /// </summary>
        Success = 0,

        /// <summary>
        /// The device did not respond in time
        /// </summary>
        FailedTimeout = 1,

        /// <summary>
        /// The key was not accepted
        /// </summary>
        FailedKeyValidation = 2,

        /// <summary>
        /// The device failed to reboot
        /// </summary>
        FailedReboot = 3,

        /// <summary>
        /// A sector could not be erased
        /// </summary>
        FailedEraseSector = 4,

        /// <summary>
        /// The data could not be written
        /// </summary>
        FailedDataWrite = 5,

        /// <summary>
        /// The image does not match the platform
        /// </summary>
        FailedWrongPlatform = 6,

        /// <summary>
        /// The CRC check failed
        /// </summary>
        FailedCrcFailed = 7,

        /// <summary>
        /// An unknown failure occurred
        /// </summary>
        FailedUnknown = 8,
    }
}
