/*
 * Keeps user settings in two stores. The initial configuration file path lives in the
 * application's exe.config appSettings. Search directories, export name and file, and the last
 * reprogramming path live under one key in HKEY_CURRENT_USER. Registry reads fall back to defaults
 * when a value is absent. Reads also use CreateSubKey, so the key is created on first access
 * rather than coming back null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Configuration;

namespace ControllerTools.Services
{
    public class SettingsStorage : ISettingsStorage
    {
        public const string DefaultConfigSettingKey = "DefaultConfig";
        public const string DefaultConfigSearchPath = "SearchPath";
        public const string DefaultConfigExportName = "ExportName";
        public const string DefaultConfigExportPath = "ExportPath";

        // The registry path on the local system
        public const string RegistryPath = "SOFTWARE\\JCA Electronics\\Wind Tools";
        public const string RegistrySearchPathKeyName = "SearchPath";
        public const string SearchPathDefaultValue = ".";
        public const string RegistryExportNameKeyName = "ExportName";
        public const string RegistryExportFileKeyName = "ExportFile";
        public const string RegistryLastReprogrammingPathKeyName = "LastReprogrammingPath";
        /// <summary>
        /// Returns null until the DefaultConfig setting has been written.
        /// </summary>
        public string GetInitialConfigFile()
        {
            var settings = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;

            if (settings[DefaultConfigSettingKey] != null)
                return settings[DefaultConfigSettingKey].Value;

            return null;
        }

        /// <summary>
        /// Adds the setting on first use and overwrites it after that. Only modified entries are
        /// saved, and refreshing the section lets later ConfigurationManager reads see the new path
        /// without a restart.
        /// </summary>
        public bool SetInitialConfigFile(string path)
        {
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var settings = configuration.AppSettings.Settings;

            if (settings[DefaultConfigSettingKey] == null)
                settings.Add(DefaultConfigSettingKey, path);
            else
                settings[DefaultConfigSettingKey].Value = path;

            configuration.Save(ConfigurationSaveMode.Modified);

            ConfigurationManager.RefreshSection(configuration.AppSettings.SectionInformation.Name);

            return true;
        }

        /// <summary>
        /// Splits the stored value on semicolons and keeps, in order, only entries that exist as
        /// directories. For "A;;Missing" where only A exists, the result is [A]; the empty entry
        /// fails Directory.Exists. If nothing survives, the result is ["."].
        /// </summary>
        public List<string> GetConfigurationSearchDirectorys()
        {
            string searchPath = (string)Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue(RegistrySearchPathKeyName, SearchPathDefaultValue);
            
            // Split paths by the semi colon character
            var paths = searchPath.Split(';');
            List<string> returnList = new List<string>();
            foreach (var item in paths)
            {
                if (Directory.Exists(item))
                {
                    returnList.Add(item);
                }
            }
            if (returnList.Count == 0)
            {
                returnList.Add(".");
            }
            return returnList;
        }

        public bool SetConfigurationSearchDirectory(string path)
        {
            return false;
        }

        public string GetConfigurationExportName()
        {
            // Falls back to export1 when no name is stored.
            return (string)Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue(RegistryExportNameKeyName, "export1");
        }

        public bool SetConfigurationExportName(string exportName)
        {
            // Stored as a string value, which the getter's string cast expects.
            Registry.CurrentUser.CreateSubKey(RegistryPath).SetValue(RegistryExportNameKeyName, exportName, RegistryValueKind.String);
            return true;
        }

        public string GetConfigurationExportFile()
        {
            // Returns an empty string, not null, when nothing is stored.
            return (string)Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue(RegistryExportFileKeyName, "");
        }

        public bool SetConfigurationExportFile(string exportFile)
        {
            Registry.CurrentUser.CreateSubKey(RegistryPath).SetValue(RegistryExportFileKeyName, exportFile, RegistryValueKind.String);
            return true;
        }

        public string GetConfigurationLastReprogrammingPath()
        {
            // Returns an empty string, not null, when no path has been stored.
            return (string)Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue(RegistryLastReprogrammingPathKeyName, "");
        }

        public bool SetConfigurationLastReprogrammingPath(string lastPath)
        {
			Registry.CurrentUser.CreateSubKey(RegistryPath).SetValue(RegistryLastReprogrammingPathKeyName, lastPath, RegistryValueKind.String);
            return true;
        }
    }
}
