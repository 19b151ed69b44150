using Microsoft.Win32;
using System;
using System.Globalization;

namespace BGAHelperLib.Notifications
{
    internal class RegistrySettings
    {
        /// <summary>
        /// Checks Registry to read value at path mentioned
        /// If path or registry key not present, it returns "NA"
        /// </summary>
        /// <returns>string</returns>

        public static string ReadHKCURegistry(string regPath, string regName)
        {
            // "NA" doubles as the missing marker, so a value whose text is literally "NA" cannot
            // be told apart from an absent one.
            string retValue = "NA";
            RegistryKey processKey = Registry.CurrentUser.OpenSubKey(regPath);
            if (processKey != null)
            {
                retValue = processKey.GetValue(regName, "NA").ToString();
                processKey.Close();
            }
            return retValue;
        }
        public static string ReadHKCURegBinary(string regPath, string regName)
        {
            string retValue = "NA";
            RegistryKey processKey = Registry.CurrentUser.OpenSubKey(regPath);
            if (processKey != null)
            {
                byte[] rawData = (byte[])processKey.GetValue(regName, null);
                if (rawData != null)
                {
                    // The first 8 bytes are read as a FILETIME and returned as invariant-culture
                    // text; fewer than 8 bytes throws.
                    retValue = DateTime.FromFileTime(BitConverter.ToInt64(rawData, 0)).ToString(CultureInfo.InvariantCulture);
                }
                processKey.Close();
            }
            return retValue;
        }

        public static void WriteHKCURegistry(string regPath, string regName, string regValue)
        {
            RegistryKey writeLocKey = Registry.CurrentUser.OpenSubKey(regPath, true);

            if (writeLocKey == null)
            {
                // CreateSubKey makes any missing parent keys; the key is then reopened writable.
                Registry.CurrentUser.CreateSubKey(regPath)?.Close();
                writeLocKey = Registry.CurrentUser.OpenSubKey(regPath, true);
            }
            if (writeLocKey != null)
            {
                writeLocKey.SetValue(regName, regValue);
                writeLocKey.Close();
            }
        }
        public static void WriteHKCURegBinary(string regPath, string regName, byte[] regValue)
        {
            RegistryKey writeLocKey = Registry.CurrentUser.OpenSubKey(regPath, true);

            if (writeLocKey == null)
            {
                Registry.CurrentUser.CreateSubKey(regPath)?.Close();
                writeLocKey = Registry.CurrentUser.OpenSubKey(regPath, true);
            }
            if (writeLocKey != null)
            {
                // 3rd value, RegistryValueKind, is becoming a must as we are calling REG_BINARY type
                // Writes error"Object is not type of byte" if Binary type not mentioned
                writeLocKey.SetValue(regName, regValue, RegistryValueKind.Binary);
                writeLocKey.Close();
            }
        }

        public static void DeleteHKCURegistry(string regPath, string regName)
        {
            RegistryKey writeLocKey = Registry.CurrentUser.OpenSubKey(regPath, true);

            if (writeLocKey != null)
            {
                // Deletes only when the value exists, since DeleteValue throws for a missing name;
                // a value stored as "NA" is never deleted.
                if (writeLocKey.GetValue(regName, "NA").ToString() != "NA")
                {
                    // Delete only if registry key value is not equal to NA
                    writeLocKey.DeleteValue(regName);
                }
                writeLocKey.Close();
            }
        }
        /// <summary>
        /// The argument for this function, is in case if any registry needed to checked for existance only
        /// </summary>
        /// <param name="regPath"></param>
        /// <param name="regName"></param>
        /// <returns></returns>
        public static bool IsRegistryKeyAvailable(string regPath, string regName)
        {
            bool retValue = false;
            RegistryKey processKey = Registry.CurrentUser.OpenSubKey(regPath);
            if (processKey != null)
            {
                if (processKey.GetValue(regName, "NA").ToString() != "NA")
                {
                    // Only if registry key value not equal to NA means its present
                    retValue = true;
                }
                processKey.Close(); 
            }
            return retValue;
        }

        // RegDWord
        public static int ReadHKCURegDword(string regPath, string regName)
        {
            int retValue = 0;
            RegistryKey processKey = Registry.CurrentUser.OpenSubKey(regPath);
            if (processKey != null)
            {
                // A missing value reads as 0, the same as a stored 0.
                retValue = Convert.ToInt32(processKey.GetValue(regName,0));
                processKey.Close();
            }
            return retValue;
        }
        // To be DWORD
        public static void WriteHKCURegDword(string regPath, string regName, int regValue)
        {
            // CreateSubKey opens an existing key or creates it, so no separate open step is
            // needed.
            RegistryKey writeLocKey = Registry.CurrentUser.CreateSubKey(regPath);
            if (writeLocKey != null)
            {
                // An int with no explicit kind is stored as REG_DWORD.
                writeLocKey.SetValue(regName, regValue);
                writeLocKey.Close();
            }
        }
        public static bool IsRegistryPathAvailable(string regPath)
        {
            bool retValue = false;
            RegistryKey processKey = Registry.CurrentUser.OpenSubKey(regPath);
            if (processKey != null)
            {
                retValue = true;
                processKey.Close();
            }
            return retValue;
        }

    }
}
