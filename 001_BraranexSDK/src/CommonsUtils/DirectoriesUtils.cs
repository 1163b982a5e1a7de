using System;
using System.IO;
using System.Linq;

namespace Braranex.SDK.CommonsUtils
{
    /// <summary>
    /// Helpers on directories.
    /// </summary>
    public static class DirectoriesUtils
    {
        /// <summary>
        /// Creates the directory when it is missing. Returns <c>true</c> when it exists
        /// afterwards, <c>false</c> instead of throwing.
        /// </summary>
        public static bool TryToCreate(string directoryPath)
        {
            try
            {
                return Directory.CreateDirectory(directoryPath).Exists;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every empty directory under <paramref name="directoryPath"/>, deepest first,
        /// keeping the directory itself. Returns <c>false</c> instead of throwing.
        /// </summary>
        public static bool TryDeleteEmptiesSubDirectories(string directoryPath)
        {
            try
            {
                foreach (string subDirectory in Directory.GetDirectories(directoryPath))
                {
                    TryDeleteEmptiesSubDirectories(subDirectory);
                    if (!Directory.EnumerateFileSystemEntries(subDirectory).Any())
                    {
                        Directory.Delete(subDirectory);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
