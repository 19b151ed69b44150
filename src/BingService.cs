using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Threading;

namespace BGAHelperLib
{
    /// <summary>
    /// Installs the per-user background service under local app data, registers it in the HKCU Run
    /// key and reinstalls it when it is outdated or incomplete. pingBingService reports the result:
    /// "1" installed, "3" already present, "0" install failed.
    /// </summary>
    public class BingService
    {
        private readonly string REGKEY_MICROSOFT = "SOFTWARE\\Microsoft";
        private readonly string REGKEY_BW_APP = "BingWallpaperApp";
        private readonly string REGVAL_BSVC_NAME = "BingSvc";
        private readonly string REGVAL_BSVC_APP = "SOFTWARE\\Microsoft\\BingSvc";
        private readonly string REGKEY_RUN = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        private readonly string BWC_APP_DATA_PATH = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\BingSvc";
        private string BSVC_PROC = "BingSvc.exe";

        private string pingBingService = string.Empty;
        /// <summary>
        /// Every process killed before a reinstall; the names carry no extension because
        /// Process.GetProcessesByName matches on that form.
        /// </summary>
        private static List<string> bingSvcAppsList = new List<string>()
        {
            "BingSvc", "BSvcProcessor", "BSvcUpdater" // Add future additional processes to cleanup here as well
        };

