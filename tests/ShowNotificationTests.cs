using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BGAHelperLib.Notifications;
using Xunit;

namespace BGAHelperLib.Tests
{
    public class ShowNotificationTests
    {
        static readonly Font Font = new Font("Arial", 12);

        /// <summary>
        /// Shows the prompt as a caller does; once it is open, hands it to onOpen, then clicks
        /// the button that closes it with the given result.
        /// </summary>
        static DialogResult Prompt(string additional, string remind, NotificationDetails.DefaultButton focus, Action<Form> onOpen, DialogResult click)
        {
            string logo = Path.Combine(Path.GetTempPath(), "bgahelperlib-logo.png");
            using (var bitmap = new Bitmap(24, 24))
            {
                bitmap.Save(logo);
            }
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    Application.Idle -= idle;
                    onOpen(form);
                    Buttons(form).Single(b => b.DialogResult == click).PerformClick();
                }
            };
            Application.Idle += idle;
            return new ShowNotification().ShowNotificationModalPrompt(360, logo, logo, "Header", Font, 40, "Content", Font, 40,
                additional, Font, 40, "", Font, 40, "Accept", remind, Font, false, focus);
        }

        static Button[] Buttons(Form form)
        {
            return form.Controls.OfType<Button>().ToArray();
        }

        [Theory]
        [InlineData(DialogResult.Yes)]
        [InlineData(DialogResult.Retry)]
        [InlineData(DialogResult.No)]
        public void EachButtonClosesThePromptWithItsAnswer(DialogResult click)
        {
            string[] texts = null;
            Assert.Equal(click, Prompt("More", "Later", NotificationDetails.DefaultButton.AcceptButton,
                form => texts = form.Controls.OfType<Control>().Select(c => c.Text).ToArray(), click));
            Assert.Equal(new[] { "Header", "Content", "More", "Accept", "Later" }, texts.Where(t => t != "").ToArray());
        }

        [Fact]
        public void EmptyTextsLeaveTheirControlsOut()
        {
            Label[] labels = null;
            Button[] buttons = null;
            Prompt("", "", NotificationDetails.DefaultButton.AcceptButton, form =>
            {
                labels = form.Controls.OfType<Label>().Where(l => l.Text != "").ToArray();
                buttons = Buttons(form);
            }, DialogResult.Yes);
            Assert.Equal(new[] { "Header", "Content" }, labels.Select(l => l.Text).ToArray());
            Button accept = buttons.Single(b => b.DialogResult == DialogResult.Yes);
            Assert.Equal(360 - 32, accept.Width);
            Assert.Equal(2, buttons.Length);
        }

        [Fact]
        public void TwoButtonsStandSideBySide()
        {
            Button accept = null, remind = null;
            Prompt("", "Later", NotificationDetails.DefaultButton.AcceptButton, form =>
            {
                accept = Buttons(form).Single(b => b.DialogResult == DialogResult.Yes);
                remind = Buttons(form).Single(b => b.DialogResult == DialogResult.Retry);
            }, DialogResult.No);
            Assert.Equal(accept.Top, remind.Top);
            Assert.Equal(accept.Right + 4, remind.Left);
            Assert.Equal(360 - 16, remind.Right);
        }

        [Theory]
        [InlineData(NotificationDetails.DefaultButton.AcceptButton, DialogResult.Yes)]
        [InlineData(NotificationDetails.DefaultButton.RemindMeButton, DialogResult.Retry)]
        [InlineData(NotificationDetails.DefaultButton.CloseButton, DialogResult.No)]
        public void TheFocusedButtonFollowsTheDefaultButton(NotificationDetails.DefaultButton focus, DialogResult expected)
        {
            Control focused = null;
            IButtonControl acceptButton = null;
            Prompt("", "Later", focus, form =>
            {
                focused = form.ActiveControl;
                acceptButton = form.AcceptButton;
            }, DialogResult.No);
            Assert.Equal(expected, ((Button)focused).DialogResult);
            Assert.Same(focused, acceptButton);
        }
    }
}
