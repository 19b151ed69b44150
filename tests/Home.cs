using System;
using System.IO;
using Xunit;

// The tests share the registry and the folders under HOME.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BGAHelperLib.Tests
{
    /// <summary>
    /// The fresh HOME that the README's test command gives each run.
    /// </summary>
    static class Home
    {
        public static readonly string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public static void DeleteFolder(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
    }
}
