/*
 * Exception type for a missing configuration file; it adds no members of its own.
 */
namespace PrivaZo.ControllerTools.Domain
{
    public class ConfigurationFileMissingException : Common.ControllerToolsException
    {
    }
}
