using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;
using BGAHelperLib.Notifications;
using System.Resources;
using BGAHelperLib.Properties;
using System.Collections.Specialized;
using System.Web;
using System.Linq;

namespace BGAHelperLib {
    /// <summary>
    /// Public entry point that decides whether to offer the Edge add-on and that starts the
    /// install.
    /// </summary>
    public class ExtensionMgr
    {
        /// <summary>
        /// Constructor for ExtensionMgr class
        /// </summary>
        public ExtensionMgr()
        {
            // Hooks AssemblyResolve so managed dependencies embedded as resources can load.
            // Failure is ignored, so construction never throws.
            try
            {
                new EmbededResource().LoadDLLFromAssembly();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This method detects, whether to direct the user to Edge Extension store
        /// </summary>
        public bool IsExtensionDetailsAvailable(string ExtensionID, string LiveExtensionIDs, string SupportedMarketIDs, string welcomePageUrl)
        {
            try
            {
                string[] extensionIDs = { };
                string[] supportedMarketIDs = { };
                const string strEdgeUserPreference = @"Microsoft\Edge\User Data\Default\Preferences";
                const string strEdgeUserTamperedPreference = @"Microsoft\Edge\User Data\Default\Secure Preferences";
                string userAppDataLocal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string strEdgeFullUserPreference = userAppDataLocal + "\\" + strEdgeUserPreference;
                string strEdgeFullUserTamperedPrefernce = userAppDataLocal + "\\" + strEdgeUserTamperedPreference;
                bool bExtensionIDExists = false;
                bool bSupportedMarketMatched = false;
                // Given that the check below already returns false for an empty welcomePageUrl,
                // this flag is always true when the registry test is reached. That means the
                // registry test never decides the result.
                bool bDefaultwelcomePageUrlExists = !string.IsNullOrEmpty(welcomePageUrl);
                string strExtensionRootKeyPath = @"Software\Microsoft\Edge\Extensions";
                if (!string.IsNullOrEmpty(LiveExtensionIDs))
                {
                    // Comma separated lists. Entries are trimmed where they are used, so "a, b"
                    // matches "a" and "b".
                    extensionIDs = LiveExtensionIDs.Split(new char[] { ',' });
                }

                if (!string.IsNullOrEmpty(SupportedMarketIDs))
                {
                    supportedMarketIDs = SupportedMarketIDs.Split(new char[] { ',' });
                }

                // Check whether extension is already enabled in user preference
                if (File.Exists(strEdgeFullUserPreference))
                {
                    // Read file contents in case it exists
                    string sFileContents = string.Empty;
                    // FileShare.ReadWrite lets the file be read while Edge keeps it open for
                    // writing.
                    using (System.IO.FileStream prefFile = new System.IO.FileStream(strEdgeFullUserPreference,
                            System.IO.FileMode.Open,
                            System.IO.FileAccess.Read,
                            System.IO.FileShare.ReadWrite))
                    using (System.IO.StreamReader file = new System.IO.StreamReader(prefFile))
                    {
                        sFileContents = file.ReadToEnd();
                    }

                    if (!string.IsNullOrEmpty(sFileContents))
                    {
                        // Throws on malformed JSON. The outer catch then turns that into false.
                        JObject preferenceMembers = JObject.Parse(sFileContents);
                        foreach (var extension in extensionIDs.Select(id => id.Trim()))
                        {
                            // Search for Extensions element
                            if (preferenceMembers["extensions"] != null
                                && preferenceMembers["extensions"]["settings"] != null
                                && preferenceMembers["extensions"]["settings"][extension] != null
                                && preferenceMembers["extensions"]["settings"][extension]["state"] != null
                                && ((JValue)preferenceMembers["extensions"]["settings"][extension]["state"]).Value != null
                                && !string.IsNullOrEmpty(((JValue)preferenceMembers["extensions"]["settings"][extension]["state"]).Value.ToString())
                                // Extension states is either 0 or 1 or 2.
                                // 0 means - Extension has been removed, 1 - Extension is active, 2 - Extension is blacklisted
                                // Here we need to check whether extension is not blacklisted
                                && ((JValue)preferenceMembers["extensions"]["settings"][extension]["state"]).Value.ToString() != "2")
                            {
                                // Already extension has been enabled on user end. So no need of CTA
                                bExtensionIDExists = true;
                                break;
                            }
                        }
                    }
                }

                // Check whether extension is already enabled in tampered user preference
                if (!bExtensionIDExists && File.Exists(strEdgeFullUserTamperedPrefernce))
                {
                    // Read file contents in case it exists
                    string sFileContents = string.Empty;
                    using (System.IO.FileStream prefFile = new System.IO.FileStream(strEdgeFullUserTamperedPrefernce,
                            System.IO.FileMode.Open,
                            System.IO.FileAccess.Read,
                            System.IO.FileShare.ReadWrite))
                    using (System.IO.StreamReader file = new System.IO.StreamReader(prefFile))
                    {
                        sFileContents = file.ReadToEnd();
                    }

                    if (!string.IsNullOrEmpty(sFileContents))
                    {
                        JObject securePreferenceMembers = JObject.Parse(sFileContents);
                        foreach (var extension in extensionIDs.Select(id => id.Trim()))
                        {
                            // Search for Extensions element
                            if (securePreferenceMembers["extensions"] != null
                                && securePreferenceMembers["extensions"]["settings"] != null
                                && securePreferenceMembers["extensions"]["settings"][extension] != null
                                && securePreferenceMembers["extensions"]["settings"][extension]["state"] != null
                                && ((JValue)securePreferenceMembers["extensions"]["settings"][extension]["state"]).Value != null
                                && !string.IsNullOrEmpty(((JValue)securePreferenceMembers["extensions"]["settings"][extension]["state"]).Value.ToString())
                                // Extension states is either 0 or 1 or 2.
                                // 0 means - Extension has been removed, 1 - Extension is active, 2 - Extension is blacklisted
                                // Here we need to check whether extension is not blacklisted
                                && ((JValue)securePreferenceMembers["extensions"]["settings"][extension]["state"]).Value.ToString() != "2")
                            {
                                // Already extension has been enabled on user end. So no need of CTA
                                bExtensionIDExists = true;
                                break;
                            }
                        }
                    }
                }

                // Case-insensitive match of the OS market, for example "en-us", against each
                // trimmed supported ID. An empty list never matches.
                string strClientMkt = ExtensionLogic.GetOSMkt();
                if (!string.IsNullOrEmpty(strClientMkt))
                {
                    foreach ( string marketId in supportedMarketIDs)
                    {
                        if (strClientMkt.ToUpperInvariant() == marketId.Trim().ToUpperInvariant())
                        {
                            bSupportedMarketMatched = true;
                            break;
                        }
                    }
                }

                // If the extension id or welcome page url is missing, OR
                // the extension is already enabled on the user end, OR
                // the market does not match, OR
                // the welcome page does not exist and the registry key does not exist
                // then do not show Extensions Page CTA
                if ((string.IsNullOrEmpty(ExtensionID) || string.IsNullOrEmpty(welcomePageUrl)) ||
                            (bExtensionIDExists) ||
                            (!bSupportedMarketMatched) ||
                            ((!bDefaultwelcomePageUrlExists) && (!RegistrySettings.IsRegistryPathAvailable(strExtensionRootKeyPath + "\\" + ExtensionID))))
                {
                    return false;
                }

                // Else, show extensions page CTA
                return true;
            }
            catch (Exception)
            {
                // Some issues, so don't do extension flow
                return false;
            }
        }

        /// <summary>
        /// This method redirects the user to Edge extensions store page
        /// </summary>
        /// <param name="MachineID">Param passed to welcome page</param>
        /// <param name="partnerCode">Param passed to welcome page</param>
        /// <param name="ExtensionID">Edge extension Id</param>
        /// <param name="welcomePageUrl">Url of the welcome page</param>
        public void InstallExtension(string MachineID, string partnerCode, string ExtensionID, string welcomePageUrl)
        {
            try
            {
                // If extension, machine and partner details are given, pass them to the welcome page
                if (!string.IsNullOrEmpty(ExtensionID) &&
                        !string.IsNullOrEmpty(MachineID) &&
                        !string.IsNullOrEmpty(partnerCode))
                {
                    // Existing query parameters of the welcome URL are kept. The three values are
                    // added or overwritten and URL encoded by the collection's ToString.
                    UriBuilder welcomeUri = new UriBuilder(welcomePageUrl);
                    NameValueCollection querystring = HttpUtility.ParseQueryString(welcomeUri.Query);
                    querystring["extensionID"] = ExtensionID;
                    querystring["MachineID"] = MachineID;
                    querystring["PC"] = partnerCode;
                    welcomeUri.Query = querystring.ToString();

                    // The microsoft-edge: prefix makes the shell open the page in Edge whatever
                    // the default browser is.
                    welcomePageUrl = "microsoft-edge:" + welcomeUri.ToString();
                }

                if (!string.IsNullOrEmpty(welcomePageUrl))
                {
                    // Without all three details the URL is started unchanged. An empty URL skips
                    // launching, but the registry step still runs.
                    Process.Start(welcomePageUrl);
                }
                // Runs after the page is launched. Any exception here or above is swallowed.
                ExtensionLogic.AddExtensionIdinRegistry(ExtensionID, partnerCode);
            }
            catch
            {

            }

        }
    }

    /// <summary>
    /// Helpers for registering the add-on with Edge and for reading the OS market.
    /// </summary>
    internal class ExtensionLogic
    {
        /// <summary>
        /// This method checks whether the extension id exists in Registry, else add the extension id
        /// </summary>
        /// <param name="ExtensionID">Edge Extension Id</param>
        /// <param name="partnerCode">Partner code</param>
        public static void AddExtensionIdinRegistry(string ExtensionID, string partnerCode)
        {
            // Extension ID registry key

            string strExtensionRootKeyPath = @"Software\Microsoft\Edge\Extensions";

            string strupdate_url = "update_url";
            string strinstall_parameter = "install_parameter";
            string strupdate_url_value = "https://edge.microsoft.com/extensionwebstorebase/v1/crx";

            // CreateSubKey makes the root key if it is absent. An existing per-ID key is left
            // untouched, so existing values are never overwritten.
            using (RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strExtensionRootKeyPath))
            using (RegistryKey extensionKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strExtensionRootKeyPath + "\\" + ExtensionID, true))
            {
                if (rootKey != null)
                {
                    if (extensionKey == null)
                    {
                        // The per-ID key gets the store update URL and the ID as install_parameter.
                        // With an empty ID both values are written to the root key itself.
                        RegistrySettings.WriteHKCURegistry(strExtensionRootKeyPath + "\\" + ExtensionID, strupdate_url, strupdate_url_value);
                        RegistrySettings.WriteHKCURegistry(strExtensionRootKeyPath + "\\" + ExtensionID, strinstall_parameter, ExtensionID);
                    }
                }
            }
        }

