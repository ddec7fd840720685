using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Services
{
    /// <summary>
    /// Collects configuration file paths from a set of search directories.
    /// </summary>
    public interface IConfigurationFileLocator
    {
        /// <summary>
        /// Returns list of configuration files found in all added directories.
        /// </summary>
        List<string> Files { get; }

        /// <summary>
        /// Adds a directory to list of directories to be searched
        /// </summary>
        /// <param name="directoryPath">The path to be added to the search list</param>
        void Add(string directoryPath);

        /// <summary>
        /// Adds a list of directories to be searched
        /// </summary>
        /// <param name="directoryPaths">A generic list of string objects.</param>
        void AddRange(List<string> directoryPaths);

        /// <summary>
        /// Number of directories included in the search.
        /// </summary>
        int Count { get; }
    }
}
