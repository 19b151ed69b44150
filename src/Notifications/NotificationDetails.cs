namespace BGAHelperLib.Notifications
{
    /// <summary>
    /// class to pass details related to notification which needs to be stored in registry
    /// Any new entry must cover nuances across different workflows:
    ///     Reminder &amp; Repeat Day - post reminder, it will use ReminderCount to find if it is first instance or 2nd instance of reminder
    ///     Default Button (behaves differently if Reminder is enabled)
    ///     Different Handler type: Standard ones &amp; specific ones for BGA
    /// </summary>
    public class NotificationDetails
    {
        /// <summary>
        /// All text fields start as empty strings rather than null.
        /// </summary>
        public string strLogo = "";                         // Add for back mapping  during not in use scenario.
        public string strPartnerCode = "";                  // Add for back mapping  during not in use scenario.
        public string strHeader = "";                       // Add for back mapping  during not in use scenario.
        public string strContent = "";                      // Add for back mapping  during not in use scenario.
        public string strAdditionalContent = "";            // Add for back mapping  during not in use scenario.
        public string strAdditionalContent2 = "";           // Add for back mapping  during not in use scenario.
        public string strCTAText = "";                      // Add for back mapping  during not in use scenario.
        public string strCTALink = "";                      // Add for back mapping  during not in use scenario.
        public string strCTAFileName = "";                  // Add for back mapping  during not in use scenario.
        /// <summary>
        /// ShowNotificationModalPrompt reads this to choose which handler to run once the prompt
        /// closes.
        /// </summary>
        public NotificationHandlerType ntfHandlerType;           // Used to pick the handler run after the prompt
        public bool bReminder;                              // Used to check if reminder sub menu to be shown
        public HomepageType hpType;                        // used for force goto home scenario to differentiate msn.com & bing.com
        /// <summary>
        /// Left at AcceptButton (0) unless the caller sets it.
        /// </summary>
        public DefaultButton dButton;
        public enum HomepageType
        {
            None = 0,
            Bing = 1,
            MSN = 2,
            MSNews = 3
        }
        /// <summary>
        /// Enum values are explicit, so their numbers hold steady if they are stored.
        /// </summary>
        public enum DefaultButton
        {
            AcceptButton =0,
            RemindMeButton =1,
            CloseButton =2
        }
        /// <summary>
        /// Each value other than None maps to exactly one HandleNtf method in ShowNotification.
        /// </summary>
        public enum NotificationHandlerType
        {
            None = 0,
            PromoWebLaunch = 1,
            PromoAppLaunch = 2,
            BGAEnableExtension = 3,
            BGAReofferDefAllBrowsers = 4,           // GotoBing
            BGAReofferDefPrimaryBrowser = 5,           // GotoBing
            AppHelper = 6                                       // BGA App Helper Handler
        }
    }
}
