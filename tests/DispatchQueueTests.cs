using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace BGAHelperLib.Tests
{
    public class DispatchQueueTests : IDisposable
    {
        const string IEMain = @"SOFTWARE\Microsoft\Internet Explorer\Main";
        readonly string queueFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pings");

        public void Dispose()
        {
            DispatchQueue.Dispose();
            Registry.LocalMachine.DeleteSubKeyTree(IEMain, false);
            File.Delete(queueFile);
            File.Delete(queueFile + ".sent");
        }

        [Fact]
        public void PingsAreQueuedSavedAndSent()
        {
            Assert.True(DispatchQueue.Initialize(queueFile));
            Assert.True(DispatchQueue.Push("ping=1"));
            Assert.True(DispatchQueue.Push("ping=2"));
            Assert.True(DispatchQueue.Save());
            Assert.Equal(new[] { "ping=1", "ping=2" }, File.ReadAllLines(queueFile));

            Assert.True(DispatchQueue.Dispatch("sender"));
            Assert.Equal(new[] { "sender\tping=1", "sender\tping=2" }, File.ReadAllLines(queueFile + ".sent"));
            Assert.Empty(File.ReadAllLines(queueFile));
        }

        [Fact]
        public void AFailedInitializeIsRetried()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string file = Path.Combine(folder, "pings");
            Assert.False(DispatchQueue.Initialize(file));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.True(DispatchQueue.Initialize(file));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ZeroExhaustSavesAnEmptyQueue()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(IEMain))
            {
                key.SetValue("DisableFirstRunCustomize", 1);
            }
            Assert.True(DispatchQueue.IsZeroExhaust());
            Assert.True(DispatchQueue.Initialize(queueFile));
            DispatchQueue.Push("ping=1");
            Assert.True(DispatchQueue.Save());
            Assert.Empty(File.ReadAllLines(queueFile));
        }

        [Fact]
        public void PushBeforeInitializeAndAfterDisposeIsRefused()
        {
            // A fresh domain holds a DispatchQueue that nothing has initialized yet.
            AppDomain fresh = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                fresh.DoCallBack(PushInThisDomain);
                Assert.False((bool)fresh.GetData("pushed"));
            }
            finally
            {
                AppDomain.Unload(fresh);
            }

            Assert.True(DispatchQueue.Initialize(queueFile));
            Assert.True(DispatchQueue.Dispose());
            Assert.False(DispatchQueue.Push("ping=1"));
            Assert.False(DispatchQueue.Dispose());
        }

        static void PushInThisDomain()
        {
            AppDomain.CurrentDomain.SetData("pushed", DispatchQueue.Push("ping=1"));
        }
    }
}
