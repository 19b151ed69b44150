/*
 * Builds a borderless, topmost notification window one control at a time, using ActiveControl as a
 * layout cursor: each Design method places its control a fixed gap below the current ActiveControl
 * and then makes that control active. SetFormSize must run first, since it stores form_width and
 * IsLightModeEnabled, which every Design method reads for sizes, positions and colors. DesignLogo
 * must come before any label or button, because it places at (16,16) without reading
 * ActiveControl, while Designlabel and DesignButtonCntrl dereference it. SetFormLocation runs
 * last, sizing the height from the final ActiveControl and pinning the window near the
 * bottom-right of the primary screen.
 */
#region Header

using System;
using BGAHelperLib.Notifications;
using System.Net;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using BGAHelperLib.Properties;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SDesign = BGAHelperLib.Notifications.NotificationFormDesigner;

#endregion

namespace BGAHelperLib.Notifications
{
    public class NotificationForm : Form
    {
        #region Class Fields
        //logo details 
        int label_count= 0;
        /// <summary>
        /// Same scheme for btn_ctrl in DesignButtonCntrl, which relies on slot button_count-1
        /// holding the previous button in order to pair two half-width buttons.
        /// </summary>
        int button_count= 0;
        /// <summary>
        /// Set by SetFormSize. Until then it is 0, and the Design methods would compute their
        /// widths and positions from 0.
        /// </summary>
        int form_width = 0;
        /// <summary>
        /// Chooses light colors and light icons in every Design method. False keeps the dark
        /// defaults.
        /// </summary>
        bool IsLightModeEnabled = false;
        /// <summary>
        /// Fixed 100 slots; the array never grows.
        /// </summary>
        Label[] lbl_cntrl= new Label[100];
        //Buttoncntrl
        CustomButton[] btn_ctrl = new CustomButton[100];
        // Mapping the region to the corner radius class variable
        private int _CornerRadius = 30;
        // Creating a handle to the target control
        private Control _cntrl;

