/*
 * Configuration error that names the node and the attribute a parser did not expect, with both
 * placed into the message.
 */
namespace PrivaZo.ControllerTools.Common.Configuration
{
    public class UnknownAttributeException : InvalidConfigurationException
    {
        public UnknownAttributeException(string nodeName, string attributeName, string parserType) : base(string.Format("Unknown/unexpected attribute {0} for node {1}", attributeName, nodeName), parserType)
        {
        }
    }
}
