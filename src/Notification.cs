/*
 * Shows a borderless popup in the bottom-right corner of the primary screen. It offers to change
 * browser search and homepage settings and has a yes button, a remind-later button and a close
 * button. InitializeComponent only sizes the form and wires Load. Notification_Load then picks
 * colours, places every control at fixed pixel positions, fetches a logo over the network and adds
 * the controls. Each button closes the form and carries its own DialogResult, so a modal caller
 * can tell the three choices apart. Mouse and focus handlers swap colours, and for the reminder
 * button also the underline, so keyboard and pointer show the same highlight.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace BGAHelperLib
{
    internal class Notification : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared by every label and button font that Notification_Load builds.
        /// </summary>
        public static string fontName = "Arial";
        public Notifications.NotificationDetails ntfDetails;
        private int nType;
        /// <summary>
        /// Notification_Load fills in these colours, and the hover and focus handlers read them
        /// later. High contrast mode replaces all four with system colours.
        /// </summary>
        private Color colorBG;
        private Color colorFG;
        private Color colorHLBG;
        private Color colorHLFG;
        private System.ComponentModel.IContainer components;

        string strLogo = "https://www.microsoft.com/favicon.ico";
        int nInterval = 30;
        int nReminder = 1;
        string strFileName = "";
        string strHomepage = "msn";
        string strPartnerCode = "W070";
        string strPackageCode = "BingWallpaper";
        string strTitle = "Would you like to reset your browser settings to Microsoft recommended settings?";
        string strDescription = "• Update search settings to: Bing\n• Update homepage & new tab page to: Microsoft News";
        string strAdditionalDescription = "Applies to:\nMicrosoft Edge, Internet Explorer, Mozilla Firefox && Google Chrome";
        string strCTAText = "Yes";
        public static string strReminder = "Remind me later";
        #region FormComponents
        /// <summary>
        /// These controls are created here, but they are only placed, styled and added in
        /// Notification_Load. btnCTA is replaced there by a new instance.
        /// </summary>
        Button btnCTA = new Button();
        Label lblBingLogo = new Label();
        Label lblHeader = new Label();
        Label lblContent = new Label();
        Label lblAddContent = new Label();
        Button lblClose = new Button();
        Button lblReminder = new Button();
        #endregion

        public Notification()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fits the image inside the given size while keeping its aspect ratio, using the smaller
        /// of the two scale factors. Example: a 64×32 image into 26×26 gives factors 0.40625 and
        /// 0.8125, so 0.40625 is used and the result is 26×13.
        /// </summary>
        private static Image ResizeImage(Image imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)size.Width / sourceWidth);
            nPercentH = ((float)size.Height / sourceHeight);
            if (nPercentH < nPercentW)
                nPercent = nPercentH;
            else
                nPercent = nPercentW;

            // Casting to int truncates, so a side can come out a pixel short. A factor that yields
            // zero width or height makes the Bitmap constructor throw.
            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return b;
        }

        /// <summary>
        /// All three click handlers just close the form. The result a modal caller sees comes from
        /// the DialogResult that each button carries, which WinForms gives to the form when the
        /// button is clicked.
        /// </summary>
        private void BtnClose(object sender, System.EventArgs e)
        {
            Close();
        }
        private void BtnCTAClick(object sender, System.EventArgs e)
        {
            Close();
        }

        private void BtnRemindMeLater(object sender, System.EventArgs e)
        {
            Close();
        }

        private void BtnRemindMeLaterMouseEnter(object sender, EventArgs e)
        {
            // The new font is assigned before the old one is disposed, so the button never holds a
            // disposed font. Building it from SizeInPoints with the default point unit keeps the
            // text the same size as the 15-pixel original.
            Font oldFont = lblReminder.Font;
            lblReminder.Font = new System.Drawing.Font(lblReminder.Font.Name, lblReminder.Font.SizeInPoints, System.Drawing.FontStyle.Underline);
            oldFont.Dispose();
            lblReminder.ForeColor = colorHLFG;
        }

        private void BtnRemindMeLaterMouseLeave(object sender, EventArgs e)
        {
            Font oldFont = lblReminder.Font;
            lblReminder.Font = new System.Drawing.Font(lblReminder.Font.Name, lblReminder.Font.SizeInPoints, System.Drawing.FontStyle.Regular);
            oldFont.Dispose();
            lblReminder.ForeColor = colorFG;
        }

        private void Notification_Load(object sender, EventArgs e)
        {
            this.colorBG = Color.FromArgb(255, 43, 43, 43);
            this.colorFG = Color.FromArgb(221, 221, 221);
            this.colorHLBG = Color.FromArgb(255, 43, 43, 43);
            this.colorHLFG = Color.FromArgb(255, 255, 255, 255);

            // In high contrast mode the system menu and highlight colours are used, so the popup
            // follows the user's theme.
            if (SystemInformation.HighContrast)
            {
                this.colorBG = SystemColors.Menu;
                this.colorFG = SystemColors.MenuText;
                this.colorHLBG = SystemColors.Highlight;
                this.colorHLFG = SystemColors.HighlightText;
            }

            this.FormBorderStyle = FormBorderStyle.None;
            this.Opacity = 0.99;
            this.BackColor = colorBG;
            this.ForeColor = colorFG;

            // The form has no border, so Width and Height are the 440×250 set in
            // InitializeComponent. On a 1920×1040 working area this puts the top-left corner at
            // (1470, 780), 10 pixels in from the right and bottom edges.
            int x = Screen.PrimaryScreen.WorkingArea.Right - this.Width - 10;
            int y = Screen.PrimaryScreen.WorkingArea.Bottom - this.Height - 10;
            this.Location = new Point(x, y);

            lblBingLogo.Location = new Point(10, 25);
            lblBingLogo.Size = new Size(26, 26);
            // Downloads the logo synchronously while the form loads. Without the network the
            // popup shows without it.
            try
            {
                using (WebClient webClient = new WebClient())
                using (System.IO.Stream logoStream = webClient.OpenRead("https://www.bing.com/sa/simg/favicon-etonb.ico"))
                using (Image imgFull = Image.FromStream(logoStream, true))
                {
                    // ResizeImage returns a new bitmap, so the label keeps a usable image after
                    // the using blocks dispose the full-size one.
                    Image imgLogo = ResizeImage(imgFull, new Size(26, 26));
                    lblBingLogo.Image = imgLogo;
                }
            }
            catch (WebException)
            {
            }

            // Rows stack down from y 20, with 25 pixels of gap after the header: header at 20,
            // content at 85, extra text at 125, each 40 pixels high.
            int nHeaderHeight = 40;

            lblHeader.Location = new Point(44, 20);
            lblHeader.Size = new Size(380, nHeaderHeight);
            lblHeader.Text = strTitle;
            lblHeader.Font = new System.Drawing.Font(fontName, 16, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            lblHeader.ForeColor = colorFG;

            lblClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblClose.FlatAppearance.BorderSize = 0;
            lblClose.FlatAppearance.MouseOverBackColor = colorHLBG;
            lblClose.ForeColor = colorFG;
            lblClose.TabIndex = 2;
            lblClose.Size = new Size(42, 30);
            lblClose.Location = new Point(396, 6);
            lblClose.Text = "×";
            lblClose.Font = new System.Drawing.Font(fontName, 20, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblClose.Click += new EventHandler(this.BtnClose);
            lblClose.Cursor = System.Windows.Forms.Cursors.Hand;
            lblClose.MouseEnter += new EventHandler(this.LblClose_MouseEnter);
            lblClose.MouseLeave += new EventHandler(this.LblClose_MouseLeave);
            lblClose.GotFocus += new EventHandler(this.LblClose_GotFocus);
            lblClose.LostFocus += new EventHandler(this.LblClose_LostFocus);
            // A caller using ShowDialog gets No from this button, Yes from btnCTA and Retry from
            // the reminder button.
            lblClose.DialogResult = System.Windows.Forms.DialogResult.No;

            ToolTip toolTip1 = new ToolTip();
            toolTip1.SetToolTip(lblClose, "Close");

            int nContentHeight = 40;

            lblContent.Location = new Point(44, 20 + nHeaderHeight + 25);
            lblContent.Size = new Size(380, nContentHeight);
            lblContent.Font = new System.Drawing.Font(fontName, 15, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblContent.Text = strDescription;
            lblContent.ForeColor = colorFG;

            int nAddContentHeight = 40;

            lblAddContent.Location = new Point(44, 20 + nHeaderHeight + nContentHeight + 25);
            lblAddContent.Size = new Size(380, nAddContentHeight);
            lblAddContent.Font = new System.Drawing.Font(fontName, 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblAddContent.Text = strAdditionalDescription;
            lblAddContent.ForeColor = colorFG;

            btnCTA = new System.Windows.Forms.Button();

            btnCTA.FlatStyle = FlatStyle.Flat;
            btnCTA.FlatAppearance.BorderColor = ColorTranslator.FromHtml("#DDDDDD");
            btnCTA.FlatAppearance.BorderSize = 2;
            btnCTA.FlatAppearance.MouseOverBackColor = colorHLBG;
            btnCTA.ForeColor = colorFG;

            btnCTA.Cursor = System.Windows.Forms.Cursors.Hand;
            btnCTA.Text = strCTAText;
            // Both bottom buttons sit 62 pixels above the form's bottom edge, which is y 188 on
            // the 250-pixel form.
            btnCTA.Location = new Point(48, this.Height - 62);
            btnCTA.Size = new Size(170, 46);
            btnCTA.Font = new System.Drawing.Font(fontName, 16, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            // CornerRadius is set after the button's size and target, so its setter rounds the
            // button at once. The SizeChanged handler from TargetControl only reshapes it if the
            // size changes later.
            ElipseControl ElipsebtnCTA = new ElipseControl();
            ElipsebtnCTA.TargetControl = btnCTA;
            // Tab order runs yes, remind later, close.
            btnCTA.TabIndex = 0;
            btnCTA.MouseEnter += new EventHandler(this.BtnCTA_MouseEnter);
            btnCTA.MouseLeave += new EventHandler(this.BtnCTA_MouseLeave);
            // The focus handlers repeat the mouse highlight, so keyboard users see the same
            // change.
            btnCTA.GotFocus += new EventHandler(this.BtnCTA_GotFocus);
            btnCTA.LostFocus += new EventHandler(this.BtnCTA_LostFocus);
            btnCTA.DialogResult = System.Windows.Forms.DialogResult.Yes;
            ElipsebtnCTA.CornerRadius = 2;
            btnCTA.Click += new EventHandler(this.BtnCTAClick);
            lblReminder.Location = new Point(241, this.Height - 62);
            lblReminder.Size = new Size(150, 40);
            lblReminder.Text = strReminder;
            lblReminder.Font = new System.Drawing.Font(fontName, 15, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblReminder.TextAlign = ContentAlignment.MiddleCenter;
            lblReminder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            lblReminder.FlatAppearance.BorderSize = 0;
            lblReminder.FlatAppearance.MouseOverBackColor = colorHLBG;
            lblReminder.ForeColor = colorFG;
            lblReminder.MouseEnter += new EventHandler(this.BtnRemindMeLaterMouseEnter);
            lblReminder.MouseLeave += new EventHandler(this.BtnRemindMeLaterMouseLeave);
            lblReminder.Click += new EventHandler(this.BtnRemindMeLater);
            lblReminder.Cursor = System.Windows.Forms.Cursors.Hand;
            lblReminder.GotFocus += new EventHandler(this.LblReminder_GotFocus);
            lblReminder.LostFocus += new EventHandler(this.LblReminder_LostFocus);
            lblReminder.DialogResult = System.Windows.Forms.DialogResult.Retry;
            lblReminder.TabIndex = 1;

            // Adding the controls last means they appear already styled and wired.
            this.Controls.Add(lblBingLogo);
            this.Controls.Add(lblClose);
            this.Controls.Add(lblHeader);
            this.Controls.Add(lblReminder);
            this.Controls.Add(lblContent);
            this.Controls.Add(lblAddContent);
            this.Controls.Add(btnCTA);
            
        }

        private void BtnCTA_LostFocus(object sender, EventArgs e)
        {
            btnCTA.ForeColor = colorFG;
        }

        private void BtnCTA_GotFocus(object sender, EventArgs e)
        {
            btnCTA.ForeColor = colorHLFG;
        }

        private void BtnCTA_MouseLeave(object sender, EventArgs e)
        {
            btnCTA.ForeColor = colorFG;
        }

        private void BtnCTA_MouseEnter(object sender, EventArgs e)
        {
            btnCTA.ForeColor = colorHLFG;
        }

        private void LblClose_LostFocus(object sender, EventArgs e)
        {
            lblClose.ForeColor = colorFG;
        }

        private void LblClose_GotFocus(object sender, EventArgs e)
        {
            lblClose.ForeColor = colorHLFG;
        }

        private void LblClose_MouseLeave(object sender, EventArgs e)
        {
            lblClose.ForeColor = colorFG;
        }

        private void LblClose_MouseEnter(object sender, EventArgs e)
        {
            lblClose.ForeColor = colorHLFG;
        }

        private void LblReminder_LostFocus(object sender, EventArgs e)
        {
            // Focus and mouse events share this font and colour, so moving the mouse away removes
            // the underline even while the button still has focus.
            Font oldFont = lblReminder.Font;
            lblReminder.Font = new System.Drawing.Font(lblReminder.Font.Name, lblReminder.Font.SizeInPoints, System.Drawing.FontStyle.Regular);
            oldFont.Dispose();
            lblReminder.ForeColor = colorFG;
        }

        private void LblReminder_GotFocus(object sender, EventArgs e)
        {
            Font oldFont = lblReminder.Font;
            lblReminder.Font = new System.Drawing.Font(lblReminder.Font.Name, lblReminder.Font.SizeInPoints, System.Drawing.FontStyle.Underline);
            oldFont.Dispose();
            lblReminder.ForeColor = colorHLFG;
        }

        /// <summary>
        /// Does nothing, so closing is never cancelled here.
        /// </summary>
        private void Notification_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. base.Dispose disposes the child
            // controls added to the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // Notification
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(440, 250);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Notification";
            this.Text = "Notification";
            this.Load += new System.EventHandler(this.Notification_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Notification_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
