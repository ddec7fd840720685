namespace PrivaZo.ControllerTools.Common.Configuration
{
    /// <summary>
    /// Thrown when a configuration file was unable to be parsed or had invalid values
    /// </summary>
    public class InvalidConfigurationException : ControllerToolsException
    {
        /// <summary>
        /// Full type name of the parser that rejected the configuration, for diagnostics.
        /// </summary>
        public readonly string ParserType;

        public InvalidConfigurationException(string message, string parserType) : base(message)
        {
            ParserType = parserType;
        }
    }
}
