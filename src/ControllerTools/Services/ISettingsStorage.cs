using System;
using System.Collections.Generic;

namespace ControllerTools.Services
{
    /// <summary>
    /// Provides an indirection layer to retrieve and store application
    /// configuration settings.
    /// </summary>
    /// <remarks>
    /// This interfade intentially has no dependency on Microsoft's CAB.
    /// </remarks>
    public interface ISettingsStorage
    {
        /// <summary>
        /// Gets the full path to the configuration file to load on program launch.
        /// </summary>
        /// <returns>The full path to the file to load on program launch.</returns>
        String GetInitialConfigFile();

        /// <summary>
        /// Sets the configuration file to load on program launch.
        /// </summary>
        /// <param name="path">The name of the file to load on program launch.</param>
        /// <returns>True path to the file to load on program launch.</returns>
        Boolean SetInitialConfigFile(String path);

        /// <summary>
        /// Gets the collection of directories to search when locating configuration
        /// files in the applications main configuration panel.
        /// </summary>
        /// <returns>A collection of directories to search for configuration files.</returns>
        List<String> GetConfigurationSearchDirectorys();

        /// <summary>
        /// Adds a directory to the collection of directories to search when locating
        /// configuration files on the applications main configuration panel.
        /// </summary>
        /// <param name="path">Path to the directory to add to the collection
        /// of directories that are searched for locating configuration files.</param>
        Boolean SetConfigurationSearchDirectory(String path);

        /// <summary>
        /// Gets the default file name to use when  exporting configuration
        /// parameters.
        /// <value>The path.</value>
        /// </summary>
        String GetConfigurationExportName();

        /// <summary>
        /// Sets the default file name to use when exporting configuration
        /// parameters.
        /// </summary>
        /// <param name="exportName">Default file name to use when exporting configuration
        /// parameters.</param>
        Boolean SetConfigurationExportName(String exportName);

        /// <summary>
        /// Gets the default export file name for exporting configuration parameters to file.
        /// </summary>
        String GetConfigurationExportFile();

        /// <summary>
        /// Sets the default export file name for exporting configuration parameters to file.
        /// </summary>
        Boolean SetConfigurationExportFile(String exportFile);

        /// <summary>
        /// Gets the last path selected to load a device reprogramming file from.
        /// </summary>
        String GetConfigurationLastReprogrammingPath();

        /// <summary>
        /// Sets the last path selected to load a device reprogramming file from.
        /// </summary>
        Boolean SetConfigurationLastReprogrammingPath(String lastPath);
    }
}
