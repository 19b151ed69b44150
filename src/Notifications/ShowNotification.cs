/*
 * Shows one notification as a modal dialog, then runs the follow-up handler that the dialog's
 * outcome selects. ShowNotificationModalPrompt copies every text, font, height, logo path and the
 * RTL flag into the static NotificationStringRenderer. It then creates a fresh NotificationDetails
 * carrying the default button and shows a NotificationDesign window bound to that object. After
 * the dialog closes, it reads ntfHandlerType from the same object to choose a HandleNtf method.
 * Because the renderer is static, its values are shared across the process, and each call
 * overwrites those of the previous one.
 */
using System.Windows.Forms;
using System.Drawing;
using SDesign = BGAHelperLib.Notifications.NotificationFormDesigner;

namespace BGAHelperLib.Notifications
{
    /// <summary>
    /// Main func - Show notification, called by any caller app. All other funcs are helper funcs
    /// </summary>
    public class ShowNotification
    {
        /// <summary>
        /// Replaced on each prompt. After the call it holds whatever the dialog recorded, such as
        /// the chosen handler type.
        /// </summary>
        public NotificationDetails ntfDetails;

        /// <summary>
        /// Consists of all fields related to the GUI/UI elements of notification
        /// </summary>
        public DialogResult ShowNotificationModalPrompt(
                        int formWidth,
                        string darkmodeLogoPath,
                        string lightmodeLogoPath,
                        string strHeader,
                        Font fontheader,
                        int headerHeight,
                        string strContent,
                        Font fontContent,
                        int contentHeight,
                        string strAdditionalContent,
                        Font fontAdditionalContent,
                        int AdditionalContentHeight,
                        string strAdditionalContent2,
                        Font fontAdditionalContent2,
                        int AdditionalContent2Height,
                        string strAcceptButton,
                        string strCancelButton,
                        Font fontButton,
                        bool isRTLMarket,
                        NotificationDetails.DefaultButton defaultButton)
        {
            // Every renderer property is assigned on each call, so nothing from an earlier
            // notification carries over. Two prompts open at once would share one set of values.
            NotificationStringRenderer.formWidth = formWidth;
            NotificationStringRenderer.strHeader = strHeader;
            NotificationStringRenderer.strContent= strContent;
            NotificationStringRenderer.strEnable = strAcceptButton;
            NotificationStringRenderer.strRemind = strCancelButton;
            NotificationStringRenderer.strAdditionalContent = strAdditionalContent;
            NotificationStringRenderer.strAdditionalContent2 = strAdditionalContent2;
            NotificationStringRenderer.headerfont = fontheader;
            NotificationStringRenderer.contentfont= fontContent;
            NotificationStringRenderer.AdditionalContentfont = fontAdditionalContent;
            NotificationStringRenderer.AdditionalContent2font= fontAdditionalContent2;
            NotificationStringRenderer.buttonfont= fontButton;
            NotificationStringRenderer.strHeaderHeight = headerHeight;
            NotificationStringRenderer.strContentHeight = contentHeight;
            NotificationStringRenderer.strAdditionalContentHeight = AdditionalContentHeight;
            NotificationStringRenderer.strAdditionalContent2Height = AdditionalContent2Height;
            NotificationStringRenderer.darkLogoPath = darkmodeLogoPath;
            NotificationStringRenderer.lightLogoPath = lightmodeLogoPath;
            NotificationStringRenderer.enableRTL = isRTLMarket;
            // A new NotificationDetails starts with ntfHandlerType None, so no handler runs unless
            // the dialog sets one.
            ntfDetails = new NotificationDetails();
            ntfDetails.dButton = defaultButton;
            NotificationDesign frm = new NotificationDesign(ntfDetails);
            frm.TopMost = true;
            // The same object goes to both the constructor and the field, so changes made during
            // the dialog are visible here afterwards.
            frm.ntfDetails = ntfDetails;
            // Shown modally; the result is the button the user chose.
            DialogResult result = frm.ShowDialog();
            // At most one handler runs, chosen by the recorded type. None or any other value runs
            // none, and the method returns the dialog's result in every case.
            if (ntfDetails.ntfHandlerType == NotificationDetails.NotificationHandlerType.PromoWebLaunch)
            {
                HandleNtfPromoWebLaunch();
            }
            else if (ntfDetails.ntfHandlerType == NotificationDetails.NotificationHandlerType.PromoAppLaunch)
            {
                HandleNtfPromoAppLaunch();
            }
            else if (ntfDetails.ntfHandlerType == NotificationDetails.NotificationHandlerType.BGAEnableExtension)
            {
                HandleNtfBGAEnableExtension();
            }
            else if (ntfDetails.ntfHandlerType == NotificationDetails.NotificationHandlerType.BGAReofferDefAllBrowsers)
            {
                HandleNtfBGAReofferDefAllBrowsers();
            }
            else if (ntfDetails.ntfHandlerType == NotificationDetails.NotificationHandlerType.BGAReofferDefPrimaryBrowser)
            {
                HandleNtfBGAReofferDefPrimaryBrowser();
            }
            else if (ntfDetails.ntfHandlerType == NotificationDetails.NotificationHandlerType.AppHelper)
            {
                HandleNtfAppHelper();
            }
            return result;

        }
        public bool HandleNtfPromoWebLaunch()
        {
            return true;
        }
        public bool HandleNtfPromoAppLaunch()
        {
            return true;
        }
        public bool HandleNtfBGAEnableExtension()
        {
            return true;
        }
        public bool HandleNtfBGAReofferDefAllBrowsers()
        {
            return true;
        }
        public bool HandleNtfBGAReofferDefPrimaryBrowser()
        {
            return true;
        }
        public bool HandleNtfAppHelper()
        {
            return true;
        }
    }
    /// <summary>
    /// Holder for the current notification's layout inputs. Every property is static and is filled
    /// by ShowNotificationModalPrompt before the dialog is created.
    /// </summary>
    internal static class NotificationStringRenderer
    {
        public static int formWidth { get; set; }
        public static string darkLogoPath { get; set; }
        public static string lightLogoPath { get; set; }
        public static string strHeader { get; set; }
        public static string strContent { get; set; }
        public static string strAdditionalContent { get; set; }
        public static string strAdditionalContent2 { get; set; }
        public static string strEnable { get; set; }
        public static string strRemind { get; set; }
        public static Font headerfont { get; set; }
        public static Font contentfont { get; set; }
        public static Font buttonfont { get; set; }
        public static Font AdditionalContentfont { get; set; }
        public static Font AdditionalContent2font { get; set; }
        public static int strHeaderHeight { get; set; }
        public static int strContentHeight { get; set; }
        public static int strAdditionalContentHeight { get; set; }
        public static int strAdditionalContent2Height { get; set; }
        public static bool enableRTL { get; set; }

    }
}
