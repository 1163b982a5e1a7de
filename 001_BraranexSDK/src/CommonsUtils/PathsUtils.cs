using System;
using System.IO;

namespace Braranex.SDK.CommonsUtils
{
    /// <summary>
    /// Helpers on file system paths.
    /// </summary>
    public static class PathsUtils
    {
        /// <summary>
        /// Joins two path parts that may use '\' or '/'. A null or empty part gives the other
        /// part; a leading separator on <paramref name="path2"/> does not make it rooted and the
        /// separator at the join is not doubled. The result uses the platform's separator.
        /// </summary>
        public static string CombineWinPath(string path1, string path2)
        {
            char[] separators = new[] { '\\', '/' };
            string first = path1.NotNull().Replace('\\', Path.DirectorySeparatorChar).
                Replace('/', Path.DirectorySeparatorChar);
            string second = path2.NotNull().Replace('\\', Path.DirectorySeparatorChar).
                Replace('/', Path.DirectorySeparatorChar);
            if (first.IsEmpty())
            {
                return second;
            }
            if (second.IsEmpty())
            {
                return first;
            }
            return first.TrimEnd(separators) + Path.DirectorySeparatorChar +
                second.TrimStart(separators);
        }
    }
}
