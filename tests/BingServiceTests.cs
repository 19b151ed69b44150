using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace BGAHelperLib.Tests
{
    public class BingServiceTests : IDisposable
    {
        const string ServiceKey = @"SOFTWARE\Microsoft\BingSvc";
        const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        static readonly string InstallFolder = Path.Combine(Home.LocalAppData, "Microsoft", "BingSvc");
        static readonly string Installed = Path.Combine(InstallFolder, "BingSvc.exe");

        public BingServiceTests()
        {
            Dispose();
        }

        public void Dispose()
        {
            Home.DeleteFolder(InstallFolder);
            Registry.CurrentUser.DeleteSubKeyTree(ServiceKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Microsoft\BingWallpaperApp", false);
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                run.DeleteValue("BingSvc", false);
            }
        }

        static string Value(string path, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                return key?.GetValue(name) as string;
            }
        }

        static void WriteService(params string[] namesAndValues)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ServiceKey))
            {
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    key.SetValue(namesAndValues[i], namesAndValues[i + 1]);
                }
            }
        }

        [Fact]
        public void FirstCheckInstallsTheService()
        {
            string cleanUp;
            Assert.Equal("1", new BingService().CheckBingSvcVersion("PC01", "machine-1", out cleanUp));
            Assert.Equal("", cleanUp);
            Assert.True(File.Exists(Installed));
            Assert.Equal("machine-1", Value(ServiceKey, "MachineID"));
            Assert.Equal("PC01", Value(ServiceKey, "PartnerCode"));
            Assert.Matches(@"^\d{4}-\d{2}-\d{2}$", Value(ServiceKey, "InstallDate"));
            Assert.Matches(@"^\d{2}:\d{2}:\d{2}:\d{3}$", Value(ServiceKey, "InstallTime"));
            Assert.Equal(Installed, Value(RunKey, "BingSvc").Replace('\\', '/'));
        }

        [Fact]
        public void AnInstallWithoutVersionIsLeftAlone()
        {
            WriteService("MachineID", "machine-0");
            string cleanUp;
            Assert.Equal("3", new BingService().CheckBingSvcVersion("PC01", "machine-1", out cleanUp));
            Assert.Equal("", cleanUp);
            Assert.False(File.Exists(Installed));
            Assert.Null(Value(RunKey, "BingSvc"));
        }

        [Fact]
        public void AnOldVersionIsCleanedUpAndReinstalledWithItsStoredDetails()
        {
            WriteService("BingSvcVersion", "1.0.7.0", "MachineID", "machine-0", "PartnerCode", "PC00",
                "InstallDate", "2020-01-02", "InstallTime", "03:04:05:006");
            Directory.CreateDirectory(InstallFolder);
            File.WriteAllText(Path.Combine(InstallFolder, "old.txt"), "old");

            string cleanUp;
            Assert.Equal("1", new BingService().CheckBingSvcVersion("PC01", "machine-1", out cleanUp));
            Assert.Equal("1", cleanUp);
            Assert.False(File.Exists(Path.Combine(InstallFolder, "old.txt")));
            Assert.True(File.Exists(Installed));
            Assert.Null(Value(ServiceKey, "BingSvcVersion"));
            Assert.Equal("machine-0", Value(ServiceKey, "MachineID"));
            Assert.Equal("PC00", Value(ServiceKey, "PartnerCode"));
            Assert.Equal("2020-01-02", Value(ServiceKey, "InstallDate"));
            Assert.Equal("03:04:05:006", Value(ServiceKey, "InstallTime"));
        }

        [Fact]
        public void TheCurrentVersionIsLeftAlone()
        {
            WriteService("BingSvcVersion", "1.0.8.0", "MachineID", "machine-0", "PartnerCode", "PC00",
                "InstallDate", "2020-01-02", "InstallTime", "03:04:05:006");
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                run.SetValue("BingSvc", Installed);
            }
            Directory.CreateDirectory(InstallFolder);
            File.WriteAllText(Installed, "installed");

            string cleanUp;
            new BingService().CheckBingSvcVersion("PC01", "machine-1", out cleanUp);
            Assert.Equal("", cleanUp);
            Assert.Equal("installed", File.ReadAllText(Installed));
            Assert.Equal("1.0.8.0", Value(ServiceKey, "BingSvcVersion"));
        }

        [Fact]
        public void TheWallpaperAppKeepsTheServiceOut()
        {
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\BingWallpaperApp").Close();
            string cleanUp;
            Assert.Equal("3", new BingService().CheckBingSvcVersion("PC01", "machine-1", out cleanUp));
            Assert.False(File.Exists(Installed));
            Assert.Null(Value(ServiceKey, "MachineID"));
        }

        [Fact]
        public void AddWithoutTheProgramBesideThrowsAndWritesNothing()
        {
            string beside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BingSvc.exe");
            File.Move(beside, beside + ".away");
            try
            {
                Assert.ThrowsAny<IOException>(() => new BingService().AddBingService("PC01", "machine-1", "", ""));
                Assert.Null(Value(ServiceKey, "MachineID"));
            }
            finally
            {
                File.Move(beside + ".away", beside);
            }
        }
    }
}
