using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BGAHelperLib
{
    /// <summary>
    /// Component that clips a target control to a rounded rectangle and recomputes the clip on
    /// every resize.
    /// </summary>
    class ElipseControl : Component
    {
        private Control _cntrl;

        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        public static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect,      //x-coordinate of upper-left corner
            int nTopRect,       // y-coordinate of upper-left corner
            int nRightRect,     // x-coordinate of lower-right corner
            int nBottomRect,    // y-coordinate of lower-right corner
            int nWidthEllipse,  // width of ellipse
            int nHeightEllipse  // height of ellipse
        );

        // Frees the region that CreateRoundRectRgn returns, once Region.FromHrgn has copied it.
        [DllImport("Gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        public Control TargetControl
        {
            get { return _cntrl; }
            // Each assignment adds another SizeChanged handler, and earlier targets keep theirs,
            // each reshaping its own control. The region is only set once the control's size changes.
            set
            {
                _cntrl = value;
                _cntrl.SizeChanged += (sender, eventArgs) =>
                {
                    IntPtr hRgn = CreateRoundRectRgn(0, 0, value.Width,
                                            value.Height, _CornerRadius,
                                            _CornerRadius);
                    value.Region = Region.FromHrgn(hRgn);
                    DeleteObject(hRgn);
                };
            }
        }

        public int CornerRadius
        {
            get { return _CornerRadius; }
            set {
                _CornerRadius = value;

                if (_cntrl != null)
                {
                    // Applies the radius straight away when a target is set. This region starts at
                    // (1,1), while the resize handler starts at (0,0).
                    IntPtr hRgn = CreateRoundRectRgn(1, 1, _cntrl.Width,
                                            _cntrl.Height, _CornerRadius,
                                            _CornerRadius);
                    _cntrl.Region = Region.FromHrgn(hRgn);
                    DeleteObject(hRgn);
                }                
            }
        }

        private int _CornerRadius = 30;
    }
}
