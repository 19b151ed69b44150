/*
 * Supplies small helpers for the notification UI. It re-encodes resource images into PNG streams,
 * reads the Windows version from the HKLM CurrentVersion key, and classifies the active high
 * contrast theme so callers can pick black or white icons. The high contrast path runs
 * GetContrastMode, which reads the theme file name through GetThemeName and RegistrySettings.
 * GetIconColor and GetHoverIconColor then combine that mode with the luminance test in
 * DetectColorShade. All members are static, and the only state is the registry name strings.
 */
using System;
using System.Windows.Forms;
using BGAHelperLib.Properties;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace BGAHelperLib.Notifications
{
    /// <summary>
    /// Helper funcs for icons, OS version and high contrast theme detection
    /// </summary>
    internal class Utils
    {
        // RegKeyPath for HC Theme detection
        public static string REGKEY_HIGHCONTRAST_THEME_PATH = "Software\\Microsoft\\Windows\\CurrentVersion\\Themes";
        public static string REGKEY_HIGHCONTRAST_SCHEME_PATH = "Control Panel\\Accessibility\\HighContrast";
        public static string REGKEY_HIGHCONTRAST_THEME_VALUE = "CurrentTheme";
        public static string REGKEY_HIGHCONTRAST_SCHEME_VALUE = "High Contrast Scheme";
        /// <summary>
        /// Theme file name that marks an unsaved custom high contrast theme; it is compared after
        /// upper-casing.
        /// </summary>
        public static readonly string REGKEY_UNSAVEDTHEME_NAME = "CUSTOM";
        public enum HCValues
        {
            HighContrast1 =0,
            HighContrast2 =1,
            HighContrastBlack =2,
            HighContrastWhite=3,
            SavedCustom=4,
            UnSavedCustom =5,
            Default =6
        }
        public enum IconColor
        {
            Black=0,
            White=1
        }
        public enum ColorShade
        {
            Light = 0,
            Dark = 1
        }

        /// <summary>
        /// Saves the image as PNG into a new MemoryStream and returns the stream open. The caller
        /// owns it; in NotificationForm it is passed to Image.FromStream for decoding.
        /// </summary>
        public static System.IO.MemoryStream GetIcons(System.Drawing.Image imgName)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            imgName.Save(ms,System.Drawing.Imaging.ImageFormat.Png);
            return ms;
        }
        /// <summary>
        /// Maps the registry CurrentVersion to a label. 6.1 gives "7" and 6.2 gives "8". 6.3 gives
        /// "10" when CurrentMajorVersionNumber is 10, and "8.1" otherwise. Servers, other versions
        /// and a missing key all give "0".
        /// </summary>
        public static string GetOSName()
        {
            try
            {
                string version = "";
                string name = "";
                using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    if (regKey != null)
                    {
                        version = regKey.GetValue("CurrentVersion", "").ToString();
                        string installationType = regKey.GetValue("InstallationType","").ToString();
                        name = regKey.GetValue("ProductName", "").ToString();
                        // A machine counts as a server only when both InstallationType and
                        // ProductName contain "Server"; either one alone is not enough.
                        if (installationType.Contains("Server") && (name.Contains("Server")))
                             // return Windows 10 if selection criteria not match, system won't be of type Server
                            return "0";
                        if (version.Equals("6.1"))
                            return "7";
                        else if (version.Equals("6.2"))
                            return "8";
                        else if (version.Equals("6.3"))
                        {
                                // Later Windows releases still report CurrentVersion 6.3 here, so
                                // only the separate major number tells them apart from 8.1.
                                if (regKey.GetValue("CurrentMajorVersionNumber", "").ToString().Equals("10"))
                                    return "10";


                            return "8.1";
                        }
                    }
                }
                // Windows 10 considered for non Windows system
                return "0";
            }
            catch (ArgumentException e)
            {
                string mname = e.TargetSite.Name.ToString();
                return "0";
            }
        }
        /// <summary>
        /// Same mapping as GetOSName but numeric: 7, 8, 8.1 or 10, and 0 for a server. An unknown
        /// version, a missing key or an ArgumentException gives -1, whereas GetOSName returns "0"
        /// in those cases.
        /// </summary>
        public static double GetOSVersion()
        {
            try
            {
                string version = "";
                string name = "";
                using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    if (regKey != null)
                    {
                        version = regKey.GetValue("CurrentVersion", "").ToString();
                        string installationType = regKey.GetValue("InstallationType", "").ToString();
                        name = regKey.GetValue("ProductName", "").ToString();
                        if (installationType.Contains("Server") && (name.Contains("Server")))
                            // return Windows 10 if selection criteria not match, system won't be of type Server
                            return 0;
                        if (version.Equals("6.1"))
                            return 7;
                        else if (version.Equals("6.2"))
                            return 8;
                        else if (version.Equals("6.3"))
                        {
                            if (regKey.GetValue("CurrentMajorVersionNumber", "").ToString().Equals("10"))
                                return 10;


                            return 8.1;
                        }
                    }
                }
                return -1;
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns Default unless Windows reports high contrast on. It then matches the theme's
        /// file name, upper-cased, against the built-in names; for example, a path ending in
        /// hcwhite.theme gives HighContrastWhite. "CUSTOM" gives UnSavedCustom, any other name
        /// gives SavedCustom, and an unreadable name falls back to Default.
        /// </summary>
        public static HCValues GetContrastMode()
        {
            if (System.Windows.Forms.SystemInformation.HighContrast)
            {
                string currentTheme = GetThemeName(REGKEY_HIGHCONTRAST_THEME_PATH, REGKEY_HIGHCONTRAST_THEME_VALUE);
                // Check if theme has got a scheme attached or not
                if (!currentTheme.ToUpperInvariant().Equals("NA"))
                {
                    // Modified algorithm to include available HC themes
                    if (currentTheme.ToUpperInvariant() == "HCBLACK" || currentTheme.ToUpperInvariant() == "HIGH CONTRAST BLACK")
                        return HCValues.HighContrastBlack;
                    else if (currentTheme.ToUpperInvariant() == "HCWHITE" || currentTheme.ToUpperInvariant() == "HIGH CONTRAST WHITE")
                        return HCValues.HighContrastWhite;
                    else if (currentTheme.ToUpperInvariant() == "HC1" || currentTheme.ToUpperInvariant() == "HIGH CONTRAST #1")
                        return HCValues.HighContrast1;
                    else if (currentTheme.ToUpperInvariant() == "HC2" || currentTheme.ToUpperInvariant() == "HIGH CONTRAST #2")
                        return HCValues.HighContrast2;
                    else if (currentTheme.ToUpperInvariant() == REGKEY_UNSAVEDTHEME_NAME)
                        return HCValues.UnSavedCustom;
                return HCValues.SavedCustom;
                }
            }
            return HCValues.Default;
        }

        /// <summary>
        /// Turns the stored theme path into its bare file name, lower-cased; for example, a path
        /// ending in \hcblack.theme yields "hcblack". A missing value, an empty value or a path
        /// with no file-name part yields "NA".
        /// </summary>
        public static string GetThemeName(string regPathToCheck, string regNodeToCheck)
        {
            string filePath = RegistrySettings.ReadHKCURegistry(regPathToCheck, regNodeToCheck);
            if (filePath == "NA" || string.IsNullOrEmpty(filePath))
                return "NA";
            string HCModeName = Path.GetFileNameWithoutExtension(filePath).ToLowerInvariant();

            if (string.IsNullOrEmpty(HCModeName))
            {
                return "NA";
            }

            return HCModeName;
        }

        /// <summary>
        /// True only when high contrast is on and the mode is not SavedCustom, so a saved custom
        /// theme is treated like normal mode. Default while high contrast is on still counts as
        /// enabled.
        /// </summary>
        public static bool IsHCEnabled(HCValues detectedHCMode)
        {
                if (System.Windows.Forms.SystemInformation.HighContrast)
                {
                if (detectedHCMode.Equals(HCValues.SavedCustom))
                    return false;
                else
                    return true;
                }
                return false;
        }
        /// <summary>
        /// Icons are black only for the white high contrast theme, or for an unsaved custom theme
        /// whose ButtonFace color is light. Every other case, including high contrast off, gives
        /// White.
        /// </summary>
        public static IconColor GetIconColor()
        {
                // Only when HC mode is ON
                if (System.Windows.Forms.SystemInformation.HighContrast)
                {
                    // HC mode filter code starts from Win7
                    HCValues mode = GetContrastMode();

                    // currently used in select takeovers, this method returns color of icons to be used in selected HC theme used on windows 
                    if (mode.Equals(HCValues.HighContrastWhite))
                        return IconColor.Black;
                    else if (mode.Equals(HCValues.UnSavedCustom))
                    {
                        if (DetectMenuColorShade().Equals(ColorShade.Light))
                            return IconColor.Black;
                    }

                }
                return IconColor.White;
        }
        /// <summary>
        /// Hover icons turn black for the black high contrast theme on Windows 7, or for an unsaved
        /// custom theme whose Highlight color is light. Otherwise they stay White.
        /// </summary>
        public static IconColor GetHoverIconColor()
        {
                // Only when HC mode is ON
                if (System.Windows.Forms.SystemInformation.HighContrast)
                {
                    // HC mode filter code starts from Win7
                    // Check Windows version
                        HCValues mode = GetContrastMode();
                        if (mode.Equals(HCValues.HighContrastBlack) && (GetOSName().Equals("7")))
                            return IconColor.Black;
                        
                        if (mode.Equals(HCValues.UnSavedCustom))
                        {
                            if (DetectHoverColorShade().Equals(ColorShade.Light))
                                return IconColor.Black;
                        }
                }
            
            // Returning white as no HC mode enabled
            return IconColor.White;
        }
        /// <summary>
        /// Hover shade is judged from the system Highlight color, while the menu shade below uses
        /// ButtonFace.
        /// </summary>
        public static ColorShade DetectHoverColorShade()
        {
            return DetectColorShade(SystemColors.Highlight);
        }
        public static ColorShade DetectMenuColorShade()
        {
            return DetectColorShade(SystemColors.ButtonFace);
        }
        /// <summary>
        /// Computes luminance with the Rec. 709 weights and treats anything above 127 as light.
        /// White gives 255 (Light). Pure green gives 0.7152 × 255 ≈ 182.4 (Light). Pure blue gives
        /// 0.0722 × 255 ≈ 18.4 (Dark). A gray of 128 is Light, while 120 is Dark.
        /// </summary>
        public static ColorShade DetectColorShade(Color color)
        {
            double R = color.R;
            double G = color.G;
            double B = color.B;

            double graytest = R * .2126 + G * .7152 + B * .0722;
            if (graytest > 127)
                return ColorShade.Light;
            return ColorShade.Dark;
        }
    }
}
