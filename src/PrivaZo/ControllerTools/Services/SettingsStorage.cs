/*
 * Reads and writes tool settings in two places. The initial configuration file path lives in the
 * executable's appSettings. The configuration search path, export name, export file and last
 * reprogramming path live as string values under a per-user registry key. Each registry accessor
 * opens that key with CreateSubKey, which creates it when missing, so a first run reads the
 * defaults rather than failing. Getters fall back to defaults when a value is absent, and most
 * setters write unconditionally and return true.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Microsoft.Win32;

namespace PrivaZo.ControllerTools.Services
{
    public class SettingsStorage : ISettingsStorage
    {
        #region Application configuration
        /// <summary>
        /// Key of the appSettings entry that GetInitialConfigFile and SetInitialConfigFile read and
        /// write.
        /// </summary>
        public const string DefaultConfigSettingKey = "DefaultConfig";
        #endregion

        #region Registies 

        /// <summary>
        /// Default Configuration Search Path
        /// </summary>
        public const string DefaultConfigSearchPath = "SearchPath";
        /// <summary>
        /// Default Configuration Export Name
        /// </summary>
        public const string DefaultConfigExportName = "ExportName";
        /// <summary>
        /// Default Configuration Export Path
        /// </summary>
        public const string DefaultConfigExportPath = "ExportPath";
        /// <summary>
        /// Location for the Registry Values
        /// </summary>
        public const string RegistryPath = @"SOFTWARE\PELSALIX Electronics\Wind Tools";
        /// <summary>
        /// Value Name for the Configuration Search Path
        /// </summary>
        public const string RegistrySearchPathKeyName = DefaultConfigSearchPath;
        /// <summary>
        /// Default Configuration Search Path Value when not found
        /// </summary>
        public const string SearchPathDefaultValue = ".";
        /// <summary>
        /// Value Name for the Configuration Export Name
        /// </summary>
        public const string RegistryExportNameKeyName = DefaultConfigExportName;
        /// <summary>
        ///  Value Name for the Configuration Export File
        /// </summary>
        public const string RegistryExportFileKeyName = "ExportFile";

        /// <summary>
        ///  Value Name for the Last Reprogramming Path
        /// </summary>
        public const string RegistryLastReprogrammingPathKeyName = "LastReprogrammingPath";

        #endregion

        public string GetInitialConfigFile()
        {
            // ConfigurationUserLevel.None opens the configuration file of the running executable,
            // not a per-user copy. A missing entry yields null.
            Configuration selfConfiguration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationCollection settings = selfConfiguration.AppSettings.Settings;
            if (settings[DefaultConfigSettingKey] != null)
            {
                return settings[DefaultConfigSettingKey].Value;
            }
            return null;
        }

        public bool SetInitialConfigFile(string path)
        {
            Configuration selfConfiguration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationCollection settings = selfConfiguration.AppSettings.Settings;
            // Adds the entry on first use and overwrites it afterwards, so the key appears at most
            // once.
            if (settings[DefaultConfigSettingKey] == null)
            {
                settings.Add(DefaultConfigSettingKey, path);
            }
            else
            {
                settings[DefaultConfigSettingKey].Value = path;
            }
            // Modified mode writes only changed settings. RefreshSection makes later
            // ConfigurationManager reads see the new value instead of a cached one.
            selfConfiguration.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection(selfConfiguration.AppSettings.SectionInformation.Name);
            return true;
        }

        #region Configuration Directory

        public List<string> GetConfigurationSearchDirectorys()
        {
            // The value is a semicolon-separated list of directories, and the cast assumes it is
            // stored as a string.
            string tmpPath = (string)Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue(RegistrySearchPathKeyName, SearchPathDefaultValue);
            List<string> paths = new List<string>();
            // Example: "C:\cfg;C:\missing", where only the first directory exists, returns
            // ["C:\cfg"]. If none of the directories exist, the list falls back to ".".
            foreach (string path in tmpPath.Split(new[] { ';' }))
            {
                if (Directory.Exists(path))
                {
                    paths.Add(path);
                }
            }
            if (paths.Count == 0)
            {
                paths.Add(".");
            }
            return paths;
        }

        public bool SetConfigurationSearchDirectory(string path)
        {
            return false;
        }

        #endregion

        #region Configuration Export Name

        public string GetConfigurationExportName()
        {
            // Falls back to "export1" when the value has not been written yet.
            return (string)Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue(RegistryExportNameKeyName, "export1");
        }

        public bool SetConfigurationExportName(string exportName)
        {
            Registry.CurrentUser.CreateSubKey(RegistryPath).SetValue(RegistryExportNameKeyName, exportName, RegistryValueKind.String);
            return true;
        }
        #endregion

        #region Configuration Export File

        public string GetConfigurationExportFile()
        {
            var savedPath = (string)Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue(RegistryExportFileKeyName, "");
            return savedPath;
        }

        public bool SetConfigurationExportFile(string exportFile)
        {
            // Writes the value as a registry string, overwriting any previous value, and returns
            // true.
            Registry.CurrentUser.CreateSubKey(RegistryPath).SetValue(RegistryExportFileKeyName, exportFile, RegistryValueKind.String);
            return true;
        }
        #endregion

        public string GetConfigurationLastReprogrammingPath()
        {
            var lastPath = (string)Registry.CurrentUser.CreateSubKey(RegistryPath).GetValue(RegistryLastReprogrammingPathKeyName, "");
            return lastPath;
        }

        public bool SetConfigurationLastReprogrammingPath(string lastPath)
        {
            Registry.CurrentUser.CreateSubKey(RegistryPath).SetValue(RegistryLastReprogrammingPathKeyName, lastPath, RegistryValueKind.String);

            return true;
        }
    }
}
