/*
 * Turns an XML configuration file into one ApplicationConfiguration, exposed through
 * ParsedConfiguration. Parse loads the file, requires exactly one root element, reads its
 * metadata, then hands each known section under the root (parameters, application, dataPages,
 * dataLogging) to its own parser and rejects a section that appears twice. The parameter parsers
 * build a category tree whose leaves are typed descriptors: a parameter's common attributes are
 * read first, unrecognised attributes are set aside, and once the descriptor type is known they
 * are applied by a type-specific overload. Every section parser writes into the shared
 * _configuration field, which the constructor creates once, so a second Parse call on the same
 * instance adds to the earlier result. Malformed input is mostly reported as
 * InvalidConfigurationException or UnknownAttributeException.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.Common.LiveData;
using PrivaZo.ControllerTools.DataLogging;
using NLog;

using System.Drawing;
using System.Text.RegularExpressions;


namespace PrivaZo.ControllerTools.Common.Configuration
{
    /// <summary>
    /// Parse the configuration parameters from an XML file
    /// </summary>
    public class XmlConfigurationParser : IConfigurationParser
    {
        /// <summary>
        /// Every parser instance writes to the NLog logger named "ConfigurationLog".
        /// </summary>
        private static readonly Logger Log = LogManager.GetLogger("ConfigurationLog");

        /// <summary>
        /// Same shape as the per-width ParseMaxValue methods further down, which take a descriptor
        /// and the raw attribute text.
        /// </summary>
        private delegate void ParseMaxValueDelegate(NumericParameterDescriptor descriptor, string value);
        /// <summary>
        /// Same shape as the per-width ParseMinValue methods further down.
        /// </summary>
        private delegate void ParseMinValueDelegate(NumericParameterDescriptor descriptor, string value);

        // Attributes, usually found in the <controllerToolsConfiguration> section
        #region Elements and Attributes
        // Primary nodes
        /// <summary>
        /// The root node of the ControllerTools configuration file
        /// </summary>
        private const string RootNode = "controllerToolsConfiguration";

        /// <summary>
        /// Section holding the window title, enabled features, connections, logo and taskbar icon;
        /// read by ParseApplicationSection.
        /// </summary>
        private const string ApplicationNode = "application";


        /// <summary>
        /// Name of the parameters section under the root; ParseApplicationFeaturesSection also
        /// matches it as the name of a feature element.
        /// </summary>
        private const string ParameterRootNode = "parameters";


        // Nested nodes
        private const string CategoryNode = "category";
        /// <summary>
        /// Element name of one parameter; ParseDataPointNode also matches this name as the
        /// attribute that carries a data point's parameter id.
        /// </summary>
        private const string ParameterNode = "parameter";
        /// <summary>
        /// Child element whose inner text becomes a descriptor's Description, both for parameters
        /// and for struct elements.
        /// </summary>
        private const string ParameterDescriptionNode = "description";

        // Sub-nodes
        private const string StructParameterElementNode = "element";


        /// <summary>
        /// Matched only indirectly: ParseParameterNode and ParseStructElementNode compare against
        /// the literal "name" instead.
        /// </summary>
        private const string PARAM_ATTRIBUTE_NAME = "name";
        /// <summary>
        /// Its value goes through parseParameterType, so it can name either a ParameterType member
        /// or a NumericParameterType member.
        /// </summary>
        private const string PARAM_ATTRIBUTE_TYPE = "type";
        /// <summary>
        /// Parsed as an unsigned 32-bit integer and required on every top-level parameter; struct
        /// elements get their position as id instead.
        /// </summary>
        private const string PARAM_ATTRIBUTE_ID = "id";


        // Parameter attributes
        private const string ParamIncludeInList = "includeInList";
        /// <summary>
        /// Copied to the descriptor's TargetDevice; an empty or whitespace-only value throws
        /// instead of leaving it null.
        /// </summary>
        private const string ParamTargetDevice = "device";
        /// <summary>
        /// Parsed with bool.TryParse; a parameter without this attribute stays writable.
        /// </summary>
        private const string ParamReadOnly = "readOnly";
        /// <summary>
        /// Read from the leftover attributes of numeric parameters only, and it must parse as a
        /// bool.
        /// </summary>
        private const string ParamAttrUseUpDown = "useUpDownControl";

        // Parameter category name attribute
        private const string PARAM_CATEGORY_NAME = "name";

        // Scale and Units attributes
        private const string ParameterScaleAttribute = "scale";
        /// <summary>
        /// Stored as given, with no parsing, on numeric descriptors.
        /// </summary>
        private const string ParameterUnitsAttribute = "units";

        /// <summary>
        /// Has no handler in Parse's section switch, so a devices element under the root is ignored
        /// like any other unknown child.
        /// </summary>
        private const string DevicesRootNode = "devices";

        /// <summary>
        /// Root section parsed by ParseDataPagesSection; it may hold only page elements.
        /// </summary>
        private const string DataPagesRootNode = "dataPages";

        /// <summary>
        /// The only child element allowed inside a page element.
        /// </summary>
        private const string DataPointNode = "dataPoint";


        /// <summary>
        /// Optional; a page without it gets a numbered default title.
        /// </summary>
        private const string DataPageTitleAttribute = "title";

        /// <summary>
        /// Element name checked inside the dataPages section; any other element there throws.
        /// </summary>
        private const string DataPageNode = "page";

        /// <summary>
        /// Root section read by ParseDataLoggingSection, and also matched as a feature name inside
        /// the application features.
        /// </summary>
        private const string DataLoggingNode = "dataLogging";
        #endregion

        /// <summary>
        /// Created once in the constructor and filled in place by every section parser;
        /// ParsedConfiguration returns this same instance.
        /// </summary>
        private ApplicationConfiguration _configuration;

        /// Constructor for the XML configuration parser
        public XmlConfigurationParser()
        {
            // The configuration exists before Parse runs, so ParsedConfiguration never returns
            // null, even when no file has been parsed yet.
            _configuration = new ApplicationConfiguration();
        }

        #region parsing the root elements

        /// <summary>
        /// Parse the configuration parameters from the specified XML file
        /// </summary>
        /// <param name="source">string - the XML file</param>
        /// <returns></returns>
        public bool Parse(Object source)
        {            
            // Any source that is not a string skips this branch and reaches the throw at the end
            // of the method.
            Log.Debug("{0} - Parse()", GetType().Name);

            if (source is string)
            {
                var doc = new XmlDocument();
                // XmlDocument.Load treats the string as a file path or URI; a missing file or
                // malformed XML throws from here, before any configuration data is touched.
                doc.Load((string)source);

                // GetElementsByTagName searches the whole document, so a root-named element nested
                // anywhere below the real root also counts toward the duplicate check.
                var candidateRoots = doc.GetElementsByTagName(RootNode);

                // Zero matches means the file has no controllerToolsConfiguration element
                // anywhere.
                if (candidateRoots.Count == 0)
                {
                    // No root node
                    throw new InvalidConfigurationException("Missing root configuration node", GetType().FullName);
                }

                if (candidateRoots.Count > 1)
                {
                    // Too many root nodes
                    throw new InvalidConfigurationException("Too many root nodes", GetType().FullName);
                }

                // Exactly one root remains at this point, so index 0 is that root.
                var root = candidateRoots[0];

                // Metadata is read before any section, so a configuration without an id fails
                // before its sections are parsed.
                ParseConfigurationRoot(root);

                // One flag per section. Each flag is set only after its section parsed without
                // throwing, so a repeat of any section is rejected.
                var parameterSectionRead = false;
                var appSectionRead = false;
                var dataPagesSectionRead = false;
                var dataLoggingSectionRead = false;

                // Parse the node's child elements
                foreach (XmlNode child in root.ChildNodes)
                {
                    // Sections are matched on the qualified Name, while the nested parsers match
                    // LocalName, so a prefixed section element would not be recognised here.
                    switch (child.Name)
                    {

                        case ParameterRootNode:
                            if (parameterSectionRead)
                            {
                                throw new InvalidConfigurationException("Duplicate parameters section", GetType().FullName);
                            }
                            ParseParametersSection(child);
                            parameterSectionRead = true;
                            break;

                        case ApplicationNode:

                            if (appSectionRead)
                            {
                                throw new InvalidConfigurationException("Duplicate application section", GetType().FullName);
                            }
                            ParseApplicationSection(child);
                            appSectionRead = true;
                            break;

                        case DataPagesRootNode:

                            if (dataPagesSectionRead)
                            {
                                throw new InvalidConfigurationException("Duplicate dataPages section", GetType().FullName);
                            }
                            ParseDataPagesSection(child);
                            dataPagesSectionRead = true;
                            break;

                        case DataLoggingNode:

                            if (dataLoggingSectionRead)
                            {
                                throw new InvalidConfigurationException("Duplicate dataLogging section", GetType().FullName);
                            }

                            ParseDataLoggingSection(child);
                            dataLoggingSectionRead = true;
                            break;

                        // Unknown root children, text and comment nodes fall through and are
                        // ignored, unlike the stricter nested sections.
                        default:
                            break;   
                    }
                }

                Log.Debug("{0} - Parse() completed", GetType().Name);

                return true;
            }

            // Invalid input must be a string 
            throw new InvalidConfigurationSourceException("string - Filename of XML file to parse", GetType().FullName);
        }

        /// <summary>
        /// Pulls the root's metadata through XmlConfigurationMetaDataParser and stores it on the
        /// configuration before any section is read.
        /// </summary>
        private void ParseConfigurationRoot(XmlNode element)
        {
            var metaDataParser = new XmlConfigurationMetaDataParser(element);
            _configuration.MetaData = metaDataParser.ExtractMetaData();

            // When the extractor returns null metadata no id check runs and parsing goes on;
            // non-null metadata must carry an Id.
            if (_configuration.MetaData != null)
            {
                if (!_configuration.MetaData.Id.HasValue)
                {
                    throw new InvalidConfigurationException("id attribute of the configuration is missing, aborting the parsing", GetType().FullName);
                }
            }
        }

        /// <summary>
        /// Collects the section into one synthetic top-level category named "Parameters", then
        /// appends it to the configuration's category list.
        /// </summary>
        private void ParseParametersSection(XmlNode child)
        {
            Log.Debug("ParseParametersSection");
            // Every parameter and category in the section hangs under this one node, so the
            // configuration gains exactly one top-level entry per parameters section.
            var topLevelCategory = new ParameterCategory() { Name = "Parameters" };

            foreach (XmlNode localChild in child.ChildNodes)
            {
                switch (localChild.LocalName)
                {
                    case CategoryNode:
                        // The two-argument overload attaches the new category to topLevelCategory
                        // itself, so its return value is not needed here.
                        ParseParameterCategory(localChild, topLevelCategory);
                        break;

                    case ParameterNode:
                        // Parameters placed directly in the section are appended without the
                        // Validate call that the nested-category overload makes.
                        var parameter = ParseParameterNode(localChild, topLevelCategory);
                        if (parameter != null)
                        {
                            topLevelCategory.Parameters.Add(parameter);
                        }
                        break;

                    default:
                        // Only category and parameter children are accepted; a comment node, whose
                        // LocalName is "#comment", also lands here and throws.
                        throw new InvalidConfigurationException(string.Format("Unexpected node of type {0} in parameters section", localChild.LocalName), GetType().FullName);
                }
            }

            _configuration.Parameters.Add(topLevelCategory);
        }

        /// <summary>
        /// Builds a category with no parent from its name attribute and fills it with nested
        /// parameters and categories. Unlike the two-argument overload, it does not attach the
        /// result anywhere, does not check for an empty name, and does not validate parameters; any
        /// attribute other than name throws UnknownAttributeException.
        /// </summary>
        private ParameterCategory ParseParameterCategory(XmlNode categoryNode)
        {
            ParameterCategory parsedCategory = null;
            foreach (XmlAttribute attribute in categoryNode.Attributes)
            {
                switch (attribute.LocalName)
                {
                    case PARAM_CATEGORY_NAME:
                        parsedCategory = new ParameterCategory(null, attribute.Value);
                        Log.Debug("ParseParameterCategory - name {0}", attribute.Value);
                        break;
                    default:
                        throw new UnknownAttributeException(CategoryNode, attribute.LocalName, GetType().FullName);
                }
            }

            if (parsedCategory != null && categoryNode.HasChildNodes)
            {
                foreach (XmlNode childNode in categoryNode.ChildNodes)
                {
                    switch (childNode.LocalName)
                    {
                        case ParameterNode:
                            Log.Debug("ParseParameterCategory - starting to parse parameter");
                            var parameter = ParseParameterNode(childNode, parsedCategory);
                            if (parameter != null)
                            {
                                parsedCategory.Parameters.Add(parameter);
                            }
                            break;

                        case CategoryNode:
                            Log.Debug("ParseParameterCategory {0}, nested category parsing beginning", parsedCategory.Name);
                            // The nested call adds the child category to parsedCategory on its
                            // own, so the return value is not kept.
                            ParseParameterCategory(childNode, parsedCategory);
                            break;
                    }
                }
            }

            return parsedCategory;
        }

        /// <summary>
        /// Parses one category element, fills it with its parameters and sub-categories
        /// recursively, and attaches it to parentCategory. Every parameter is validated before
        /// being added. If the element has no name attribute, parsedCategory stays null: its
        /// children are skipped and nothing is attached.
        /// </summary>
        private ParameterCategory ParseParameterCategory(XmlNode categoryNode, ParameterCategory parentCategory)
        {
            ParameterCategory parsedCategory = null;

            Log.Debug("ParseParameterCategory, nested case starting");

            foreach (XmlAttribute attribute in categoryNode.Attributes)
            {
                switch (attribute.LocalName)
                {
                    case PARAM_CATEGORY_NAME:
                        var name = attribute.Value;
                        // An empty or whitespace name throws, so every category that is attached
                        // has a usable name.
                        if (string.IsNullOrWhiteSpace(name))
                        {
                            throw new InvalidConfigurationException("ParseParameterCategory - invalid attribute value (null/empty/whitespace) for category name", GetType().FullName);
                        }
                        parsedCategory = new ParameterCategory(parentCategory, name);
                        Log.Debug("Found category name {0}", name);
                        break;
                    default:
                        // Any attribute other than name aborts the parse.
                        throw new InvalidConfigurationException("ParseParameterCategory", GetType().FullName);
                }
            }


            // Children are read only after the attributes, because parameters need the category as
            // their owner.
            if (parsedCategory != null && categoryNode.HasChildNodes)
            {
                foreach (XmlNode ownerChildNode in categoryNode.ChildNodes)
                {
                    switch (ownerChildNode.LocalName)
                    {
                        case ParameterNode:
                            Log.Debug("ParseParameterCategory - starting to parse parameter");
                            var parameter = ParseParameterNode(ownerChildNode, parsedCategory);
                            if (parameter != null)
                            {
                                // A non-null result is a validation message. It aborts the whole
                                // parse, carrying the parameter's name and id, instead of adding
                                // an invalid descriptor.
                                var validationResult = parameter.Validate();
                                if (validationResult != null)
                                {
                                    throw new InvalidParameterDefinitionException(
                                        validationResult, 
                                        typeof (XmlConfigurationParser).Name, 
                                        parameter.Name, 
                                        parameter.Id);
                                }
                                parsedCategory.Parameters.Add(parameter);
                            }
                            break;

                        case CategoryNode:
                            Log.Debug("ParseParameterCategory {0}, nested category parsing beginning", parsedCategory.Name);
                            // Recursion depth follows the XML nesting; each level adds itself to
                            // the category passed in.
                            ParseParameterCategory(ownerChildNode, parsedCategory);
                            break;

                        // nothing to do for default case
                        default:
                            // Comments and any other child elements are skipped inside a category,
                            // unlike in the parameters section.
                            break;
                    }
                }
            }

            // The category is added to its parent only after all its children are parsed, so the
            // parent never holds a half-built category unless an exception is thrown.
            if (parsedCategory != null)
            {
                parentCategory.Categories.Add(parsedCategory);
            }

            return parsedCategory;
        }

        /// <summary>
        /// Parse attributes of a parameter node
        /// </summary>
        /// <param name="node">XmlNode - a <parameter> node</param>
        /// <param name="category">if the parameter belongs to a category, this must be specified</param>
        /// <returns></returns>
        private ControllerParameterDescriptor ParseParameterNode(XmlNode node, ParameterCategory category)
        {
            // Built in two phases: every attribute is read first, then the descriptor is created
            // for the parsed type and the set-aside attributes are applied to it.
            ControllerParameterDescriptor retVal = null;

            string name = null;
            // Hold the attributes until the parameter element has been parsed fully
            var attributes = new Dictionary<string, string>();
            // Nullable so that a missing type or id can be told apart from a parsed value.
            ParameterType? type = null;
            NumericParameterType? numericType = null;
            uint? id = null;
            var description = string.Empty;
            string targetDevice = null;
            // Defaults apply when the attributes are absent: writable, shown in lists, no target
            // device, empty description.
            var readOnly = false;
            var includeInList = true;

            // Attribute order does not matter, since nothing here depends on the descriptor, which
            // does not exist yet.
            foreach (XmlAttribute attr in node.Attributes)
            {
                switch (attr.LocalName)
                {
                    case "name":
                        name = attr.Value;
                        Log.Debug("Parameter name {0}", name);
                        break;
                    case PARAM_ATTRIBUTE_TYPE:
                        // Sets both the general type and, for names of numeric kinds, the numeric
                        // sub-type. An unrecognised string throws inside parseParameterType.
                        type = parseParameterType(attr.Value, out numericType);
                        break;
                    case ParamIncludeInList:
                        // bool.TryParse accepts "true" or "false" in any case with surrounding
                        // whitespace; anything else throws. The id in the log is empty when the id
                        // attribute comes later in the element.
                        if (!bool.TryParse(attr.Value, out includeInList))
                        {
                            Log.Error("Failed to parse the {0} node for parameter {1}", ParamIncludeInList, id.HasValue ? id.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
                            throw new InvalidConfigurationException(string.Format("Could not parse the includeInList attribute"), GetType().FullName);
                        }

                        break;
                    case ParamTargetDevice:
                        // A device attribute that is present but blank is an error, not the same
                        // as leaving the attribute out.
                        if (!string.IsNullOrWhiteSpace(attr.Value))
                        {
                            targetDevice = attr.Value;
                        }
                        else
                        {
                            throw new InvalidConfigurationException(string.Format("Target device name must be specified with device attribute."), GetType().FullName);
                        }
                        break;
                    case ParamReadOnly:
                        if (!bool.TryParse(attr.Value, out readOnly))
                        {
                            throw new InvalidConfigurationException(string.Format("Could not parse the readOnly attribute from {0}", attr.Value), GetType().FullName);
                        }
                        break;
                    case PARAM_ATTRIBUTE_ID:

                        uint idTemp;
                        // Negative numbers, decimals and values above uint.MaxValue all fail here,
                        // for example "-1" or "4294967296".
                        if (!uint.TryParse(attr.Value, out idTemp))
                        {
                            throw new InvalidConfigurationException("Invalid id for the parameter", GetType().FullName);
                        }

                        id = idTemp;

                        break;


                    default:
                        // Any other attribute is kept by local name for the type-specific step.
                        // XML forbids repeated attributes on one element, so Add does not see a
                        // duplicate key in well-formed input.
                        attributes.Add(attr.LocalName, attr.Value);
                        break;


                }
            }

            // We must have the name and type
            if (name == null)
            {
                throw new InvalidConfigurationException("parameter name missing", GetType().FullName);
            }

            // The checks run in this order: name, then id, then type. The messages can name the
            // parameter because the earlier checks have already passed.
            if (!id.HasValue)
            {
                throw new InvalidConfigurationException(string.Format("parameter id missing for parameter {0}", name), GetType().FullName);
            }

            if (!type.HasValue)
            {
                throw new InvalidConfigurationException(string.Format("parameter type missing for parameter {0}", id.Value), GetType().FullName);
            }

            // check the child nodes
            if (node.HasChildNodes)
            {
                // This pass only checks which children are allowed and keeps the description text.
                // The value and element children themselves are read later by the enumeration and
                // struct overloads.
                foreach (XmlNode child in node.ChildNodes)
                {
                    switch (child.LocalName)
                    {
                        // parameter description
                        case ParameterDescriptionNode:
                            // If there are several description children, the last one wins.
                            description = child.InnerText;
                            break;

                        // if the descriptor is an EnumParameterDescriptor we can also have "value" elements
                        case "value":
                            // value children are allowed only for enumerations; for any other type
                            // they throw.
                            if (type.Value != ParameterType.Enumeration)
                            {
                                throw new InvalidConfigurationException(string.Format("parameter {0}/{1} has unsupported child nodes {2}", id, name, child.LocalName), GetType().FullName);
                            }
                            break;

                        case StructParameterElementNode:
                            if (type.Value != ParameterType.Struct)
                            {
                                throw new InvalidConfigurationException(string.Format("parameter {0}/{1} has unsupported child nodes {2}", id, name, child.LocalName), GetType().FullName);
                            }
                            break;


                        // unsupported node type
                        default:
                            // Comments and any other element names inside a parameter throw, so
                            // the element may contain only description, value or element children.
                            throw new InvalidConfigurationException(string.Format("parameter {0}/{1} has unsupported child nodes {2}", id, name, child.LocalName), GetType().FullName);
                    }
                }
            }

            // Create the correct type of parameter based on the parameter type
            retVal = CreateDescriptorForType(type.Value, numericType, id.Value, name);


            // Can parse the specific parameter attributes now that an instance 
            // of the correct parameter descriptor is instantiated
            if (type.HasValue)
            {
                // The cast in each case matches the type CreateDescriptorForType built for the
                // same ParameterType value.
                switch (type.Value)
                {
                    case ParameterType.Boolean:
                        retVal = new BooleanParameterDescriptor(id.Value, name);
                        ParseParameterSpecifics((BooleanParameterDescriptor)retVal, attributes);
                        break;

                    case ParameterType.Numeric:
                        // Numeric descriptors ignore set-aside attributes they do not recognise,
                        // while string and boolean descriptors throw on them.
                        ParseParameterSpecifics((NumericParameterDescriptor)retVal, attributes);
                        break;

                    case ParameterType.String:
                        ParseParameterSpecifics((StringParameterDescriptor)retVal, attributes);
                        break;

                    case ParameterType.Enumeration:
                        // Enumerations also need the node itself, to read the baseType attribute
                        // and the value children.
                        ParseParameterSpecifics((EnumerationParameterDescriptor)retVal, attributes, node);
                        break;

                    case ParameterType.Struct:
                        // The attributes are passed in but not read; the struct's elements come
                        // from its element children.
                        ParseParameterSpecifics((StructParameterDescriptor)retVal, attributes, node);
                        break;

                    default:
                        throw new InvalidConfigurationException(string.Format("Unsupported parameter type {0}", type.ToString()), GetType().FullName);
                }
            }

            // Assign common parameter properties
            retVal.Description = description;
            // These common properties are assigned after the type-specific step, so they overwrite
            // whatever that step set, including the Description set by the enumeration overload.
            retVal.IncludeInList = includeInList;
            retVal.TargetDevice = targetDevice;
            retVal.ReadOnly = readOnly;

            return retVal;
        }

        /// <summary>
        /// Maps a type string to a ParameterType. A string naming a NumericParameterType member
        /// becomes Numeric and also sets the out value; any other string throws, so callers never
        /// get null back.
        /// </summary>
        private ParameterType? parseParameterType(string value, out NumericParameterType? numericParameterType)
        {
            ParameterType? retVal = null;
            numericParameterType = null;

            // Try generic  type first
            ParameterType generic;
            NumericParameterType numericType;
            // Matching is case-sensitive because ignoreCase is false. Enum.TryParse also accepts
            // plain numeric strings, so a number succeeds here even if no member has that value.
            if (Enum.TryParse(value, false, out generic))
            {
                retVal = generic;

                Log.Debug("Parameter type = {0}", retVal);
            }

            // maybe it's a numeric type            
            else if (Enum.TryParse(value, false, out numericType))
            {
                // Every numeric kind collapses to ParameterType.Numeric; the exact kind travels
                // separately in numericParameterType.
                retVal = ParameterType.Numeric;
                numericParameterType = numericType;

                Log.Debug("Numeric parameter type = {0}", numericType);
            }
            else
            {
                Log.Debug("{0} is not a recognized type string", value);
                // The error is logged at debug level before the throw that ends the parse.
                throw new InvalidConfigurationException(string.Format("Could not parse type value {0}", value), GetType().FullName);
            }

            return retVal;
        }

        /// <summary>
        /// Creates an empty descriptor of the right class with only the id and name set. Any
        /// ParameterType value outside these five throws.
        /// </summary>
        private ControllerParameterDescriptor CreateDescriptorForType(ParameterType type, NumericParameterType? numericType, uint id, string name)
        {
            ControllerParameterDescriptor retVal = null;

            switch (type)
            {
                case ParameterType.Boolean:
                    retVal = new BooleanParameterDescriptor(id, name);
                    break;

                case ParameterType.Numeric:
                    // Needs numericType to be set, which parseParameterType does only when the
                    // type string named a NumericParameterType member.
                    retVal = new NumericParameterDescriptor((NumericParameterType)numericType, id, name);
                    break;

                case ParameterType.String:
                    retVal = new StringParameterDescriptor(id, name);
                    break;

                case ParameterType.Enumeration:
                    retVal = new EnumerationParameterDescriptor(id, name);
                    break;

                case ParameterType.Struct:
                    retVal = new StructParameterDescriptor(id, name);
                    break;

                default:
                    throw new InvalidConfigurationException(string.Format("Unsupported parameter type {0}", type.ToString()), GetType().FullName);
            }

            return retVal;
        }
        #endregion

        /// <summary>
        /// Reads an enumeration's baseType first, so each value child can be converted to the base
        /// type's value kind. A missing baseType throws before any value is read.
        /// </summary>
        private void ParseParameterSpecifics(EnumerationParameterDescriptor descriptor, Dictionary<string, string> attributes, XmlNode sourceNode)
        {
            if (attributes.ContainsKey("baseType"))
            {
                NumericParameterType? numericType;
                var baseType = attributes["baseType"];
                // The base type goes through the same type parser as a parameter's own type, so
                // "Boolean", "String" or a numeric kind name are all accepted.
                var parsedType = parseParameterType(baseType, out numericType);
                // The base descriptor takes the enumeration's own id and name; it serves only to
                // pick how value attributes are parsed.
                descriptor.BaseTypeDescriptor = CreateDescriptorForType(parsedType.Value, numericType, descriptor.Id, descriptor.Name);
                if (descriptor.BaseTypeDescriptor == null)
                {
                    throw new InvalidConfigurationException(string.Format("Parameter {0} unrecognized baseType value {1}", descriptor.Id, baseType ?? string.Empty), GetType().Name);
                }
            }
            else
            {
                throw new InvalidConfigurationException(string.Format("Parameter {0} missing baseType attribute", descriptor.Id), GetType().Name);
            }

            // Children are walked in document order, so AllowedValues follows the order of the
            // value elements in the file.
            if (sourceNode.HasChildNodes)
            {
                foreach (XmlNode child in sourceNode.ChildNodes)
                {
                    switch (child.LocalName)
                    {
                        case ParameterDescriptionNode:
                            // ParseParameterNode sets Description again afterwards from the same
                            // child, so both writes give the same text.
                            descriptor.Description = child.InnerText;
                            break;

                        case "value":
                            // A value element missing its name or its convertible value returns
                            // null and is dropped without an error.
                            var option = ParseEnumerationValueNode(descriptor, child);
                            if (option != null)
                            {
                                descriptor.AllowedValues.Add(option);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one option from a value element. Attributes are matched by qualified Name, and a
        /// value that is not converted leaves Value null, so the option is discarded.
        /// </summary>
        private EnumerationParameterOption ParseEnumerationValueNode(EnumerationParameterDescriptor descriptor, XmlNode valueNode)
        {
            var option = new EnumerationParameterOption();

            if (valueNode.Attributes != null)
            {
                foreach (XmlAttribute attr in valueNode.Attributes)
                {
                    switch (attr.Name)
                    {
                        case "name":
                            option.Name = attr.Value;
                            break;

                        case "value":
                            // The conversion follows the base descriptor's class. For a base type
                            // that is none of these three classes, such as an enumeration or
                            // struct, Value stays null.
                            if (descriptor.BaseTypeDescriptor is StringParameterDescriptor)
                            {
                                option.Value = attr.Value;
                            }
                            else if (descriptor.BaseTypeDescriptor is BooleanParameterDescriptor)
                            {
                                try
                                {
                                    // bool.Parse is case-insensitive, so "True" and "FALSE" both
                                    // work; other text becomes a configuration error.
                                    option.Value = bool.Parse(attr.Value);
                                }
                                catch (FormatException)
                                {
                                    throw new InvalidConfigurationException("Failed to parse a boolean when extracting the EnumerationParameter", GetType().Name);
                                }
                            }
                            else if (descriptor.BaseTypeDescriptor is NumericParameterDescriptor)
                            {
                                try
                                {
                                    // The parser gets a 64-bit width whatever the base type's
                                    // size, with only the signedness taken from the base type.
                                    var signed = ((NumericParameterDescriptor)descriptor.BaseTypeDescriptor).Signed;
                                    option.Value = NumericStringParser.Parse(attr.Value, 64, signed);
                                }
                                catch (ArgumentException)
                                {
                                    throw new InvalidConfigurationException("Failed to parse a numeric parameter when extracting the enumeration parameter value", GetType().Name);
                                }
                            }
                            break;

                        // label is accepted but not stored on the option.
                        case "label":
                            break;
                    }
                }
            }

            // Both parts are required: a name with an unconvertible value, or a value with no
            // name, yields null.
            if (option.Value != null && option.Name != null)
            {
                return option;
            }

            return null;
        }

        /// <summary>
        /// Fills a struct descriptor from its element children, in document order; any other
        /// children are skipped here.
        /// </summary>
        private void ParseParameterSpecifics(StructParameterDescriptor descriptor, Dictionary<string, string> attributes, XmlNode sourceNode)
        {
            // Running index of elements added so far; it becomes each element's id, so the ids are
            // 0, 1, 2 in document order.
            uint elementCount = 0;

            if (sourceNode.HasChildNodes)
            {
                foreach (XmlNode child in sourceNode.ChildNodes)
                {
                    if (child.LocalName == StructParameterElementNode)
                    {
                        // ParseStructElementNode either returns a descriptor or throws, so the
                        // counter advances once per element child.
                        var element = ParseStructElementNode(child, elementCount);
                        if (element != null)
                        {
                            descriptor.Elements.Add(element);
                            elementCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses one struct member the way ParseParameterNode parses a parameter, but without id
        /// or device attributes. The id is the member's position, and struct types are not allowed
        /// as members.
        /// </summary>
        private ControllerParameterDescriptor ParseStructElementNode(XmlNode elementNode, uint elementCount)
        {
            ControllerParameterDescriptor retVal = null;

            string name = null;
            // Unrecognised attributes are never added to this dictionary, so the type-specific
            // calls below receive it empty and apply no extra attributes.
            var attributes = new Dictionary<string, string>();
            ParameterType? type = null;
            NumericParameterType? numericType = null;
            var description = string.Empty;
            var readOnly = false;
            var includeInList = true;

            if (elementNode.Attributes != null)
            {
                foreach (XmlAttribute attr in elementNode.Attributes)
                {
                    // Matched by qualified Name; attributes with other names are ignored without
                    // an error.
                    switch (attr.Name)
                    {
                        case "name":
                            name = attr.Value;
                            Log.Debug("Parameter name {0}", name);
                            break;
                        case PARAM_ATTRIBUTE_TYPE:
                            type = parseParameterType(attr.Value, out numericType);
                            break;
                        case ParamIncludeInList:
                            if (!bool.TryParse(attr.Value, out includeInList))
                            {
                                Log.Error("Failed to parse the {0} node for element {1}", attr.Name, name);
                                throw new InvalidConfigurationException(string.Format("Could not parse the includeInList attribute"), GetType().FullName);
                            }
                            break;
                        case ParamReadOnly:
                            if (!bool.TryParse(attr.Value, out readOnly))
                            {
                                throw new InvalidConfigurationException(string.Format("Could not parse the readOnly attribute from {0}", attr.Value), GetType().FullName);
                            }
                            break;
                    }
                }
            }

            // Name and type are required, just as for a top-level parameter; there is no id to
            // check.
            if (name == null)
            {
                throw new InvalidConfigurationException("parameter name missing", GetType().FullName);
            }

            if (!type.HasValue)
            {
                throw new InvalidConfigurationException(string.Format("parameter type missing for element {0}", name), GetType().FullName);
            }

            // Only description, and value for enumeration elements, may appear inside an element;
            // anything else throws.
            if (elementNode.HasChildNodes)
            {
                foreach (XmlNode child in elementNode.ChildNodes)
                {
                    if (child.LocalName == ParameterDescriptionNode)
                    {
                        description = child.InnerText;
                    }
                    else if (type.Value != ParameterType.Enumeration || child.LocalName != "value")
                    {
                        throw new InvalidConfigurationException(string.Format("Element {0} has unsupported child nodes {1}", name, child.LocalName), GetType().FullName);
                    }
                }
            }

            // elementCount serves as the member's id, so the first member of a struct gets id 0.
            retVal = CreateDescriptorForType(type.Value, numericType, elementCount, name);

            switch (type.Value)
            {
                case ParameterType.Boolean:
                    retVal = new BooleanParameterDescriptor(elementCount, name);
                    ParseParameterSpecifics((BooleanParameterDescriptor)retVal, attributes);
                    break;

                case ParameterType.Numeric:
                    ParseParameterSpecifics((NumericParameterDescriptor)retVal, attributes);
                    break;

                case ParameterType.String:
                    ParseParameterSpecifics((StringParameterDescriptor)retVal, attributes);
                    break;

                case ParameterType.Enumeration:
                    ParseParameterSpecifics((EnumerationParameterDescriptor)retVal, attributes, elementNode);
                    break;

                // A struct nested as a member, or any other type, ends the parse here.
                default:
                    throw new InvalidConfigurationException(string.Format("Unsupported parameter type {0}", type.ToString()), GetType().FullName);
            }

            retVal.Description = description;
            retVal.IncludeInList = includeInList;
            retVal.ReadOnly = readOnly;

            return retVal;
        }

        /// <summary>
        /// Applies the set-aside attributes to a numeric descriptor. Unknown keys are ignored.
        /// minValue and maxValue are parsed at the width and signedness the descriptor reports.
        /// </summary>
        private void ParseParameterSpecifics(NumericParameterDescriptor descriptor, Dictionary<string, string> attributes)
        {
            foreach (KeyValuePair<string, string> pair in attributes)
            {
                switch (pair.Key)
                {
                    case ParamAttrUseUpDown:
                        ParseUpDownAttribute(descriptor, pair.Value);
                        break;

                    case ParameterScaleAttribute:
                        ParseScaleAttribute(descriptor, pair.Value);
                        break;

                    case ParameterUnitsAttribute:
                        descriptor.Units = pair.Value;
                        break;

                    case "minValue":
                        // Size is the width in bytes. Only 1, 2, 4 and 8 are handled; for any
                        // other size the bound is not set.
                        switch (descriptor.Size)
                        {
                            case 1:
                                if (descriptor.Signed)
                                {
                                    ParseMinValueSigned8(descriptor, pair.Value);
                                }
                                else
                                {
                                    ParseMinValueUnsigned8(descriptor, pair.Value);
                                }
                                break;
                            case 2:
                                if (descriptor.Signed)
                                {
                                    ParseMinValueSigned16(descriptor, pair.Value);
                                }
                                else
                                {
                                    ParseMinValueUnsigned16(descriptor, pair.Value);
                                }
                                break;
                            case 4:
                                if (descriptor.Signed)
                                {
                                    ParseMinValueSigned32(descriptor, pair.Value);
                                }
                                else
                                {
                                    ParseMinValueUnsigned32(descriptor, pair.Value);
                                }
                                break;
                            case 8:
                                if (descriptor.Signed)
                                {
                                    ParseMinValueSigned64(descriptor, pair.Value);
                                }
                                else
                                {
                                    ParseMinValueUnsigned64(descriptor, pair.Value);
                                }
                                break;
                        }
                        // Example: Size 2, signed, minValue "-40": short.TryParse succeeds and
                        // SetMinValue receives -40 as a long. With Size 1, unsigned, "300" fails
                        // byte.TryParse and no minimum is set.
                        break;

                    // Same dispatch as for minValue, routed to the SetMaxValue helpers.
                    case "maxValue":
                        switch (descriptor.Size)
                        {
                            case 1:
                                if (descriptor.Signed)
                                {
                                    ParseMaxValueSigned8(descriptor, pair.Value);
                                }
                                else
                                {
                                    ParseMaxValueUnsigned8(descriptor, pair.Value);
                                }
                                break;
                            case 2:
                                if (descriptor.Signed)
                                {
                                    ParseMaxValueSigned16(descriptor, pair.Value);
                                }
                                else
                                {
                                    ParseMaxValueUnsigned16(descriptor, pair.Value);
                                }
                                break;
                            case 4:
                                if (descriptor.Signed)
                                {
                                    ParseMaxValueSigned32(descriptor, pair.Value);
                                }
                                else
                                {
                                    ParseMaxValueUnsigned32(descriptor, pair.Value);
                                }
                                break;
                            case 8:
                                if (descriptor.Signed)
                                {
                                    ParseMaxValueSigned64(descriptor, pair.Value);
                                }
                                else
                                {
                                    ParseMaxValueUnsigned64(descriptor, pair.Value);
                                }
                                break;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        // Summary:
        //     Sets the min value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the 8-bit integral value
        //
        private void ParseMinValueSigned8(NumericParameterDescriptor descriptor, string value)
        {
            sbyte parsedValue;
            // A value that does not fit in an sbyte, or is not a number, is ignored and leaves the
            // minimum unchanged, for example "200".
            if (sbyte.TryParse(value, out parsedValue))
            {
                // The widening cast to long picks the signed SetMinValue overload.
                descriptor.SetMinValue((long)parsedValue);
            }
        }

        // Summary:
        //     Sets the max value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the 8-bit integral value
        //
        private void ParseMaxValueSigned8(NumericParameterDescriptor descriptor, string value)
        {
            sbyte parsedValue;
            // Out-of-range or non-numeric text leaves the maximum unchanged.
            if (sbyte.TryParse(value, out parsedValue))
            {
                descriptor.SetMaxValue((long)parsedValue);
            }
        }

        // Summary:
        //     Sets the min value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the 16-bit integral value
        //
        private void ParseMinValueSigned16(NumericParameterDescriptor descriptor, string value)
        {
            short parsedValue;
            // Accepts -32768 through 32767; anything else is skipped without an error.
            if (short.TryParse(value, out parsedValue))
            {
                descriptor.SetMinValue((long)parsedValue);
            }
        }

        // Summary:
        //     Sets the max value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the 16-bit integral value
        //
        private void ParseMaxValueSigned16(NumericParameterDescriptor descriptor, string value)
        {
            short parsedValue;
            if (short.TryParse(value, out parsedValue))
            {
                descriptor.SetMaxValue((long)parsedValue);
            }
        }


        // Summary:
        //     Sets the min value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the 32-bit integral value
        //
        private void ParseMinValueSigned32(NumericParameterDescriptor descriptor, string value)
        {
            int parsedValue;
            // int.TryParse uses the current culture's number format.
            if (int.TryParse(value, out parsedValue))
            {
                descriptor.SetMinValue((long)parsedValue);
            }
        }

        // Summary:
        //     Sets the max value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the 32-bit integral value
        //
        private void ParseMaxValueSigned32(NumericParameterDescriptor descriptor, string value)
        {
            int parsedValue;
            if (int.TryParse(value, out parsedValue))
            {
                descriptor.SetMaxValue((long)parsedValue);
            }
        }

        // Summary:
        //     Sets the min value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the 64-bit integral value
        //
        private void ParseMinValueSigned64(NumericParameterDescriptor descriptor, string value)
        {
            long parsedValue;
            // Already a long, so the value goes straight to SetMinValue without widening.
            if (long.TryParse(value, out parsedValue))
            {
                descriptor.SetMinValue(parsedValue);
            }
        }

        // Summary:
        //     Sets the max value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the 64-bit integral value
        //
        private void ParseMaxValueSigned64(NumericParameterDescriptor descriptor, string value)
        {
            long parsedValue;
            if (long.TryParse(value, out parsedValue))
            {
                descriptor.SetMaxValue(parsedValue);
            }
        }

        // Summary:
        //     Sets the min value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the unsigned 8-bit integral value
        //
        private void ParseMinValueUnsigned8(NumericParameterDescriptor descriptor, string value)
        {
            byte parsedValue;
            // Convert.ToUInt64 widens the byte so that the unsigned SetMinValue overload is used;
            // "-1" fails byte.TryParse and is skipped.
            if (byte.TryParse(value, out parsedValue))
            {
                descriptor.SetMinValue(Convert.ToUInt64(parsedValue));
            }
        }

        // Summary:
        //     Sets the max value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the unsigned 8-bit integral value
        //
        private void ParseMaxValueUnsigned8(NumericParameterDescriptor descriptor, string value)
        {
            byte parsedValue;
            // Unsigned widths route through the ulong overload, keeping them apart from the signed
            // bounds.
            if (byte.TryParse(value, out parsedValue))
            {
                descriptor.SetMaxValue(Convert.ToUInt64(parsedValue));
            }
        }

        // Summary:
        //     Sets the min value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the unsigned 16-bit integral value
        //
        private void ParseMinValueUnsigned16(NumericParameterDescriptor descriptor, string value)
        {
            ushort parsedValue;
            // Accepts 0 through 65535.
            if (ushort.TryParse(value, out parsedValue))
            {
                descriptor.SetMinValue(Convert.ToUInt64(parsedValue));
            }
        }

        // Summary:
        //     Sets the max value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the unsigned 16-bit integral value
        //
        private void ParseMaxValueUnsigned16(NumericParameterDescriptor descriptor, string value)
        {
            ushort parsedValue;
            if (ushort.TryParse(value, out parsedValue))
            {
                descriptor.SetMaxValue(Convert.ToUInt64(parsedValue));
            }
        }


        // Summary:
        //     Sets the min value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the unsigned 32-bit integral value
        //
        private void ParseMinValueUnsigned32(NumericParameterDescriptor descriptor, string value)
        {
            uint parsedValue;
            // Accepts 0 through 4294967295.
            if (uint.TryParse(value, out parsedValue))
            {
                descriptor.SetMinValue(Convert.ToUInt64(parsedValue));
            }
        }

        // Summary:
        //     Sets the max value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the unsigned 32-bit integral value
        //
        private void ParseMaxValueUnsigned32(NumericParameterDescriptor descriptor, string value)
        {
            uint parsedValue;
            if (uint.TryParse(value, out parsedValue))
            {
                descriptor.SetMaxValue(Convert.ToUInt64(parsedValue));
            }
        }

        // Summary:
        //     Sets the min value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the unsigned 64-bit integral value
        //
        private void ParseMinValueUnsigned64(NumericParameterDescriptor descriptor, string value)
        {
            ulong parsedValue;
            // Accepts the full unsigned 64-bit range, which a long could not hold.
            if (ulong.TryParse(value, out parsedValue))
            {
                descriptor.SetMinValue(parsedValue);
            }
        }

        // Summary:
        //     Sets the max value for the specified numeric parameter descriptor
        //
        // Parameters:
        //   descriptor: 
        //     Numeric parameter descriptor
        //
        //   value:
        //     A textual representation of the unsigned 64-bit integral value
        //
        private void ParseMaxValueUnsigned64(NumericParameterDescriptor descriptor, string value)
        {
            ulong parsedValue;
            if (ulong.TryParse(value, out parsedValue))
            {
                descriptor.SetMaxValue(parsedValue);
            }
        }

        /// <summary>
        /// Unlike minValue and maxValue, a scale that is not a valid int aborts the parse.
        /// </summary>
        private void ParseScaleAttribute(NumericParameterDescriptor descriptor, string value)
        {
            int scaleValue;

            if (int.TryParse(value, out scaleValue))
            {
                descriptor.Scale = scaleValue;
            }
            else
            {
                throw new InvalidConfigurationException(string.Format("Could not parse {0}, expected int", ParameterScaleAttribute), GetType().FullName);
            }
        }

        /// <summary>
        /// Returns the parsed bool. bool.TryParse accepts "true" or "false" in any case; other text
        /// throws.
        /// </summary>
        private bool ParseUpDownAttribute(string value)
        {
            bool retVal;
            if (bool.TryParse(value, out retVal))
            {
                return retVal;
            }

            throw new InvalidConfigurationException(string.Format("Could not parse {0}, expected bool", ParamAttrUseUpDown), GetType().FullName);
        }

        /// <summary>
        /// Wrapper used by the numeric overload so that a failure there surfaces as
        /// InvalidConfigurationException.
        /// </summary>
        private void ParseUpDownAttribute(NumericParameterDescriptor descriptor, string value)
        {
            descriptor.UseUpDownControl = ParseUpDownAttribute(value);
        }

        #region Apply Attributes to Implementation Types

        /// <summary>
        /// A string parameter accepts only minLength and maxLength among its set-aside attributes;
        /// any other attribute aborts the parse.
        /// </summary>
        private void ParseParameterSpecifics(StringParameterDescriptor descriptor, Dictionary<string, string> attributes)
        {
            foreach (KeyValuePair<string, string> pair in attributes)
            {
                switch (pair.Key)
                {
                    case "minLength":
                        var minLength = 0;
                        // Any int is stored, negatives included; this method does not check it
                        // against maxLength.
                        if (int.TryParse(pair.Value, out minLength))
                        {
                            descriptor.MinimumLength = minLength;
                        }
                        else
                        {
                            throw new InvalidConfigurationException(string.Format("Could not parse minLength, expected integer"), GetType().FullName);
                        }
                        break;

                    case "maxLength":
                        var maxLength = 0;
                        if (int.TryParse(pair.Value, out maxLength))
                        {
                            descriptor.MaximumLength = maxLength;
                        }
                        else
                        {
                            throw new InvalidConfigurationException(string.Format("Could not parse maxLength, expected integer"), GetType().FullName);
                        }

                        break;

                    // Any attribute that ParseParameterNode set aside for a string parameter must
                    // be one of the two lengths.
                    default:
                        throw new InvalidConfigurationException(string.Format("string parameter unexpected attribute {0}", pair.Key), GetType().FullName);
                }
            }
        }

        /// <summary>
        /// A boolean parameter may carry only onLabel and offLabel; both are stored as given.
        /// </summary>
        private void ParseParameterSpecifics(BooleanParameterDescriptor descriptor, Dictionary<string, string> attributes)
        {
            foreach (KeyValuePair<string, string> pair in attributes)
            {
                switch (pair.Key)
                {
                    case "onLabel":
                        descriptor.OnLabel = pair.Value;
                        break;
                    case "offLabel":
                        descriptor.OffLabel = pair.Value;
                        break;
                    // Any other attribute on a boolean parameter throws.
                    default:
                        throw new InvalidConfigurationException(string.Format("boolean parameter unexpected attribute {0}", pair.Key), GetType().FullName);
                }
            }
        }

        #endregion apply attributes

        /// <summary>
        /// Reads the application section: an optional window title plus the child sections for
        /// features, connections, logo and taskbar icon.
        /// </summary>
        private void ParseApplicationSection(XmlNode child)
        {
            string windowTitle = null;

            // Attributes other than windowTitle are ignored.
            foreach (XmlAttribute attrib in child.Attributes)
            {
                switch (attrib.LocalName)
                {
                    case "windowTitle":
                        windowTitle = attrib.Value;
                        break;
                    default:
                        break;
                }
            }

            // Unknown child elements are ignored here, unlike in the stricter parameter sections.
            if (child.HasChildNodes)
            {
                foreach (XmlNode node in child.ChildNodes)
                {
                    switch (node.LocalName)
                    {
                        case "features":
                            ParseApplicationFeaturesSection(node);
                            break;
                        case "connections":
                            ParseConnectionsSection(node);
                            break;
                        case "companyLogo":

                            // The image is decoded before the backColor attribute is read, so an
                            // invalid Base64 body throws before the colour is checked.
                            _configuration.Logo = ParseLogoNode(node);
                            ParseLogoColorAttribute(node);
                            break;

                        case "taskbarIconFile":
                            // taskbarIconFile stores the trimmed text, while taskbarIcon decodes
                            // embedded icon data; the configuration can hold both.
                            _configuration.TaskbarIconName = ParseTaskbarIconNameNode(node);
                            break;

                        case "taskbarIcon":
                            _configuration.TaskbarIcon = ParseTaskbarIconNode(node);
                            break;

                    }
                }
            }

            // The title is applied only when the attribute was present, so the configuration's
            // existing title is otherwise kept.
            if (windowTitle != null)
            {
                _configuration.WindowTitle = windowTitle;
            }
        }

        /// <summary>
        /// Returns the element's text with leading and trailing whitespace removed.
        /// </summary>
        private string ParseTaskbarIconNameNode(XmlNode iconNode)
        {
            return iconNode.InnerText.Trim();
        }

        private Icon ParseTaskbarIconNode(XmlNode iconNode)
        {
            // The trimmed text must be Base64; Convert.FromBase64String throws FormatException
            // otherwise.
            var memStream = new MemoryStream(Convert.FromBase64String(iconNode.InnerText.Trim()));
            return new Icon(memStream);
        }

        private Image ParseLogoNode(XmlNode logoNode)
        {
            // Convert.FromBase64String skips whitespace characters, so line-wrapped Base64 in the
            // element body still decodes.
            var rawImage = Image.FromStream(new MemoryStream(Convert.FromBase64String(logoNode.InnerText)));
            var retVal = new MemoryStream();
            rawImage.Save(retVal, ImageFormat.Bmp);

            return rawImage;
        }

        private void ParseLogoColorAttribute(XmlNode logoNode)
        {
            // An element that has no attributes at all keeps the default logo background colour.
            if (logoNode.Attributes != null && logoNode.Attributes.Count == 0)
            {
                return;
            }
            Log.Debug("Parsing the backColor attribute");
            var attr = logoNode.Attributes["backColor"];
            var colorString = attr.Value;

            // The pattern is not anchored and allows no spaces. "rgb(10,20,30)" yields 10, 20 and
            // 30, while "10, 20, 30" does not match and throws.
            var pattern = new Regex(@"(\d+),(\d+),(\d+)");
            if (pattern.IsMatch(colorString))
            {
                var match = pattern.Match(colorString);
                var rValue = match.Groups[1].Value;
                var gValue = match.Groups[2].Value;
                var bValue = match.Groups[3].Value;

                // Each channel goes through int.Parse; a channel above 255, such as "300", makes
                // Color.FromArgb throw ArgumentException.
                _configuration.LogoBackColor = Color.FromArgb(1, int.Parse(rValue), int.Parse(gValue), int.Parse(bValue));
            }
            else
            {
                // The lambda builds the message only if the Fatal level is enabled.
                Log.Fatal(() => string.Format("Invalid Input for the backColor attribute:  {0}", colorString));
                throw new InvalidConfigurationException("Invalid backColor attribute", typeof(XmlConfigurationParser).FullName);
            }
        }

        /// <summary>
        /// Sets one Enable flag per known feature element. Unknown features are skipped, and a
        /// feature without a parsable enabled attribute leaves its flag as it was.
        /// </summary>
        private void ParseApplicationFeaturesSection(XmlNode applicationNode)
        {
            bool enabled;

            foreach (XmlNode featureRoot in applicationNode.ChildNodes)
            {
                switch (featureRoot.LocalName)
                {
                    case "reprogramming":
                        Log.Debug("Parsing features/{0}", "reprogramming");
                        // The flag is written only when the helper returns true, that is, when an
                        // enabled attribute was present and parsed.
                        if (ParseApplicationFeatureNode(featureRoot, out enabled))
                        {
                            _configuration.EnableReprogramming = enabled;
                        }

                        break;

                    case ParameterRootNode:
                        Log.Debug("Parsing features/{0}", ParameterRootNode);
                        if (ParseApplicationFeatureNode(featureRoot, out enabled))
                        {
                            _configuration.EnableParameters = enabled;
                        }

                        break;

                    case "dateTime":
                        Log.Debug("Parsing features/{0}", "dateTime");
                        if (ParseApplicationFeatureNode(featureRoot, out enabled))
                        {
                            _configuration.EnableDateTime = enabled;
                        }

                        break;

                    case "liveData":
                        Log.Debug("Parsing features/{0}", "liveData");
                        if (ParseApplicationFeatureNode(featureRoot, out enabled))
                        {
                            _configuration.EnableLiveData = enabled;
                        }

                        break;

                    case "messages":
                        Log.Debug("Parsing features/{0}", "messages");
                        if (ParseApplicationFeatureNode(featureRoot, out enabled))
                        {
                            _configuration.EnableMessagesWindow = enabled;
                        }

                        break;

                    case "files":
                        Log.Debug("Parsing features/{0}", "files");
                        if (ParseApplicationFeatureNode(featureRoot, out enabled))
                        {
                            _configuration.EnableFiles = enabled;
                        }

                        break;

                    case DataLoggingNode:
                        Log.Debug("Parsing features/{0}", DataLoggingNode);
                        if (ParseApplicationFeatureNode(featureRoot, out enabled))
                        {
                            _configuration.EnableDataLogging = enabled;
                        }

                        break;

                    case "multiConfig":
                        Log.Debug("Parsing features/{0}", "multiConfig");
                        if (ParseApplicationFeatureNode(featureRoot, out enabled))
                        {
                            _configuration.EnableMultipleConfigurations = enabled;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns whether an enabled attribute was found and parsed, with its value in enabled.
        /// Any other attribute on a feature element throws.
        /// </summary>
        private bool ParseApplicationFeatureNode(XmlNode featureNode, out bool enabled)
        {
            enabled = false;
            var retVal = false;

            foreach (XmlAttribute attribute in featureNode.Attributes)
            {
                switch (attribute.LocalName)
                {
                    case "enabled":
                        // A value such as "yes" makes TryParse return false, so the caller leaves
                        // the feature's setting unchanged.
                        retVal = bool.TryParse(attribute.Value, out enabled);
                        break;
                    default:
                        throw new UnknownAttributeException(featureNode.LocalName, attribute.LocalName, GetType().FullName);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads each connection element. j1939 and wifi set connection settings, usb is accepted
        /// with nothing to store, and any other name throws.
        /// </summary>
        private void ParseConnectionsSection(XmlNode connectionsRoot)
        {
            if (connectionsRoot.HasChildNodes)
            {
                foreach (XmlNode connectionNode in connectionsRoot.ChildNodes)
                {
                    switch (connectionNode.LocalName)
                    {

                        case "j1939":
                            ParseJ1939ConnectionSettings(connectionNode);
                            break;

                        // Usb is accepted so that it does not fall into the throwing default
                        // case, but it carries no settings.
                        case "wifi":
                            // The address may be absent; the null-conditional reads leave Address
                            // null instead of throwing.
                            ParsedConfiguration.ConnectionSettings.Wifi = new WifiConnectionSettings { Address = connectionNode.Attributes?["address"]?.Value };
                            break;

                        case "usb":
                            break;

                        // Throw the exception at configuration parsing time
                        // rather than have things blow up at connection creation time

                        default:
                            // Comment nodes also reach this case, since their LocalName is
                            // "#comment".
                            throw new InvalidConfigurationException(
                            string.Format("Unrecognized connection type: InvalidType", connectionNode.Name),GetType().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Only the enabled attribute is read; other attributes, and an enabled value that is not a
        /// bool, are ignored.
        /// </summary>
        private void ParseJ1939ConnectionSettings(XmlNode node)
        {
            if (node.Attributes != null)
            {
                foreach (XmlAttribute attrib in node.Attributes)
                {
                    bool enable;
                    if (attrib.LocalName == "enabled"
                        && bool.TryParse(attrib.Value, out enable))
                    {
                        ParsedConfiguration.ConnectionSettings.EnableJ1939 = enable;
                    }
                }
            }
        }

        /// <summary>
        /// Each page element becomes a DataPage appended to the configuration in document order;
        /// any other child throws.
        /// </summary>
        private void ParseDataPagesSection(XmlNode child)
        {
            DataPage dataPage = null;

            Log.Debug("ParseDataPagesSection");

            foreach (XmlNode dataPageNode in child.ChildNodes)
            {
                switch (dataPageNode.LocalName)
                {
                    case DataPageNode:
                        dataPage = ParseDataPage(dataPageNode);
                        if (dataPage != null)
                        {
                            Log.Debug("Successfully parsed live data page definition {0}", dataPage.Title);
                            
                            _configuration.DataPages.Add(dataPage);
                        }

                        break;

                    default:
                        throw new InvalidConfigurationException(string.Format("Unexpected node of type {0} in data pages section", dataPageNode.LocalName), GetType().FullName);
                }
            }
        }

        /// <summary>
        /// Builds a page from its optional title attribute and its dataPoint children. Any other
        /// attribute or child element throws UnknownAttributeException.
        /// </summary>
        private DataPage ParseDataPage(XmlNode pageNode)
        {
            DataPage retVal = null;
            foreach (XmlAttribute attribute in pageNode.Attributes)
            {
                switch (attribute.LocalName)
                {
                    case DataPageTitleAttribute:
                        retVal = new DataPage() { Title = attribute.Value } ;
                        Log.Debug("ParseDataPage - title {0}", attribute.Value);
                        break;
                    default:
                        throw new UnknownAttributeException(DataPageNode, attribute.LocalName, GetType().FullName);
                }
            }

            // A page without a title is numbered from the pages added so far: with two pages
            // already in the configuration, this one becomes "Data Page 3".
            if (retVal == null)
            {
                retVal = new DataPage() { Title = string.Format("Data Page {0}", _configuration.DataPages.Count + 1) };
            }

            if (pageNode.HasChildNodes)
            {
                foreach (XmlNode dataPoint in pageNode.ChildNodes)
                {
                    switch (dataPoint.LocalName)
                    {
                        case DataPointNode:
                            var parsedPoint = ParseDataPointNode(dataPoint);
                            if (parsedPoint != null)
                            {
                                retVal.Parameters.Add(parsedPoint);
                            }

                            break;

                        default:
                            // Comment nodes inside a page also throw here, with the child's name
                            // reported as the attribute name.
                            throw new UnknownAttributeException(DataPageNode, dataPoint.LocalName, GetType().FullName);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads a data point: the parameter attribute holds the id and label is optional. Any
        /// other attribute throws.
        /// </summary>
        private DataPoint ParseDataPointNode(XmlNode dataPointNode)
        {
            uint? paramId = null;
            string label = null;
            foreach (XmlAttribute attrib in dataPointNode.Attributes)
            {
                switch (attrib.LocalName)
                {
                    // The matched attribute name is "parameter", the same text as the parameter
                    // element name.
                    case ParameterNode:
                        try
                        {
                            paramId = uint.Parse(attrib.Value);
                        }
                        catch (Exception)
                        {
                            // Any parse failure, such as "-1" or "abc", is treated as a missing id
                            // and reported by the check below.
                            paramId = null;
                        }

                        break;

                    case "label":
                        label = attrib.Value;
                        break;

                    default:
                        throw new InvalidConfigurationException(string.Format("Unexpected attribute of type {0} in dataPoint definition", attrib.LocalName), GetType().FullName);
                }
            }

            // A data point without a valid id cannot be linked to a parameter, so it aborts the
            // parse.
            if (!paramId.HasValue)
            {
                throw new InvalidConfigurationException(string.Format("Missing parameter identifier in dataPoint definition"), typeof(XmlConfigurationParser).FullName);
            }

            // Example: parameter="12" label="Speed" gives Name "Speed" and Id 12; without a label
            // Name is null.
            return new DataPoint() { Name = label, Id = paramId.Value };
        }

        /// <summary>
        /// Builds the data-logging id list from the section's child elements and assigns it to the
        /// configuration.
        /// </summary>
        private void ParseDataLoggingSection(XmlNode child)
        {
            Log.Debug("ParseDataLoggingSection");

            
            var loggingIds = new List<DataLoggingId>();
            // Every child element becomes an entry, whatever its element name. Other child nodes,
            // such as text or comment nodes, are skipped. A child without a name attribute gives
            // an entry with a null Name.
            foreach (XmlNode dataPageNode in child.ChildNodes)
            {       
                if (dataPageNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                var id = new DataLoggingId();
                // The null-conditional on the indexer gives a null Name when the name attribute is
                // missing.
                id.Name = dataPageNode.Attributes["name"]?.InnerText;
                loggingIds.Add(id);
            }

            // Replaces any list the configuration held before; Parse allows this section only once
            // per call.
            _configuration.DataLogging = loggingIds;
        }

        #region IConfigurationParser implementation

        /// <summary>
        /// Returns the live object being filled, so reading it during or after a failed Parse shows
        /// whatever sections were completed.
        /// </summary>
        public ApplicationConfiguration ParsedConfiguration
        {
            get
            {
                return _configuration;
            }
        }
        #endregion
    }
}
