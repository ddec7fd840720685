/*
 * Configuration error for a single parameter definition, carrying the parameter's name and numeric
 * id alongside the message and the reporting parser's type.
 */
namespace PrivaZo.ControllerTools.Common.Configuration
{
    public class InvalidParameterDefinitionException : InvalidConfigurationException
    {
        public readonly string ParameterName;
        public readonly uint ParameterId;

        public InvalidParameterDefinitionException(string message, string parserType, string parameterName, uint parameterId) : base(message, parserType)
        {
            ParameterName = parameterName;
            ParameterId = parameterId;
        }
    }
}