        #region
        const int GEOCLASS_NATION = 16; // Used to call GetUserGeoID (Provides the land mass, country/region id related to the client machine)
        const int GEOID_NOT_AVAILABLE = -1; // Returned by GetUserGeoId () when geographical location is not available
        const int MAX_PATH = 260; // Max path
        const int GEO_RFC1766 = 6; // GEO Type to retrieve the Market ID

        [DllImport("kernel32.dll")]
        private static extern int GetUserGeoID(int geoId);

        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLangID();

        [DllImport("kernel32.dll")]
        private static extern int GetGeoInfo(int geoid, int geoType, StringBuilder lpGeoData, int cchData, int langid);

        /// <summary>
        /// This method returns the current machine OS Market ID
        /// </summary>
        /// <returns>OS Market ID</returns>
        public static string GetOSMkt()
        {
            string mktID = "en-us";
            try
            {

                int geoId = GetUserGeoID(GEOCLASS_NATION);
                int langId = GetUserDefaultLangID();

                if (GEOID_NOT_AVAILABLE != geoId &&
                    0 != langId)
                {
                    // Buffer to hold the returned RFC 1766 (Marked ID)
                    StringBuilder sGeoBuffer = new StringBuilder(MAX_PATH);
                    // A return of 0 means failure. The buffer capacity is MAX_PATH characters,
                    // which is passed as cchData.
                    if (GetGeoInfo(geoId, GEO_RFC1766, sGeoBuffer, sGeoBuffer.Capacity, langId) != 0)
                    {
                        mktID = sGeoBuffer.ToString().Trim().ToLower();
                    }
                }
            }
            catch (Exception)
            {

            }

            return mktID;
        }
        #endregion
    }
}
