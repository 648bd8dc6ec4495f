using System;
using System.IO;
using Prironor.Common.Config;
using Xunit;

namespace Prironor.Main.Tests
{
    /// <summary>Tests that change the working directory run in this collection, one at a time.</summary>
    [CollectionDefinition("WorkingDirectory")]
    public class WorkingDirectoryCollection
    {
    }

    /// <summary>Makes a new empty working directory for one test and removes it afterwards.</summary>
    public sealed class TempWorkingDirectory : IDisposable
    {
        private readonly string previous = Environment.CurrentDirectory;

        public TempWorkingDirectory()
        {
            // The shared config manager reads the program's own folder, wherever it is first asked for.
            ConfigManager.GetInstance();
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Environment.CurrentDirectory = Path;
        }

        public string Path { get; }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            // Paths the code joins with a backslash are names beside the directory on Linux.
            foreach (string entry in Directory.GetFileSystemEntries(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(Path) + "*"))
            {
                if (Directory.Exists(entry))
                {
                    Directory.Delete(entry, true);
                }
                else
                {
                    File.Delete(entry);
                }
            }
        }
    }

    /// <summary>A config manager of its own, which reads what the files hold now.</summary>
    public class FreshConfigManager : ConfigManager
    {
    }
}
