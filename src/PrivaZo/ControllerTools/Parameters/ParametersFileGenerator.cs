/*
 * Writes controller parameters to an indented XML file under a "parameters" root element.
 * Initialize has to run first: it creates the writer, opens the root and writes its attributes.
 * Each Add call then writes one "parameter" child, and GenerateFile ends the root and closes the
 * file. The single writer field carries this state between calls, and Dispose releases the writer
 * if the sequence stops early.
 */
using System.Xml;
using PrivaZo.ControllerTools.Common.Parameters;
using System;
using System.Collections.Generic;
using System.Globalization;
using NLog;

namespace PrivaZo.ControllerTools.Parameters {

    public class ParametersFileGenerator {
        private XmlWriter _writer = null;

        /// <summary>
        /// Writes a "parameter" element whose id attribute holds the descriptor id and whose text
        /// holds the exported value. The id uses the invariant culture, so number formatting does
        /// not follow the current locale.
        /// </summary>
        public List<ParameterFileWarning> Add(ControllerParameter parameter) {
            if (parameter == null) {
                throw new ArgumentNullException("parameter", "Null invalid value, expecting instance of the ControllerParameter");
            }

            _writer.WriteStartElement(ParameterAttributes.NodeName);
            var representation = parameter.ExportValue();
            _writer.WriteAttributeString(ParameterAttributes.Id, parameter.Descriptor.Id.ToString(CultureInfo.InvariantCulture));
            _writer.WriteValue(representation);
            _writer.WriteEndElement();
            return null;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                if (_writer != null) {
                    _writer.Dispose();
                }
                _writer = null;
            }
        }


        /// <summary>
        /// Closes the file.  Always returns true.
        /// </summary>
        public bool GenerateFile() {
            // This closes the root element opened in Initialize. After Close, this writer can't be
            // written to again, so any later Add call fails.
            _writer.WriteEndElement();  // root node
            _writer.Flush();            // write-out unwritten data in cached buffers
            _writer.Close();            // Close the file handle, cannot use the XmlWriter further
            return true;
        }

        public void Initialize(Guid configurationId, string name, string outputFileName) {
            var settings = new XmlWriterSettings { Indent = true, IndentChars = "  ", NewLineOnAttributes = true };
            _writer = XmlWriter.Create(outputFileName, settings);

            _writer.WriteStartElement(ParameterRootAttributes.NodeName);
            // The name attribute is written only when a name is given, while signature and
            // generated are always written.
            if (string.IsNullOrEmpty(name) == false) {
                _writer.WriteAttributeString(ParameterRootAttributes.Name, name);
            }
            _writer.WriteAttributeString(ParameterRootAttributes.Signature, configurationId.ToString("B"));
            // The "O" round-trip format keeps the full UTC timestamp, which the reader parses back
            // into Created.
            _writer.WriteAttributeString(ParameterRootAttributes.Generated, DateTime.Now.ToUniversalTime().ToString("O"));
        }
    }
}
