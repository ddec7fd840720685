using System;
using System.Collections.Generic;

namespace ControllerTools.Services
{
    /// <summary>
    /// Provides the ability to retrieve all of the programming files located from
    /// the specified paths.
    /// </summary>
    public interface IConfigurationFileLocator
    {
        /// <summary>
        /// Gets all of the configuration files located from the specified
        /// directory paths.
        /// </summary>
        List<String> Files { get; } 

        /// <summary>
        /// Gets the number of configuration files found using the collection
        /// of search paths.
        /// </summary>
        Int32 Count { get; }

        /// <summary>
        /// Adds a directory for searching for programming files.
        /// </summary>
        /// <param name="directoryPath">A directory where files will be located.</param>
        void Add(String directoryPath);

        /// <summary>
        /// Adds a collection of directories to search for programming files.
        /// </summary>
        /// <param name="directoryPaths">A collection of directories where files will be located.</param>
        void AddRange(List<String> directoryPaths);
    }
}
