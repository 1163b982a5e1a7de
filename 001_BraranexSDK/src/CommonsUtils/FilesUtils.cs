using System;
using System.IO;

namespace Braranex.SDK.CommonsUtils
{
    /// <summary>
    /// Helpers on files.
    /// </summary>
    public static class FilesUtils
    {
        /// <summary>
        /// How <see cref="GetNotExistentFileName"/> tells apart the names it tries.
        /// </summary>
        public enum NotExistentFileNameIdentifiers
        {
            /// <summary>
            /// A progressive index starting from 1.
            /// </summary>
            ByIndex = 0
        }

        /// <summary>
        /// Deletes the file; returns <c>false</c> instead of throwing.
        /// </summary>
        public static bool TryToDelete(string filePath)
        {
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first name <c>prefix + N + suffix + extension</c>, for N = 1, 2, ...,
        /// that does not exist in <paramref name="directoryPath"/>. The name only is returned.
        /// </summary>
        public static string GetNotExistentFileName(string directoryPath, string prefix,
            string suffix, string extension, NotExistentFileNameIdentifiers identifier)
        {
            int index = 1;
            string fileName = string.Concat(prefix, index, suffix, extension);
            while (File.Exists(PathsUtils.CombineWinPath(directoryPath, fileName)))
            {
                index++;
                fileName = string.Concat(prefix, index, suffix, extension);
            }
            return fileName;
        }
    }
}
