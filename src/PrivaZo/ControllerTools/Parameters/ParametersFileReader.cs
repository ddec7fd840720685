/*
 * Loads a parameter XML file and turns it into header data, parameter entries and messages. Open
 * has to succeed first; it loads the document and clears every cached result. GetHeader finds the
 * root "parameters" element and parses its attributes once. Read then collects each child element
 * of that root as an id/value entry. Unusable entries become text messages, while a bad header
 * attribute throws.
 */
using System;
using NLog;
using System.Xml;
using System.Collections.Generic;
using PrivaZo.ControllerTools.Common;
using System.IO;

namespace PrivaZo.ControllerTools.Parameters {
    public class ParametersFileReader : IDisposable {

        private XmlDocument                    _document;
        private ParameterFileHeaderData        _header;
        private List<ParameterFileUnit>        _parameters;
        private List<string>                   _messages;
        private XmlNode                        _rootNode;

        private static readonly Logger         Log = LogManager.GetLogger("ParametersFileReader");

        /// <summary>
        /// Returns true only when the file loads as XML. A missing file or malformed XML is logged
        /// at debug level and returns false, and any other exception reaches the caller.
        /// </summary>
        public bool Open(string filename) {
            _document = new XmlDocument { XmlResolver = null };
            // Clearing the cached fields stops results from a previously opened file from being
            // returned for this one.
            _header = null; _rootNode = null; _parameters = null; _messages = null;
            try {
                _document.Load(filename);
                return true;
            } catch (FileNotFoundException exception1) {
                Log.Debug(exception1, "File not found");
                return false;
            } catch (XmlException exception2) {
                Log.Debug(exception2, "XML problem");
                return false;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                _document = null;
            }
        }

        public void Close() {
            _document = null;
        }

        private bool GetRootNode() {
            if (_document.HasChildNodes) {
                // GetElementsByTagName searches the whole document in order, so the first
                // "parameters" element found is used as the root.
                var parameterNodes = _document.GetElementsByTagName(ParameterRootAttributes.NodeName);
                if (parameterNodes.Count == 0) return false;

                _rootNode = parameterNodes[0];
                return (_rootNode.LocalName == ParameterRootAttributes.NodeName);
            }
            return false;
        }

        /// <summary>
        /// Parses the header at most once per opened file and returns null when no root node is
        /// found.
        /// </summary>
        public ParameterFileHeaderData GetHeader() {
            if ((_header == null) && GetRootNode()) {
                _header = new ParameterFileHeaderData();
                ExtractHeader();
            }
            return _header;
        }

        public ParameterFile Read() {
            if (_header == null) {
                GetHeader();
            }

            // ExtractParameters reads _rootNode, which only GetHeader sets (through GetRootNode),
            // so the header step has to come first.
            ExtractParameters();
            return new ParameterFile {
                Header = _header,
                Items = _parameters,
                Messages = _messages
            };
        }

        private void ExtractHeader() {
            // Any attribute outside the three known names is ignored. The signature has to parse
            // as a Guid; the braced "B" form the generator writes is accepted.
            foreach (XmlAttribute paramNode in _rootNode.Attributes) {
                var attributeValue = paramNode.LocalName;
                switch (attributeValue) {
                    case ParameterRootAttributes.Name:
                        _header.Name = paramNode.Value;
                        break;

                    case ParameterRootAttributes.Generated:
                        if (DateTime.TryParse(paramNode.Value, out DateTime generatedTime)) {
                            _header.Created = generatedTime;
                        } else {
                            throw new ControllerToolsException("Attempt to parse the generated attribute failed (not a valid DateTime)");
                        }
                        break;

                    case ParameterRootAttributes.Signature:
                        if (Guid.TryParse(paramNode.Value, out Guid headerId)){
                            _header.Signature = headerId;
                        }
                        else {
                            throw new ControllerToolsException("Attempt to parse the signature attribute failed (not a valid Guid)");
                        }
                        break;
                }
            }
        }

        private void ExtractParameters() {
            // The list is created only when absent, so a second Read on the same open file appends
            // its entries again; Open resets the list to null.
            if (_parameters == null) {
                _parameters = new List<ParameterFileUnit>();
            }

            // Messages are rebuilt on every call, so they cover only the latest read.
            _messages = new List<string>();

            if (_rootNode.HasChildNodes) {
                // The child element's name isn't checked, so any child element that carries an id
                // attribute becomes an entry.
                foreach (XmlElement node in _rootNode.ChildNodes) {
                    if (node.HasAttribute(ParameterAttributes.Id) == false) {
                        var outerXml = string.Empty;
                        if (node.OuterXml != null) {
                            outerXml = node.OuterXml;
                        }

                        _messages.Add($"Could not process node due to missing id attribute: {outerXml}");
                        continue;
                    }

                    var representation = node.InnerText;
                    // The id has to parse as a ushort (0 to 65535); a value such as "70000" or
                    // "-1" is reported and skipped.
                    if (ushort.TryParse(node.Attributes[ParameterAttributes.Id].Value, out ushort parameterId) == false) {
                        _messages.Add($"Failed to parse parameter id value: {node.Attributes[ParameterAttributes.Id].Value}");
                        continue;
                    }

                    var parameter = new ParameterFileUnit {
                        Parameter = parameterId,
                        Value     = representation
                    };
                    _parameters.Add(parameter);
                }
            }
        }
    }
}
