/*
 * Keeps a list of search directories, starting with the current directory, and a list of every
 * file matching the .jcf pattern directly inside them. Each change to the directories rebuilds the
 * whole file list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PrivaZo.ControllerTools.Services
{
    public class ConfigurationFileLocator : IConfigurationFileLocator
    {
        public const string FileExtensionSearchPattern = "*.jcf";
        private List<string> searchPaths = new List<string>();

        public ConfigurationFileLocator()
        {
            searchPaths.Add(".");
            BuildFileList();
        }

        public int Count
        {
            get { return Files.Count; }
        }

     
        public List<string> Files { get; private set; }

        public void Add(string directoryPath)
        {
            // Paths that do not exist or are already listed are skipped and trigger no rebuild.
            if (Directory.Exists(directoryPath))
            {
                if (! searchPaths.Contains(directoryPath))
                {
                    searchPaths.Add(directoryPath);
                    BuildFileList();
                }
            }
        }

        public void AddRange(List<string> directoryPaths)
        {
            foreach (string path in directoryPaths)
            {
                if (Directory.Exists(path))
                {
                    if (!searchPaths.Contains(path))
                    {
                        searchPaths.Add(path);
                    }
                }
            }
            // Rebuilds once after the whole batch, even when nothing was added.
            BuildFileList();
        }

        private void BuildFileList()
        {
            List<string> tmp = new List<string>();
            foreach (string sPath in searchPaths)
            {
                // Only the top level of each directory is searched. Files is replaced with a new
                // list rather than changed in place.
                tmp.AddRange(Directory.EnumerateFiles(sPath, FileExtensionSearchPattern).ToList());
            }
            Files = tmp;
        }


    }
}
