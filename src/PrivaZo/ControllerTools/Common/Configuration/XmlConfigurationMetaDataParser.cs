/*
 * Reads identifying metadata (id, version, name and generation time) from the attributes of the
 * root controllerToolsConfiguration XML element into a ConfigurationMetaData. The constructor
 * checks the element name up front, so a wrong node fails before any extraction. Each
 * ExtractMetaData call builds a fresh result, and any attribute it does not recognise, or cannot
 * parse, throws InvalidConfigurationException.
 */
using System;
using System.Xml;

namespace PrivaZo.ControllerTools.Common.Configuration
{
    public class XmlConfigurationMetaDataParser
    {
        public const string IdAttribute = "id";
        public const string VersionAttribute = "version";
        public const string NameAttribute = "name";
        public const string GeneratedAttribute = "generated";

        private readonly XmlNode element;

        public XmlConfigurationMetaDataParser(XmlNode element)
        {
            this.element = element;
            VerifyElement();
        }

        public ConfigurationMetaData ExtractMetaData()
        {
            var result = new ConfigurationMetaData();

            // XmlNode.Attributes is null for nodes that are not elements. With no attributes at
            // all, the result has Id null and HasVersion, HasName and HasGeneratedTimestamp all
            // false.
            if (element.Attributes == null)
            {
                return result; // no meta data included
            }

            foreach (XmlAttribute attribute in element.Attributes)
            {
                // Matching uses LocalName, so a namespace prefix on an attribute does not affect
                // which case applies.
                switch (attribute.LocalName)
                {
                    case IdAttribute:
                        System.Guid guid;
                        // Guid.TryParse accepts the standard text forms, for example with or
                        // without braces and hyphens.
                        if (System.Guid.TryParse(attribute.Value, out guid))
                            result.Id = guid;
                        else
                            throw new InvalidConfigurationException("Cannot parse the id attribute", GetType().FullName);
                        break;

                    case VersionAttribute:
                        int version;
                        if (!int.TryParse(attribute.Value, out version))
                            throw new InvalidConfigurationException("Invalid attribute version", GetType().FullName);

                        result.Version = version;
                        break;

                    case NameAttribute:
                        result.Name =  attribute.Value;
                        break;

                    case GeneratedAttribute:
                        DateTime generated;
                        // DateTime.TryParse interprets the text using the current thread culture.
                        if (!DateTime.TryParse(attribute.Value, out generated))
                            throw new InvalidConfigurationException("Invalid date/time attribute", GetType().FullName);

                        result.Generated = generated;
                        break;

                    default:
                        throw new InvalidConfigurationException(string.Format("Unexpected attribute {0} in the root application version", attribute.LocalName), GetType().FullName);
                }
            }

            return result;
        }

        private void VerifyElement()
        {
            // Compared on LocalName, so a prefixed root element also passes this check.
            if (element.LocalName != "controllerToolsConfiguration")
                throw new InvalidOperationException("Expecting to parse the root controllerToolsConfiguration element");
        }
    }
}
