namespace PrivaZo.ControllerTools.Common.Configuration
{
    /// <summary>
    /// Provides a mechanism to access general configuration information about hardware parts, boards, modules, CPUs, etc as provisioned by this build.
    /// </summary>
    public class HardwarePartRepository : IHardwarePartRepository
    {
        /// <summary>
        /// Gets a part description from the specified part number provided in the build.
        /// </summary>
        /// <param name="partNumber">The part number for which to look up the description.</param>
        /// <returns>The part description (if available).</returns>
        public string GetDescription(uint partNumber)
        {
            // Only two part numbers are known; callers get an empty string, never null, for
            // anything else.
            switch (partNumber)
            {
                case 1002:
                    return "Falcon (non-Bluetooth)";
                case 4002:
                    return "Falcon (Bluetooth)";
                default:
                    // An empty result means "no description", so callers can test for it without a
                    // null check.
                    return string.Empty;
            }
        }
    }
}
