/*
 * Serves the application configuration by reading it from an injected parser. LoadConfiguration
 * passes the first argument to the parser's Parse method and records that a load was attempted,
 * but only if Parse does not throw. GetConfiguration refuses to return anything until that has
 * happened. Each remaining getter returns one field of whatever the parser currently holds as
 * ParsedConfiguration, so callers should load before asking for values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PrivaZo.ControllerTools.Common.LiveData;
using PrivaZo.ControllerTools.Common.Parameters;
using PrivaZo.ControllerTools.DataLogging;
using NLog;

namespace PrivaZo.ControllerTools.Common.Configuration
{
    public class FileConfigurationService : IApplicationConfigurationService
    {
        private static readonly Logger Log = LogManager.GetLogger("FileConfigurationService");

        /// <summary>
        /// Set only after Parse returns without throwing. If the first load fails, this stays false
        /// and GetConfiguration keeps refusing.
        /// </summary>
        private bool _loadAttempted;
        protected IConfigurationParser Parser { get; private set; } 

        public FileConfigurationService(IConfigurationParser parser)
        {
            Parser = parser;
        }

        public bool Initialize()
        {
            return true;
        }

        public bool GetEnableLiveData()
        {
            return Parser.ParsedConfiguration.EnableLiveData;
        }

        public Image GetLogo()
        {
            return Parser.ParsedConfiguration.Logo;
        }

        public bool GetEnableChangeConfiguration()
        {
            return Parser.ParsedConfiguration.EnableMultipleConfigurations;
        }

        public ApplicationConfiguration GetConfiguration()
        {
            // Only this accessor checks the flag; the other Get methods read ParsedConfiguration
            // directly.
            if (!_loadAttempted)
                throw new ControllerToolsException("Must attempt to load configuration before accessing it");

            return Parser.ParsedConfiguration;
        }

        public bool LoadConfiguration(params object[] arguments)
        {
            // Only arguments[0] is used, and it is handed to the parser unchanged. Any further
            // arguments are ignored, and an empty array falls through to the ArgumentException at
            // the end.
            if (arguments.Length >= 1)
            {
                try
                {
                    Parser.Parse(arguments[0]);
                }
                catch (FileNotFoundException)
                {
                    // A missing file is rethrown without being logged.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged at debug level and rethrown with its original
                    // stack, so the flag below stays unset.
                    Log.Debug(ex, "Generic exception");
                    throw;
                }

                _loadAttempted = true;
                return true;
            }
            
            throw new ArgumentException("Expected more arguments - [0] should be filename", "arguments");
        }

        public string GetConfigurationDescription()
        {
            // Null when the parsed metadata carries no name; see ConfigurationMetaData.HasName.
            return Parser.ParsedConfiguration.MetaData.Name;
        }

        public string GetWindowTitle()
        {
            return Parser.ParsedConfiguration.WindowTitle;
        }

        public string GetTaskbarIconName()
        {

            return Parser.ParsedConfiguration.TaskbarIconName;
        }

        public Icon GetTaskbarIcon()
        {

            return Parser.ParsedConfiguration.TaskbarIcon;
        }

        public IEnumerable<ControllerParameterDescriptor> GetParametersList()
        {
            return null;
        }

        public IEnumerable<ParameterCategory> GetParameterCategoriesList()
        {
            return null;
        }

        public IEnumerable<DataPage> GetDataPagesList()
        {
            return Parser.ParsedConfiguration.DataPages;
        }

        public IEnumerable<DataLoggingId> GetDataLoggingList()
        {
            // Unlike DataPages, DataLogging is not created by the ApplicationConfiguration
            // constructor, so this returns null if the parser never assigns it.
            return Parser.ParsedConfiguration.DataLogging;
        }

        public bool GetEnableDateTime()
        {
            return Parser.ParsedConfiguration.EnableDateTime;
        }

        public bool GetEnableReprogramming()
        {
            return Parser.ParsedConfiguration.EnableReprogramming;
        }

        public bool GetEnableParameters()
        {
            return Parser.ParsedConfiguration.EnableParameters;
        }

        public bool GetEnableMessages()
        {
            return Parser.ParsedConfiguration.EnableMessagesWindow;
        }

        public bool GetEnableFiles()
        {
            return Parser.ParsedConfiguration.EnableFiles;
        }

        public bool GetEnableDataLogging()
        {
            return Parser.ParsedConfiguration.EnableDataLogging;
        }
    }
}
