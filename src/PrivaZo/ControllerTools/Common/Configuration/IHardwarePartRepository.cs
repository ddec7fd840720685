namespace PrivaZo.ControllerTools.Common.Configuration
{
    /// <summary>
    /// Defines the behavior of a class that provides a mechanism to access general configuration information about hardware parts, boards, modules, CPUs, etc as provisioned by this build.
    /// </summary>
    public interface IHardwarePartRepository
    {
        /// <summary>
        /// Gets a part description from the specified part number provided in the build.
        /// </summary>
        /// <param name="partNumber">The part number for which to look up the description.</param>
        /// <returns>The part description (if available).</returns>
        string GetDescription(uint partNumber);
    }
}
