using Microsoft.Win32;
using System;
using System.Linq;
using BGAHelperLib.Notifications;

namespace BGAHelperLib
{
    /// <summary>
    /// HKEY_CURRENT_USER helpers for BingService. Value names match ignoring case, as in the
    /// Windows registry.
    /// </summary>
    internal class RegistryHelper
    {
        public static bool IsHKCURegKeyExists(string regPath, string regName)
        {
            return RegistrySettings.IsRegistryPathAvailable(regPath + "\\" + regName);
        }

        public static bool IsHKCURegValueExists(string regPath, string regName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regPath))
            {
                return key != null && FindValueName(key, regName) != null;
            }
        }

        /// <summary>
        /// Returns an empty string when the key or the value is missing.
        /// </summary>
        public static string ReadHKCURegString(string regPath, string regName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regPath))
            {
                string valueName = key == null ? null : FindValueName(key, regName);
                return valueName == null ? string.Empty : Convert.ToString(key.GetValue(valueName));
            }
        }

        public static void WriteHKCURegString(string regPath, string regName, string regValue)
        {
            RegistrySettings.WriteHKCURegistry(regPath, regName, regValue);
        }

        /// <summary>
        /// Deletes the key regPath\regName with all below it, if it is there.
        /// </summary>
        public static void DeleteHKCURegKey(string regPath, string regName)
        {
            Registry.CurrentUser.DeleteSubKeyTree(regPath + "\\" + regName, false);
        }

        public static void DeleteHKCURegValue(string regPath, string regName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regPath, true))
            {
                string valueName = key == null ? null : FindValueName(key, regName);
                if (valueName != null)
                {
                    key.DeleteValue(valueName);
                }
            }
        }

        private static string FindValueName(RegistryKey key, string regName)
        {
            return key.GetValueNames().FirstOrDefault(name => string.Equals(name, regName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