        /// <summary>
        /// Empty installDate or installTime is replaced with the current UTC date and time. Nothing
        /// is written when the HKCU Microsoft\BingSvc key already exists.
        /// </summary>
        public void AddBingService(string PartnerCode, string machineID, string installDate, string installTime)
        {
            if (string.IsNullOrEmpty(installDate))
            {
                installDate = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.CurrentCulture);
            }
            if (string.IsNullOrEmpty(installTime))
            {
                installTime = DateTime.UtcNow.ToString("HH:mm:ss:fff", CultureInfo.CurrentCulture);
            }
            // if this is a new machine, install bingSvc
            if (RegistryHelper.IsHKCURegKeyExists(REGKEY_MICROSOFT, REGVAL_BSVC_NAME))
            {
                pingBingService = "3";
            }
            else
            {
                try
                {
                    if (!Directory.Exists(BWC_APP_DATA_PATH))
                    {
                        Directory.CreateDirectory(BWC_APP_DATA_PATH);
                    }
                    // BSVC_PROC must sit next to the running assembly; if it is missing, File.Copy
                    // throws and the catch sets "0".
                    File.Copy(AppDomain.CurrentDomain.BaseDirectory + BSVC_PROC, BWC_APP_DATA_PATH + @"\" + BSVC_PROC, true); //overwrite if there's an existing one.
                    // An existing Run entry is left as it is rather than rewritten.
                    if (!RegistryHelper.IsHKCURegValueExists(REGKEY_RUN, REGVAL_BSVC_NAME))
                    {
                        RegistryHelper.WriteHKCURegString(REGKEY_RUN, REGVAL_BSVC_NAME, BWC_APP_DATA_PATH + @"\" + BSVC_PROC);
                    }
                    RegistryHelper.WriteHKCURegString(REGVAL_BSVC_APP, "MachineID", machineID);
                    RegistryHelper.WriteHKCURegString(REGVAL_BSVC_APP, "PartnerCode", PartnerCode);
                    RegistryHelper.WriteHKCURegString(REGVAL_BSVC_APP, "InstallDate", installDate);
                    RegistryHelper.WriteHKCURegString(REGVAL_BSVC_APP, "InstallTime", installTime);
                    pingBingService = "1";

                    // Start BingSvc
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    string bingSvcPath = BWC_APP_DATA_PATH + @"\" + BSVC_PROC;
                    startInfo.FileName = bingSvcPath;

                    if (File.Exists(bingSvcPath))
                    {
                        // Skips the launch when a process with that name is already running, so
                        // only one instance is started.
                        if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(BSVC_PROC)).Length == 0)
                        {
                            Process.Start(startInfo);
                        }
                    }
                }
                catch (Exception)
                {
                    pingBingService = "0";
                    // Rethrown after recording "0", so callers see the exception and the field is
                    // not returned.
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns "3" when the BingWallpaperApp key exists or the service is already installed,
        /// "1" after a fresh install. pingCleanUp is "1" only when an old install was removed.
        /// </summary>
        public string CheckBingSvcVersion(string partnerCode, string machineId, out string pingCleanUp)
        {
            // check if bing svc version matches bwc revision
            const string signBSVC = "1.0.8.0";
            var verBSVC = new Version(signBSVC);
            var installDate = string.Empty;
            var installTime = string.Empty;
            var machID = string.Empty;
            var pCode = string.Empty;
            bool launchBingSvc = false;
            pingCleanUp = string.Empty;

            if (RegistryHelper.IsHKCURegKeyExists(REGKEY_MICROSOFT, REGVAL_BSVC_NAME))
            {
                if (RegistryHelper.IsHKCURegValueExists(REGVAL_BSVC_APP, "BingSvcVersion"))
                {
                    var bsvcRegVer = RegistryHelper.ReadHKCURegString(REGVAL_BSVC_APP, "BingSvcVersion");
                    // A present but empty version value counts as 0.0, which is always below
                    // verBSVC and forces a reinstall. A malformed value makes Version.Parse throw.
                    var currBSVCVer = !string.IsNullOrEmpty(bsvcRegVer) ? Version.Parse(bsvcRegVer) : new Version();
                    machID = RegistryHelper.ReadHKCURegString(REGVAL_BSVC_APP, "MachineID");
                    pCode = RegistryHelper.ReadHKCURegString(REGVAL_BSVC_APP, "PartnerCode");
                    // These names are lower-case while AddBingService writes "InstallDate"; the
                    // match relies on Windows registry value names being case-insensitive.
                    installDate = RegistryHelper.ReadHKCURegString(REGVAL_BSVC_APP, "installDate");
                    installTime = RegistryHelper.ReadHKCURegString(REGVAL_BSVC_APP, "installTime");

                    if (currBSVCVer < verBSVC || string.IsNullOrEmpty(machID) || string.IsNullOrEmpty(pCode) || string.IsNullOrEmpty(installDate) || string.IsNullOrEmpty(installTime) || !RegistryHelper.IsHKCURegValueExists(REGKEY_RUN, REGVAL_BSVC_NAME))
                    {
                        launchBingSvc = true;
                        pingCleanUp = "1";

                        foreach (string appName in bingSvcAppsList)
                        {
                            Process[] procsBingSvc = Process.GetProcessesByName(appName);
                            foreach (Process _appProcess in procsBingSvc)
                            {
                                if (!_appProcess.HasExited)
                                {
                                    _appProcess.Kill();
                                }
                            }
                        }
                        // Gives the killed processes time to release their files before the folder
                        // is deleted.
                        Thread.Sleep(3000);

                        if (Directory.Exists(BWC_APP_DATA_PATH))
                        {
                            Directory.Delete(BWC_APP_DATA_PATH, true);
                        }
                        // Deleting the key is what lets AddBingService take its install path
                        // below.
                        RegistryHelper.DeleteHKCURegKey(REGKEY_MICROSOFT, REGVAL_BSVC_NAME);
                        RegistryHelper.DeleteHKCURegValue(REGKEY_RUN, REGVAL_BSVC_NAME);
                    }
                }
                else
                {
                    launchBingSvc = true;
                }
            }
            else
            {
                launchBingSvc = true;
            }

            // Checked after the cleanup, so an old install can be removed and still not be
            // reinstalled.
            if (RegistryHelper.IsHKCURegKeyExists(REGKEY_MICROSOFT, REGKEY_BW_APP))
            {
                pingBingService = "3";
                return pingBingService;
            }
            if (launchBingSvc)
            {
                // Stored IDs win over the ones passed in, so a reinstall keeps the machine's
                // existing identity.
                machineId = string.IsNullOrEmpty(machID) ? machineId : machID;
                partnerCode = string.IsNullOrEmpty(pCode) ? partnerCode : pCode;
                AddBingService(partnerCode, machineId, installDate, installTime);
            }
            return pingBingService;
        }
    }
}
