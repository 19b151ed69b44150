using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace BGAHelperLib.Tests
{
    public class ExtensionMgrTests : IDisposable
    {
        const string Id = "testextensionid";
        const string Welcome = "https://www.example.com/welcome";
        static readonly string Profile = Path.Combine(Home.LocalAppData, "Microsoft", "Edge", "User Data", "Default");
        static readonly string ExtensionKey = @"Software\Microsoft\Edge\Extensions\" + Id;

        public ExtensionMgrTests()
        {
            Home.DeleteFolder(Profile);
            Registry.CurrentUser.DeleteSubKeyTree(ExtensionKey, false);
        }

        public void Dispose()
        {
            Home.DeleteFolder(Profile);
            Registry.CurrentUser.DeleteSubKeyTree(ExtensionKey, false);
        }

        static void WritePreferences(string file, string json)
        {
            Directory.CreateDirectory(Profile);
            File.WriteAllText(Path.Combine(Profile, file), json);
        }

        static string State(string state)
        {
            return "{\"extensions\":{\"settings\":{\"" + Id + "\":{\"state\":" + state + "}}}}";
        }

        [Fact]
        public void OffersTheAddOnWhenTheBrowserHasNoPreferences()
        {
            Assert.True(new ExtensionMgr().IsExtensionDetailsAvailable(Id, "other, " + Id, "fr-fr, EN-US", Welcome));
        }

        [Fact]
        public void NewtonsoftJsonLoadsFromTheEmbeddedCopy()
        {
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Newtonsoft.Json.dll")));
            new ExtensionMgr();
            Type jObject = Type.GetType("Newtonsoft.Json.Linq.JObject, Newtonsoft.Json", true);
            Assert.Equal("", jObject.Assembly.Location);
        }

        [Theory]
        [InlineData("Preferences", "1", false)]
        [InlineData("Secure Preferences", "1", false)]
        [InlineData("Preferences", "2", true)]
        [InlineData("Preferences", "\"\"", true)]
        public void AnActiveAddOnInEitherPreferencesFileIsNotOffered(string file, string state, bool offered)
        {
            WritePreferences(file, State(state));
            Assert.Equal(offered, new ExtensionMgr().IsExtensionDetailsAvailable(Id, Id, "en-us", Welcome));
        }

        [Fact]
        public void OtherMarketsMissingDetailsAndMalformedPreferencesAreNotOffered()
        {
            var mgr = new ExtensionMgr();
            Assert.False(mgr.IsExtensionDetailsAvailable(Id, Id, "fr-fr,de-de", Welcome));
            Assert.False(mgr.IsExtensionDetailsAvailable(Id, Id, "", Welcome));
            Assert.False(mgr.IsExtensionDetailsAvailable("", Id, "en-us", Welcome));
            Assert.False(mgr.IsExtensionDetailsAvailable(Id, Id, "en-us", ""));
            WritePreferences("Preferences", "{\"extensions\": ");
            Assert.False(mgr.IsExtensionDetailsAvailable(Id, Id, "en-us", Welcome));
        }

        [Fact]
        public void InstallWritesTheExtensionKeyAndKeepsAnExistingOne()
        {
            new ExtensionMgr().InstallExtension("", "PC01", Id, "");
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ExtensionKey))
            {
                Assert.Equal("https://edge.microsoft.com/extensionwebstorebase/v1/crx", key.GetValue("update_url"));
                Assert.Equal(Id, key.GetValue("install_parameter"));
            }

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ExtensionKey, true))
            {
                key.SetValue("update_url", "kept");
            }
            new ExtensionMgr().InstallExtension("", "PC01", Id, "");
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ExtensionKey))
            {
                Assert.Equal("kept", key.GetValue("update_url"));
            }
        }
    }
}
