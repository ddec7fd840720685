/*
 * Loads an XML programming file, checks it, and unpacks the hex image it holds for each device
 * into temporary files. validateFile must run first. It deserializes the file into the nested
 * automatix classes, accepts only version 2.0.0, and checks that every device under the target has
 * a matching platform_id. extractHexFiles then writes each device's text to its own .hex file and
 * records the path by platform_id, for getFilename to look up. cleanupTempFiles deletes the
 * extracted files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ControllerTools.Models;
using NLog;

namespace ControllerTools.Services
{
    public class ProgrammingFileManager
    {

        /// <summary>
        /// Maps platform_id to the path of its extracted .hex file; filled by extractHexFiles.
        /// </summary>
        Dictionary<string, string> filenames = new Dictionary<string, string>();
        string filename;
        /// <summary>
        /// Device whose DeviceList entries must all be covered by the programming file.
        /// </summary>
        DeviceConnectionDisplayWrapper requestedTarget;
        
        public ProgrammingFileManager(string filename, DeviceConnectionDisplayWrapper masterDevice)
        {
            requestedTarget = masterDevice;
            this.filename = filename;
        }

        private static readonly Logger Log = LogManager.GetLogger("ProgrammingFileManager");

        #region File Parsing

        /// <summary>
        /// Deserialized programming file; null until parseFile has run.
        /// </summary>
        automatix hbfile;

        /// <summary>
        /// Throws if no file has been parsed. A repeated platform_id, or a second call on the same
        /// instance, makes Dictionary.Add throw ArgumentException after earlier files are already
        /// written.
        /// </summary>
        public void extractHexFiles()
        {
            if (hbfile == null)
                throw new NullReferenceException("extractHexFiles: hbfile is null");

            foreach (var datafile in hbfile.software.device)
            {
                // GetTempFileName creates an empty .tmp file, and the hex data goes to a sibling
                // path with a .hex extension: tmpA1B2.tmp becomes tmpA1B2.hex. This local shadows
                // the filename field.
                var filename = Path.ChangeExtension(Path.GetTempFileName(), ".hex");

                var hexdata = datafile.Value;
                File.WriteAllText(filename, hexdata);
                filenames.Add(datafile.platform_id, filename);
            }
           
        }

        public void cleanupTempFiles()
        {
            foreach (var filename in filenames.Values)
            {
                try
                {
                    // Removes both the .hex file and the .tmp file that GetTempFileName created
                    // under the same base name. Each file's errors are swallowed so one failure
                    // does not stop the rest.
                    File.Delete(filename);
                    File.Delete(Path.ChangeExtension(filename, ".tmp"));
                }
                catch (Exception)
                {
                    ///We don't care
                }
            }
        }

        /// <summary>
        /// Returns true only for version exactly 2.0.0 with every target device matched. Any
        /// exception, such as an unreadable file, malformed XML or an unmatched device from
        /// matchDevices, is logged and turned into false.
        /// </summary>
        public bool validateFile()
        {
            try
            {
                parseFile(this.filename);
                if (hbfile != null)
                {
                    if (hbfile.version.Equals("2.0.0"))
                    {
                        matchDevices();
                        return true;
                    }
                    Log.Info("Programming file Version number incorrect[ {0} ]", hbfile.version);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Validate File");
            }
            return false;
        }

        /// <summary>
        /// Verify all devices are found
        /// </summary>
        private void matchDevices()
        {
            // Each device's SoftwarePartNumber must equal some platform_id exactly, compared
            // case-sensitively. The first device with no match throws KeyNotFoundException, which
            // validateFile catches.
            foreach (var wrappedDevice in requestedTarget.DeviceList)
            {
                bool deviceFound = false;
                var targetDeviceSoftware = wrappedDevice.SoftwarePartNumber;
                foreach (var device in hbfile.software.device)
                {
                    // Could error due to using / or \ 
                    if (device.platform_id.Equals(targetDeviceSoftware))
                    {
                        deviceFound = true;
                        break;
                    }
                }
                if (!deviceFound)
                {
                    Log.Warn("Cannot find match within XML programming file: {0}", targetDeviceSoftware);
                    throw new KeyNotFoundException("Device does not exist in XML Programming File.");
                }
            }
        }

        /// <summary>
        /// Parses the given xml programming file and extracts the data
        /// </summary>
        private void parseFile(string filename)
        {
            var incomingXml = File.ReadAllText(filename);
            // The root element must be automatix in no namespace; XmlSerializer throws
            // InvalidOperationException for a root or content it cannot map.
            hbfile = new XmlSerializer(typeof(automatix)).Deserialize(new StringReader(incomingXml)) as automatix;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a part number that extractHexFiles did not write.
        /// </summary>
        public string getFilename(string partNumber)
        {
            return filenames[partNumber];
        }
        #endregion

        #region XML Object Definitions

        /// <summary>
        /// Root element automatix, with a version attribute and one software child element.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
        [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
        public class automatix {
    
            private automatixSoftware softwareField;
    
            private string versionField;
    
            public automatixSoftware software {
                get {
                    return this.softwareField;
                }
                set {
                    this.softwareField = value;
                }
            }
    
            [System.Xml.Serialization.XmlAttributeAttribute()]
            public string version {
                get {
                    return this.versionField;
                }
                set {
                    this.versionField = value;
                }
            }
        }

        /// <summary>
        /// Holds the repeated device elements plus version and generated attributes.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
        public class automatixSoftware {
    
            private automatixSoftwareDevice[] deviceField;
    
            private string versionField;
    
            private string generatedField;
    
            [System.Xml.Serialization.XmlElementAttribute("device")]
            public automatixSoftwareDevice[] device {
                get {
                    return this.deviceField;
                }
                set {
                    this.deviceField = value;
                }
            }
    
            [System.Xml.Serialization.XmlAttributeAttribute()]
            public string version {
                get {
                    return this.versionField;
                }
                set {
                    this.versionField = value;
                }
            }
    
            [System.Xml.Serialization.XmlAttributeAttribute()]
            public string generated {
                get {
                    return this.generatedField;
                }
                set {
                    this.generatedField = value;
                }
            }
        }

        /// <summary>
        /// One device element: platform_id and device_name attributes, with the hex image as the
        /// element's text content.
        /// </summary>
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
        public class automatixSoftwareDevice {
    
            private string platform_idField;
    
            private string device_nameField;
    
            private string valueField;
    
            [System.Xml.Serialization.XmlAttributeAttribute()]
            public string platform_id {
                get {
                    return this.platform_idField;
                }
                set {
                    this.platform_idField = value;
                }
            }
    
            [System.Xml.Serialization.XmlAttributeAttribute()]
            public string device_name {
                get {
                    return this.device_nameField;
                }
                set {
                    this.device_nameField = value;
                }
            }
    
            /// <summary>
            /// The element's text, which extractHexFiles writes unchanged as the .hex file.
            /// </summary>
            [System.Xml.Serialization.XmlTextAttribute()]
            public string Value {
                get {
                    return this.valueField;
                }
                set {
                    this.valueField = value;
                }
            }
        }
        #endregion
    }
}