        /// <summary>
        /// PInvoke, which can reshape the Form into circular or triangular shape.
        /// </summary>
        /// 
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect,     // x-coordinate of upper-left corner
            int nTopRect,      // y-coordinate of upper-left corner
            int nRightRect,    // x-coordinate of lower-right corner
            int nBottomRect,   // y-coordinate of lower-right corner
            int nWidthEllipse, // width of ellipse
            int nHeightEllipse // height of ellipse
        );
        // Frees the region that CreateRoundRectRgn returns, once Region.FromHrgn has copied it.
        [DllImport("Gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Downloads the whole image synchronously, blocking the calling thread until the response
        /// arrives. Network failures surface as exceptions from DownloadData and are not caught
        /// here.
        /// </summary>
        public Image GetImagefromURL(string imgUrl)
        {
            using (var webClient = new WebClient())
            {
                byte[] imageBytes = webClient.DownloadData(imgUrl);
                // The image reads from its stream while it lives, so the stream is left open.
                return Image.FromStream(new MemoryStream(imageBytes));
            }
        }
        public Image GetImageOnthyfly()
        {
            return null;
        }
        public void designButton(Button button)
        {
            button.Height = 100;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds a 40 by 40 close button in the top-right corner; for example x = 360 - 40 = 320
        /// on a 360-pixel form. Unlike the other Design methods, it neither adds the button to
        /// Controls nor changes ActiveControl. The caller must add it, and it does not shift the
        /// vertical stacking.
        /// </summary>
        public Button DesignClose(string closetext, string DarkClosePath, string lightClosePath)
        {
            try
            {
                btn_ctrl[label_count] = new CustomButton();
                // The dark icon is decoded first and swapped for the light one only in light mode.
                // The discarded image is disposed to release its GDI+ handle.
                Image imbuffer = Image.FromStream(Utils.GetIcons(Properties.Resources.dark_close_notification), true);
                if (IsLightModeEnabled)
                {
                    imbuffer.Dispose();
                    imbuffer = Image.FromStream(Utils.GetIcons(Properties.Resources.light_close_notification), true);
                }
                btn_ctrl[label_count].Image=imbuffer;
                btn_ctrl[label_count].Location = new System.Drawing.Point(form_width - 40, 0);
                btn_ctrl[label_count].Size = new System.Drawing.Size(40, 40);
                btn_ctrl[label_count].Cursor = Cursors.Hand;
                btn_ctrl[label_count].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                btn_ctrl[label_count].FlatAppearance.BorderColor = Color.FromArgb(255, 102, 102, 102);
                btn_ctrl[label_count].FlatAppearance.BorderSize = 0;
                // TabIndex 0 with TabStop puts the close button ahead of the action buttons, which
                // use TabIndex 2.
                btn_ctrl[label_count].TabIndex = 0;
                btn_ctrl[label_count].TabStop = true;
                // The button shows only an icon, so the close text serves as both the
                // screen-reader name and the hover tooltip.
                btn_ctrl[label_count].AccessibleName = closetext;
                btn_ctrl[label_count].AccessibleRole = AccessibleRole.PushButton;
                // The tooltip lives on with the button, to show when it is hovered.
                ToolTip tt = new ToolTip();
                tt.SetToolTip(btn_ctrl[label_count], closetext);
                return btn_ctrl[label_count];
            }
            catch (OutOfMemoryException)
            {
                // Any image or argument error ends in a null result, so callers must check for
                // null before adding the button.
                return null;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
        /// <summary>
        /// Adds a text label under the current ActiveControl, 16 pixels from the left and capped at
        /// form_width - 32 wide, so both sides keep a 16-pixel margin. On a 360-pixel form the
        /// label is at most 328 wide and maxheight tall.
        /// </summary>
        public Label Designlabel(string labeltext, Font labelfont, Color color, int maxheight)
        {
            try
            {
                // Labels start at index 1, since label_count is bumped before use, which keeps
                // lbl_cntrl[label_count-1] in range below.
                label_count++;
                lbl_cntrl[label_count] = new Label();
                lbl_cntrl[label_count].Text = labeltext;
                lbl_cntrl[label_count].Font = labelfont;
                int i_spacing = 8;
                // Consecutive labels sit 4 pixels apart, while a label after the logo or a button
                // gets 8. For example, after a label at Y 60 with height 20, the next label lands
                // at Y 84.
                if ((label_count !=0) && (ActiveControl == lbl_cntrl[label_count-1]))
                {
                    i_spacing = 4;
                }
                // ActiveControl is read without a null check, so a logo or another control must
                // already be active.
                lbl_cntrl[label_count].Location = new System.Drawing.Point(16, ActiveControl.Location.Y + ActiveControl.Height+ i_spacing);
                // With AutoSize off, text that does not fit the size set below is cut and ends in
                // an ellipsis instead of growing the label.
                lbl_cntrl[label_count].AutoEllipsis = true;
                lbl_cntrl[label_count].AutoSize = false;
                lbl_cntrl[label_count].ForeColor = color;
                lbl_cntrl[label_count].TabIndex = 0;
                lbl_cntrl[label_count].MaximumSize = new System.Drawing.Size(form_width-32, maxheight);
                lbl_cntrl[label_count].Height = lbl_cntrl[label_count].PreferredHeight;
                lbl_cntrl[label_count].Width = lbl_cntrl[label_count].PreferredWidth;
                Controls.Add(lbl_cntrl[label_count]);
                // Becoming ActiveControl makes this label the anchor for the next control and for
                // the height computed in SetFormLocation.
                ActiveControl = lbl_cntrl[label_count];
                return lbl_cntrl[label_count];
            }
            catch (ArgumentException)
            {
                // On ArgumentException the method returns null, and label_count has already been
                // advanced.
                return null;
            }
        }
        /// <summary>
        /// Adds a button 16 pixels below the current ActiveControl; it shares the btn_ctrl array
        /// with DesignClose, which writes slot label_count.
        /// </summary>
        public Button DesignButtonCntrl(string button_text, Font buttonfont,int btn_height, bool IsSecondButtonEnabled)
        {
            try
            {
                button_count++;
                btn_ctrl[button_count] = new CustomButton();
                // Half width leaves 16-pixel outer margins and a 4-pixel gap. On a 360-pixel form,
                // (360 - 36) / 2 = 162, and 16 + 162 + 4 + 162 = 344, which is 360 - 16.
                int button_width = (form_width - 36) / 2;
                if (IsSecondButtonEnabled)
                { 
                    btn_ctrl[button_count].Size = new System.Drawing.Size(button_width, btn_height);
                 
                }
                else
                {
                    // A single button spans the full inner width, form_width - 32; for example 328
                    // on a 360-pixel form.
                    button_width = form_width - 32;
                    btn_ctrl[button_count].Size = new System.Drawing.Size(button_width, btn_height);
                }
                // By default the button starts a new row 16 pixels below ActiveControl. The check
                // below moves it beside the previous button only when that button is active, sits
                // at the left margin and is exactly half width. A third half-width button
                // therefore starts a new row, because the second one's Left is not 16.
                btn_ctrl[button_count].Location = new System.Drawing.Point(16, ActiveControl.Location.Y+ ActiveControl.Height+16);
                // The second half-width button of a row goes beside the first, 4 pixels apart.
                if (IsSecondButtonEnabled && ActiveControl == btn_ctrl[button_count - 1] && ActiveControl.Left == 16 && ActiveControl.Width == button_width)
                {
                    btn_ctrl[button_count].Location = new System.Drawing.Point(ActiveControl.Right + 4, ActiveControl.Top);
                }
                btn_ctrl[button_count].Text = button_text;
                btn_ctrl[button_count].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                btn_ctrl[button_count].FlatAppearance.BorderColor = Color.FromArgb(255, 102, 102, 102);
                btn_ctrl[button_count].FlatAppearance.BorderSize = 2;
                btn_ctrl[button_count].ForeColor = ColorTranslator.FromHtml("#FFFFFF");
                btn_ctrl[button_count].Cursor = Cursors.Hand;
                btn_ctrl[button_count].Font = buttonfont;
                btn_ctrl[button_count].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                btn_ctrl[button_count].BackColor = Color.FromArgb(255, 102, 102, 102);
                btn_ctrl[button_count].TabIndex = 2;
                btn_ctrl[button_count].TabStop = true;
                btn_ctrl[button_count].AccessibleName = button_text;
                btn_ctrl[button_count].AccessibleRole = AccessibleRole.PushButton;
                // Light mode swaps to black text on a light gray face with a matching border,
                // replacing the dark colors set above.
                if (IsLightModeEnabled)
                {
                    btn_ctrl[button_count].ForeColor = Color.FromArgb(255,0,0,0);
                    btn_ctrl[button_count].BackColor = Color.FromArgb(255, 179, 179, 179);
                    btn_ctrl[button_count].FlatAppearance.BorderColor = Color.FromArgb(255,179,179,179);
                }
                // Assigning TargetControl hooks the resize handler, and setting CornerRadius then
                // clips the new button at once to a region with 2-pixel rounded corners.
                TargetControl = btn_ctrl[button_count];
                CornerRadius = 2;
                Controls.Add(btn_ctrl[button_count]);
                ActiveControl = btn_ctrl[button_count];
                return btn_ctrl[button_count];
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
        /// <summary>
        /// Applies window styling to the form passed in, but stores formwidth and the light-mode
        /// flag on this instance, where the Design methods read them. It therefore belongs before
        /// any Design call.
        /// </summary>
        public void SetFormSize(Form form, int formwidth, bool LightModeenabled)
        {
            IsLightModeEnabled = LightModeenabled;
            form_width = formwidth;
            form.Width = formwidth;
            // AutoScaleMode None stops font or DPI scaling from rescaling the pixel sizes the
            // Design methods compute.
            form.AutoScaleMode = AutoScaleMode.None;
            form.BackColor = SystemColors.ControlLightLight;
            form.ForeColor = SystemColors.WindowFrame;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Name = "NotificationForm";
            form.ShowInTaskbar = false;
            //default dark mode
            form.BackColor = ColorTranslator.FromHtml("#2B2B2B");
            if (IsLightModeEnabled)
            {
                form.BackColor = System.Drawing.Color.FromArgb(255, 230, 230, 230);
            }
            form.Opacity = 0.98;
            form.TopMost = true;
            form.TopLevel = true;
        }
        /// <summary>
        /// Sets the height to the bottom of the last placed control plus a 16-pixel margin. It then
        /// pins the window 10 pixels inside the bottom-right of the primary screen's working area,
        /// which excludes the taskbar. For example, a right edge of 1920 and a width of 360 give x
        /// = 1550. It must follow the last Design call.
        /// </summary>
        public void SetFormLocation(Form form)
        {
            form.Height = this.ActiveControl.Location.Y + this.ActiveControl.Height + 16;
            form.StartPosition = FormStartPosition.Manual;
            int xPos = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Right - form.Width - 10;
            int yPos = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Bottom - form.Height - 10;
            form.Location = new Point(xPos, yPos);
        }
        /// <summary>
        /// Places the logo at (16,16) as the first anchor, sized to its image, and makes it
        /// ActiveControl so later labels and buttons stack beneath it.
        /// </summary>
        public Label DesignLogo(string DarkLogoPath, string lightLogoPath)
        {
            try
            {
                Label logo = new Label();
                // The dark file is loaded even in light mode, so it must exist for either mode to
                // succeed. A missing file throws FileNotFoundException and an unreadable format
                // throws OutOfMemoryException; both end in null below. Image.FromFile keeps the
                // file locked while the image lives.
                Image img = Image.FromFile(DarkLogoPath);
                if (IsLightModeEnabled)
                {
                    img.Dispose();
                    img = Image.FromFile(lightLogoPath);
                }
                logo.Image = img;
                logo.Location = new System.Drawing.Point(16, 16);
                logo.Size = new System.Drawing.Size(img.Width, img.Height);
                Controls.Add(logo);
                ActiveControl = logo;
                return logo;

            }
            catch (OutOfMemoryException)
            {
                return null;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent( )
        {
            this.components = new System.ComponentModel.Container( );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 800, 450 );
            this.Text = "NotificationForm";
        }

        #endregion
        #endregion
        /// <summary>
        /// Button that never draws the dotted focus rectangle, whether focus comes from the
        /// keyboard or a click.
        /// </summary>
        class CustomButton : Button
        {
            protected override bool ShowFocusCues
            {
                get { return false; }
            }
        }
        /// <summary>
        /// The control whose region gets the rounded corners.
        /// </summary>
        private Control TargetControl
        {
            get
            {
                return _cntrl;
            }
            set
            {
                // Each assignment adds another SizeChanged handler while those of earlier targets
                // stay attached. Every targeted button therefore reshapes itself on resize, using
                // whatever _CornerRadius holds at that moment.
                _cntrl = value;

                // Event handler, which updates the region of this control when it is resized.
                _cntrl.SizeChanged += (sender, eventArgs) =>
                {
                    // On resize, the region starts at (0,0), spans the control's new width and
                    // height, and uses elliptical corners _CornerRadius wide and high.
                    IntPtr hRgn = CreateRoundRectRgn
                    (
                        0, 0,                                                                          // x, y-coordinates
                        value.Width,                                                                     // width
                        value.Height,                                                                    // height
                        _CornerRadius,                                                                 // width of ellipse
                        _CornerRadius                                                                  // heigth of ellipse
                    );
                    value.Region = System.Drawing.Region.FromHrgn(hRgn);
                    DeleteObject(hRgn);
                };
            }
        }

        /// <summary>
        /// Setting the radius reshapes only the current TargetControl immediately. Earlier targets
        /// pick up the new value on their next resize.
        /// </summary>
        private int CornerRadius
        {
            get
            {
                return _CornerRadius;
            }
            set
            {
                _CornerRadius = value;

                // Changes the control's region in order to update its GUI
                // after the corner radius is changed.
                if (_cntrl != null)
                {
                    // This region starts at (1,1), so one pixel is trimmed from the top and left
                    // edges, unlike the resize handler's (0,0).
                    IntPtr hRgn = CreateRoundRectRgn
                    (
                        1, 1, _cntrl.Width, _cntrl.Height, _CornerRadius, _CornerRadius                   // creates Round shape of the control.
                    );
                    _cntrl.Region = System.Drawing.Region.FromHrgn(hRgn);
                    DeleteObject(hRgn);
                }
            }
        }
        #region Class Fields

        /// <summary>
        /// Disposed in Dispose when it has been created.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion
    }
    internal class NotificationFormDesigner
    {
        public enum NtfFormDesign
        {
            TypeN = 0,
            TypeH = 1,
            TypeHR = 2,
            TypeHC = 3,
            TypeHCR = 4,
            TypeHCAc = 5,
            TypeHCAcR = 6,
            TypeHCAcAc2 = 7,
            TypeHCAcAc2R = 8
        }
    }
}
