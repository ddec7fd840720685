using ControllerTools.Common;

namespace ControllerTools.Domain
{
    /// <summary>
    /// Run-time exception indicating a configuration file is missing.
    /// </summary>
    /// <preliminary/>
    /// <threadsafety static="true" instance="false" />
    public class ConfigurationFileMissingException : ControllerToolsException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationFileMissingException" /> class.
        /// </summary>
        public ConfigurationFileMissingException() { }
    }    
}
