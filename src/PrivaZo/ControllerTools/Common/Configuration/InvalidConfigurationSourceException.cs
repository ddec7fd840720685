namespace PrivaZo.ControllerTools.Common.Configuration
{
    /// <summary>
    /// Thrown when a configuration file was unable to be parsed because it did not 
    /// conform to the expected format for the <see cref = "IConfigurationParser" />
    /// </summary>
    public class InvalidConfigurationSourceException : ControllerToolsException
    {
        /// <summary>
        /// Describes the input format the parser expected, for showing alongside the fixed message.
        /// </summary>
        public readonly string ExpectedSource;
        public readonly string ParserType;

        public InvalidConfigurationSourceException(string expectedSourceDescription, string parserType)
            : base("Configuration parser cannot parse provided input")
        {
            ExpectedSource = expectedSourceDescription;
            ParserType = parserType;
        }
    }
}
