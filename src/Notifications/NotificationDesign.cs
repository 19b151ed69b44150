using System.Drawing;
using System.Windows.Forms;

namespace BGAHelperLib.Notifications
{
    /// <summary>
    /// The prompt that ShowNotification shows, built from NotificationStringRenderer with the
    /// Design methods of NotificationForm. Its buttons close it with Yes (accept), Retry (remind)
    /// and No (close).
    /// </summary>
    internal class NotificationDesign : NotificationForm
    {
        private const int ButtonHeight = 32;
        public NotificationDetails ntfDetails;

        public NotificationDesign(NotificationDetails details)
        {
            ntfDetails = details;
            // Light mode follows a high contrast theme that takes black icons, such as High
            // Contrast White; otherwise the default dark look.
            bool lightMode = Utils.GetIconColor() == Utils.IconColor.Black;
            Color textColor = lightMode ? Color.FromArgb(255, 0, 0, 0) : ColorTranslator.FromHtml("#FFFFFF");
            SetFormSize(this, NotificationStringRenderer.formWidth, lightMode);
            RightToLeft = NotificationStringRenderer.enableRTL ? RightToLeft.Yes : RightToLeft.No;
            DesignLogo(NotificationStringRenderer.darkLogoPath, NotificationStringRenderer.lightLogoPath);

            // Empty texts are left out, giving the NotificationFormDesigner.NtfFormDesign variants.
            AddLabel(NotificationStringRenderer.strHeader, NotificationStringRenderer.headerfont, textColor, NotificationStringRenderer.strHeaderHeight);
            AddLabel(NotificationStringRenderer.strContent, NotificationStringRenderer.contentfont, textColor, NotificationStringRenderer.strContentHeight);
            AddLabel(NotificationStringRenderer.strAdditionalContent, NotificationStringRenderer.AdditionalContentfont, textColor, NotificationStringRenderer.strAdditionalContentHeight);
            AddLabel(NotificationStringRenderer.strAdditionalContent2, NotificationStringRenderer.AdditionalContent2font, textColor, NotificationStringRenderer.strAdditionalContent2Height);

            bool hasRemind = !string.IsNullOrEmpty(NotificationStringRenderer.strRemind);
            Button accept = DesignButtonCntrl(NotificationStringRenderer.strEnable, NotificationStringRenderer.buttonfont, ButtonHeight, hasRemind);
            accept.DialogResult = DialogResult.Yes;
            Button remind = accept;
            if (hasRemind)
            {
                remind = DesignButtonCntrl(NotificationStringRenderer.strRemind, NotificationStringRenderer.buttonfont, ButtonHeight, true);
                remind.DialogResult = DialogResult.Retry;
            }
            Button close = DesignClose("Close", string.Empty, string.Empty);
            close.DialogResult = DialogResult.No;
            Controls.Add(close);
            SetFormLocation(this);

            // Without a remind button, RemindMeButton falls back to the accept button.
            AcceptButton = new Button[] { accept, remind, close }[(int)ntfDetails.dButton];
            ActiveControl = (Control)AcceptButton;
        }

        private void AddLabel(string text, Font font, Color color, int maxHeight)
        {
            if (!string.IsNullOrEmpty(text))
            {
                Designlabel(text, font, color, maxHeight);
            }
        }
    }
}
