/*
 * Declares a contract for parsing an untyped source object into an ApplicationConfiguration, which
 * is exposed through a read-only property.
 */
namespace PrivaZo.ControllerTools.Common.Configuration
{
    public interface IConfigurationParser
    {
        ApplicationConfiguration ParsedConfiguration { get; }

        bool Parse(object source);
    }
}
