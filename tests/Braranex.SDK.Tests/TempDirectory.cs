/*
 * Gives each test its own empty folder under the system temp path and writes fixture files into
 * it; disposing the instance removes the folder and everything in it.
 */
using System;
using System.IO;

namespace Braranex.SDK.Tests
{
    /// <summary>
    /// A new folder under the system's temporary folder, deleted on Dispose.
    /// </summary>
    public sealed class TempDirectory : IDisposable
    {
        public TempDirectory()
        {
            // The "N" format gives 32 hex digits with no hyphens, so every instance gets a
            // distinct folder name.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "braranex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public string Write(string name, string content)
        {
            string path = System.IO.Path.Combine(Path, name);
            // Any subfolders in name must already exist, and an existing file is overwritten.
            File.WriteAllText(path, content);
            return path;
        }

        public void Dispose()
        {
            // The delete is recursive; only an IOException such as a locked file is swallowed, and
            // other exceptions still propagate.
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
