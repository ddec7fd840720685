using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Services
{
    /// <summary>
    /// Persisted user settings. Setters report success as a bool rather than throwing.
    /// </summary>
    public interface ISettingsStorage
    {
        /// <summary>
        /// Gets the initial configuration file to open (if no file is specified on the command line).
        /// </summary>
        string GetInitialConfigFile();

        /// <summary>
        /// Changes the initial configuration file to open (if no file is specified on the command line).
        /// </summary>
        /// <param name="path">Path of the default configuration file.</param>
        /// <returns>Indicates success or failure.</returns>
        bool SetInitialConfigFile(string path);

        /// <summary>
        /// Gets the list of directories to search for configuration files.
        /// </summary>
        List<string> GetConfigurationSearchDirectorys();

        /// <summary>
        /// Adds a directory to the list of directories to be searched for configuration files.
        /// </summary>
        /// <param name="path">New directory to search for configuration files.</param>
        /// <returns>Indicates success or failure.</returns>
        bool SetConfigurationSearchDirectory(string path);

        /// <summary>
        /// Gets the name to use when exporting parameters from the tool
        /// </summary>
        /// <returns>Name used to identify the imported configuration.</returns>
        string GetConfigurationExportName();

        /// <summary>
        /// Changes the name used when exporting parameters from the tool.
        /// </summary>
        /// <param name="exportName">Name to use when exporting parameters.</param>
        /// <returns>Indicates success or failure.</returns>
        bool SetConfigurationExportName(string exportName);

        /// <summary>
        /// Gets the path to the exported configuration file to import.
        /// </summary>
        string GetConfigurationExportFile();

        /// <summary>
        /// Changes the path to the exported configuration file to import.
        /// </summary>
        /// <returns>Indicates success or failure.</returns>
        bool SetConfigurationExportFile(string exportFile);

        /// <summary>
        /// Gets the location where the last reprogramming files were loaded.
        /// </summary>
        string GetConfigurationLastReprogrammingPath();

        /// <summary>
        /// Changes the location to store the last reprogramming file loaded.
        /// </summary>
        /// <param name="lastPath">The location of the reprogramming file to load.</param>
        /// <returns>Indicates success or failure.</returns>
        bool SetConfigurationLastReprogrammingPath(string lastPath);
    }
}
