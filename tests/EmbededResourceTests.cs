using System;
using System.IO;
using Xunit;

namespace BGAHelperLib.Tests
{
    public class EmbededResourceTests
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        [Fact]
        public void ExtractWritesTheResourceAndLeavesAnIdenticalFileAlone()
        {
            byte[] stub = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DispatchQueue.dll"));
            string path = EmbededResource.ExtractEmbeddedResource("DispatchQueueDLL", "DispatchQueue.dll", folder);
            Assert.Equal(stub, File.ReadAllBytes(path));

            DateTime past = new DateTime(2020, 1, 1);
            File.SetLastWriteTime(path, past);
            EmbededResource.ExtractEmbeddedResource("DispatchQueueDLL", "DispatchQueue.dll", folder);
            Assert.Equal(past, File.GetLastWriteTime(path));

            File.WriteAllText(path, "changed");
            EmbededResource.ExtractEmbeddedResource("DispatchQueueDLL", "DispatchQueue.dll", folder);
            Assert.Equal(stub, File.ReadAllBytes(path));
        }

        [Fact]
        public void OnlyAnExistingResourceLoads()
        {
            Assert.True(EmbededResource.LoadUnmanagedLibraryFromResource("DispatchQueueDLL", "DispatchQueue.dll", folder));
            Assert.False(EmbededResource.LoadUnmanagedLibraryFromResource("NoSuchResource", "none.dll", folder));
        }
    }
}
