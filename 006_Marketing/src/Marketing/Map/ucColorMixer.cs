/*
 * Lets the user pick a color, with alpha, from a palette image, two variation strips and RGB, HSL
 * and hex edits, all kept in step through the shared SpectroScope instance cs. EnterControl must
 * run first: it loads the theme palette, records the starting color, creates the strip bitmaps and
 * fills every edit. Each input path reads or computes a new SelColor, pushes it into cs, and lets
 * cs rewrite the edits while bInitializing is set so their change handlers return at once. It then
 * repaints the preview panel and the strip markers. Only a pick on the main palette redraws the
 * two strips, and SelectedColor joins SelColor's RGB with the alpha edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Marketing;
using Marketing.Map;
using Shared;
namespace Marketing.Map {
    public class ucColorMixer : XtraUserControl
    {
        // Private fields //
        private Color InitColor;
        /// <summary>
        /// Set around every call that lets cs write into the edits; the RGB, HSL and hex handlers
        /// return while it is true, so programmatic updates do not start a new color computation.
        /// </summary>
        private bool bInitializing;
        /// <summary>
        /// Palette bitmap shown in picPal1; taken from CurrTheme and swapped by btnReplacePal.
        /// </summary>
        private Bitmap clrPal;
        /// <summary>
        /// Last click coordinates in the palette image; mCurPoint1 is centered on them.
        /// </summary>
        private int mHlAt1;
        private int mHlAt2;
        /// <summary>
        /// Last click in picSel; CurrentPointers places the picSel marker at mSelY only when both
        /// values are non-zero.
        /// </summary>
        private int mSelX;
        private int mSelY;
        /// <summary>
        /// Same for picHex: mHlAt4 gives the marker row, and both values must be non-zero.
        /// </summary>
        private int mHlAt3;
        private int mHlAt4;
        /// <summary>
        /// mCurPoint2 and mCurPoint3 are full-width bands 6 pixels tall drawn over picSel and
        /// picHex; mCurPoint1 is a 6x6 box around the palette click.
        /// </summary>
        private Rectangle mCurPoint2;
        private Rectangle mCurPoint3;
        private Rectangle mCurPoint1;
        /// <summary>
        /// Holds the working color with its HSL values and writes them into the edits and the strip
        /// bitmaps.
        /// </summary>
        private SpectroScope cs = new SpectroScope();
        /// <summary>
        /// Current RGB choice; its alpha is not used, since SelectedColor and the preview panel
        /// take alpha from cboAlpha.
        /// </summary>
        private Color SelColor = Color.Black;
        /// <summary>
        /// Drag flags, set on mouse down and cleared on mouse up, so mouse moves pick colors only
        /// while a button is held.
        /// </summary>
        private bool moving1 = false;
        private bool moving2 = false;
        private bool moving4 = false;

        // Designer fields //
        private IContainer components = null;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarButtonItem barButtonItem7;
        private DevExpress.XtraBars.BarButtonItem barButtonItem9;
        private DevExpress.XtraBars.BarButtonItem barButtonItem10;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private PictureEdit picPal1;
        private PictureEdit picSel;
        private PictureEdit picHex;
        private PictureBox panAlpha;
        private SimpleButton btnBlack;
        private SimpleButton btnReplacePal;
        private SimpleButton btnWhite;
        private SimpleButton btnLoadOldColor;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutPicPal;
        private DevExpress.XtraLayout.LayoutControlItem layoutPicHex;
        private DevExpress.XtraLayout.LayoutControlItem layoutPicSel;
        private DevExpress.XtraLayout.LayoutControlItem layoutReplacePal;
        private DevExpress.XtraLayout.LayoutControlItem layoutLoadOldColor;
        private DevExpress.XtraLayout.LayoutControlItem layoutWhite;
        private DevExpress.XtraLayout.LayoutControlItem layoutBlack;
        private DevExpress.XtraLayout.LayoutControlItem layoutSelColor;
        private TextEdit txtHex;
        private SpinEdit spnLum;
        private SpinEdit spnSat;
        private SpinEdit spnHue;
        private SpinEdit cboAlpha;
        private SpinEdit spnBlu;
        private SpinEdit spnGre;
        private SpinEdit spnRed;
        private DevExpress.XtraLayout.LayoutControlItem layoutRed;
        private DevExpress.XtraLayout.LayoutControlItem layoutGreen;
        private DevExpress.XtraLayout.LayoutControlItem layoutBlue;
        private DevExpress.XtraLayout.LayoutControlItem layoutAlpha;
        private DevExpress.XtraLayout.LayoutControlItem layoutHue;
        private DevExpress.XtraLayout.LayoutControlItem layoutSat;
        private DevExpress.XtraLayout.LayoutControlItem layoutLum;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutTxtHex;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;

        // Constructors
        public ucColorMixer()
        {
            // Builds the controls only; EnterControl must be called before use, since it sets the
            // palette and creates the strip bitmaps.
            InitializeComponent();
        }

        // Public properties //
        public Color SelectedColor { get { return Color.FromArgb((int)cboAlpha.Value, SelColor.R, SelColor.G, SelColor.B); } }

        // Public subs //
        public void EnterControl(Color oldColor)
        {
            clrPal = CurrTheme.colorpal1;
            InitColor = oldColor; // to restore the starting color
            SelColor = oldColor;
            // Alpha is kept in its edit from here on; the rest of the control works on RGB.
            cboAlpha.Value = oldColor.A;
            picPal1.Image = clrPal;
            // Strip bitmaps match the pictures' client areas, so a mouse coordinate maps to a
            // pixel that GetColorAt can read.
            picSel.Image = new Bitmap(picSel.ClientSize.Width, picSel.ClientSize.Height, PixelFormat.Format24bppRgb);
            picHex.Image = new Bitmap(picHex.ClientSize.Width, picHex.ClientSize.Height, PixelFormat.Format24bppRgb);
            // Starts the palette marker at the top-left corner until the user clicks.
            mCurPoint1 = new Rectangle(0,0,6,6);
            // Must come before UpdateAllColors so cs already holds oldColor when it fills the
            // edits.
            SetSelectedBox1_Edits();

            bInitializing = true;
            cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
            bInitializing = false;


            double Hue, Lum, Sat;

            // Sets cs's hue, saturation and lightness from oldColor before UpdatePalettes redraws
            // the two strip bitmaps.
            cs.RGBToHSL(SelColor, out Hue, out Sat, out Lum);
            cs.Hue = Hue;
            cs.Saturation = Sat;
            cs.Lightness = Lum;

            // Update palettes with new color
            cs.UpdatePalettes((Bitmap)picSel.Image, (Bitmap)picHex.Image);

            UpdateSelectedColorPanel();
            // With no earlier strip click the stored coordinates are zero, so both markers start
            // at the top row.
            CurrentPointers();

            Dock = DockStyle.Fill;

        }

        //Private subs //
        private void UpdateSelectedColorPanel()
        {
            // The preview panel shows the RGB choice with the alpha from the edit.
            int iAlpha = (int)cboAlpha.Value;
            panAlpha.BackColor = Color.FromArgb(iAlpha, SelColor.R, SelColor.G, SelColor.B);
        }

        private void SetPaletteImages()
        {
            // Reassigning Image is what makes picPal1 show the swapped palette.
            picPal1.Image = clrPal;
        }

        /// <summary>
        /// Example: R 0x12, G 0x34, B 0x56 gives "563412"; blue comes first because the string is
        /// built for SetRGBfromBGR.
        /// </summary>
        private void SetSelectedBox1_Edits()
        {
            // get BGR and convert to HEX string
            cs.SetRGBfromBGR(
                String.Format("{0:X2}", SelColor.B) +
                String.Format("{0:X2}", SelColor.G) +
                String.Format("{0:X2}", SelColor.R)
            );
        }
                                   
        /// <summary>
        /// Maps a fraction to a color by piecewise bands after scaling it to 0..600.
        /// </summary>
        private Color Low500(Double pH)
        {
               pH = 600 * pH;
               double Red, Grn, Blu;
               // Each band covers whole hundreds; a value between bands, such as 99.5, or outside
               // 0..600 reaches the final else and gives black.
               if (pH >= 0 && pH <= 99) {
                 Blu = 1;
                 Grn = (pH - 502) / 100;
                 Red = 0;
               }
               else if (pH >= 100 && pH <= 199) {
                 Blu = -(pH - 401) / 100;
                 Grn = 1;
                 Red = 0;
               }
               else if (pH >= 200 && pH <= 299) {
                 Blu = 0;
                 Grn = 1;
                 Red = (pH - 301) / 101;
               }
               else if (pH >= 300 && pH <= 399) {
                 Blu = 0;
                 Grn = -(pH - 199) / 100;
                 Red = 1;
               }
               else if (pH >= 400 && pH <= 499) {
                 Blu = (pH + 2) / 100;
                 Grn = 0;
                 Red = 1;
               }
               else if (pH >= 500 && pH <= 600) {
                 // Example: pH 1 scales to 600, so Blu 1, Grn 0, Red -(600 - 700) / 100 = 1.
                 Blu = 1;
                 Grn = 0;
                 Red = -(pH - 700) / 100;
               }
               else {
                 Blu = 0;
                 Grn = 0;
                 Red = 0;
               }
               // Each value is scaled from 0..1 to 0..255 and rounded, so 1 becomes 255 and 0
               // stays 0.
               return Color.FromArgb((byte)Math.Round(Blu*255), (byte)Math.Round(Grn*255), (byte)Math.Round(Red*255));
        }   
        
        /// <summary>
        /// Places the strip markers from the last strip clicks and repaints both strips.
        /// </summary>
        private void CurrentPointers()
        {
            // A zero on either axis, as before any click, puts the band at the top; otherwise it
            // is centered on the clicked row, so mSelY 100 gives a band from y 97 to 103.
            if (mSelX != 0 && mSelY != 0)
                mCurPoint2 = new Rectangle(0, mSelY - 3, picSel.Width, 6);
            else
                mCurPoint2 = new Rectangle(0, 0, picSel.Width, 6);

            if (mHlAt3 != 0 && mHlAt4 != 0)
                mCurPoint3 = new Rectangle(0, mHlAt4 - 3, picHex.Width, 6);
            else
                mCurPoint3 = new Rectangle(0, 0, picHex.Width, 6);
            
            // Invalidation makes the paint handlers redraw the marker bands.
            picSel.Invalidate();
            picHex.Invalidate();
        }

        // Events //
        private void pictureBox4_Paint(object sender, PaintEventArgs e)
        {
            // Attached to picSel in InitializeComponent; draws mCurPoint2 over the strip image on
            // each repaint.
            using (Pen pen = new Pen(Color.FromKnownColor(KnownColor.ActiveBorder))) {
                e.Graphics.DrawRectangle(pen, mCurPoint2);
            }
        }

        /// <summary>
        /// Attached to picHex in InitializeComponent; draws mCurPoint3 over that strip.
        /// </summary>
        private void pictureBox5_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromKnownColor(KnownColor.ActiveBorder))) {
                e.Graphics.DrawRectangle(pen, mCurPoint3);
            }
        }
        
        private Color GetColorAt(Bitmap bmp, int x, int y)
        {
            Color aColor = Color.Black;
            // Get the color on color bitmaps only.  Exit if not initialized.
            if (bmp == null) return aColor;
            BitmapData bmData;
            int iByteDepth = 3;
            // Locks the whole bitmap read-only in its own format so raw rows can be read through
            // Scan0.
            bmData = bmp.LockBits( new Rectangle(0, 0,bmp.Width,bmp.Height), ImageLockMode.ReadOnly, bmp.PixelFormat);
              // Get the bytes per pixel for the image
            if (bmp.PixelFormat == PixelFormat.Format24bppRgb) iByteDepth = 3;
            else if (bmp.PixelFormat == PixelFormat.Format32bppRgb) iByteDepth = 4;
            try
            {
                // Get the color at the pixel [x,y] in the bitmap
                unsafe
                {
                    // A row starts at Scan0 plus y times Stride, which is padded to 4 bytes: a
                    // 24bpp row 29 pixels wide has 87 bytes of data and a stride of 88.
                    byte* gg = (byte*)bmData.Scan0 + y * bmData.Stride;
                    // Pixels sit in memory as blue, green, red, so B is read at offset 0 and R at
                    // offset 2.
                    byte B = *(gg + x * iByteDepth);
                    byte G = *(gg + x * iByteDepth + 1);
                    byte R = *(gg + x * iByteDepth + 2);
                    aColor = Color.FromArgb(R, G, B);
                }
            }
            catch 
           { 
                // Any exception during the read gives black.
                aColor = Color.Black;
            }

            // Runs after the catch, so a failed read still releases the lock.
            bmp.UnlockBits(bmData);
            return aColor;
        }

        private void UpdateColor1RGB(int x, int y)
        {
            // Get coords from a mouse click/drag on the Color Palette image
            mHlAt1 = x;
            mHlAt2 = y;
            // Example: a click at (50, 80) gives a box from (47, 77) to (53, 83).
            mCurPoint1 = new Rectangle(mHlAt1 -3, mHlAt2 -3, 6, 6);

            // Get the color at the pixel [x,y] in the bitmap
            SelColor = GetColorAt((Bitmap)picPal1.Image, mHlAt1, mHlAt2);

            // Now recalculate EVERYTHING:
            // Finally, complete the process in this order:
            // 1. load all the edits and sliders and HSL values
            SetSelectedBox1_Edits();

            bInitializing = true;
            cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
            // Rebuilds both strips from the new color inside the guarded block; the strip handlers
            // leave this step out, so a drag inside a strip does not redraw the strip under the
            // pointer.
            cs.UpdatePalettes((Bitmap)picSel.Image, (Bitmap)picHex.Image);
            bInitializing = false;

            // After setting the SelectedColor from sliders, textbox, or other color model,
            // update the 2 selected color panels

            UpdateSelectedColorPanel();
            picPal1.Invalidate();
            // Strip markers stay at the last strip clicks, now shown over the new strips.
            CurrentPointers();
        }

        /// <summary>
        /// Picks from the picSel strip without redrawing either strip.
        /// </summary>
        private void UpdateColor2RGB(int x, int y)
        {
            // Get coords from a mouse click/drag on the Selected Color Variation image
            mSelX = x;
            mSelY = y;
            mCurPoint2 = new Rectangle(0, mSelY - 3, picSel.Width, 6);

            // Get the color at the pixel [x,y] in the bitmap
            SelColor = GetColorAt((Bitmap)picSel.Image, mSelX, mSelY);

            // Now recalculate EVERYTHING:
            // Finally, complete the process in this order:
            // 1. load all the edits and sliders and HSL values
            SetSelectedBox1_Edits();

            bInitializing = true;
            cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);

            bInitializing = false;

            // After setting the SelectedColor from sliders, textbox, or other color model,
            // update the 2 selected color panels

            UpdateSelectedColorPanel();
            // Only picSel is repainted here; picHex keeps its marker.
            picSel.Invalidate();
        }

        /// <summary>
        /// Picks from the picHex strip without redrawing either strip.
        /// </summary>
        private void UpdateColor4RGB(int x, int y)
        {
            // Get coords from a mouse click/drag on the Color Variation image
            mHlAt3 = x;
            mHlAt4 = y;
            mCurPoint3 = new Rectangle(0, mHlAt4 - 3, picHex.Width, 6);

            // Get the color at the pixel coords in the bitmap
            SelColor = GetColorAt((Bitmap)picHex.Image, mHlAt3, mHlAt4);

            // Now recalculate EVERYTHING:
            // Finally, complete the process in this order:
            // 1. load all the edits and sliders and HSL values
            SetSelectedBox1_Edits();

            bInitializing = true;
            cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
            bInitializing = false;

            // After setting the SelectedColor from sliders, textbox, or other color model,
            // update the 2 selected color panels

            UpdateSelectedColorPanel();
            picHex.Invalidate();
        }

        private void picPal1_MouseDown(object sender, MouseEventArgs e)
        {
            moving1 = true;
            // Bounds are checked against the image, which is top-left aligned and may be smaller
            // than the picture; clicks outside it leave the color unchanged.
            if (picPal1.Image != null && e.X >= 0 && e.Y >= 0 && e.X < picPal1.Image.Width && e.Y < picPal1.Image.Height) {
                UpdateColor1RGB(e.X, e.Y);
            }
        }

        private void picPal1_MouseMove(object sender, MouseEventArgs e)
        {
            // Drag updates stop at the image edges and resume if the pointer comes back while the
            // button is still held.
            if (moving1 && e.X >= 0 && e.Y >= 0 && e.X < picPal1.Image.Width && e.Y < picPal1.Image.Height) {
                UpdateColor1RGB(e.X, e.Y);
            }
        }

        private void picPal1_MouseUp(object sender, MouseEventArgs e)
        {
            moving1 = false;
        }
        
        private void picSel_MouseDown(object sender, MouseEventArgs e)
        {
            // A press picks at once; later moves continue the pick while moving2 stays set.
            moving2 = true;
            int pX = e.X;
            int pY = e.Y;
            UpdateColor2RGB(pX, pY);
        }

        private void picSel_MouseMove(object sender, MouseEventArgs e)
        {
            // Bounds use the control's width and height.
            if (moving2 && e.X >= 0 && e.Y >= 0 && e.X < picSel.Width && e.Y < picSel.Height) {
                int pX = e.X;
                int pY = e.Y;
                UpdateColor2RGB(pX, pY);
            }

        }

        private void picSel_MouseUp(object sender, MouseEventArgs e)
        {
            moving2 = false;
        }

        private void picHex_MouseDown(object sender, MouseEventArgs e)
        {
            moving4 = true;
            int pX = e.X;
            int pY = e.Y;
            UpdateColor4RGB(pX, pY);
        }                
        
        private void picHex_MouseMove(object sender, MouseEventArgs e)
        {
            // Bounds use the control's width and height.
            if (moving4 && e.X >= 0 && e.Y >= 0 && e.X < picHex.Width && e.Y < picHex.Height) {
                int pX = e.X;
                int pY = e.Y;
                UpdateColor4RGB(pX, pY);
            }

        }

        private void picHex_MouseUp(object sender, MouseEventArgs e)
        {
            moving4 = false;
        }

        /// <summary>
        /// Also attached to cboAlpha, but only red, green and blue senders pass the sender check;
        /// any other sender returns.
        /// </summary>
        private void RgbEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (bInitializing) return;
            int iSpnIn;
            if (sender == spnRed) iSpnIn = (int)spnRed.Value;
            else if (sender == spnGre) iSpnIn = (int)spnGre.Value;
            else if (sender == spnBlu) iSpnIn = (int)spnBlu.Value;
            else return;

            // Values outside 0..255 leave the color unchanged.
            if (iSpnIn >= 0 && iSpnIn <= 255) {
                bInitializing = true;
                // Reads all three spins, not just the sender, so cs gets the full color;
                // UpdateAllColors then refreshes the hex and HSL edits.
                cs.SetRGBfromDecEdits(spnRed, spnGre, spnBlu);
                cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
                bInitializing = false;

                // SelColor is read back from cs so it matches what the edits show.
                SelColor = cs.TheColor;
                UpdateSelectedColorPanel();

                CurrentPointers();
            }
        }
        
        private void HslEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (bInitializing) return;
            int iSpnIn;
            if (sender == spnHue) iSpnIn = (int)spnHue.Value;
            else if (sender == spnSat) iSpnIn = (int)spnSat.Value;
            else if (sender == spnLum) iSpnIn = (int)spnLum.Value;
            else return;

            // All three HSL spins, hue included, are accepted only in 0..100, the same limit as
            // their MaxValue in InitializeComponent.
            if (iSpnIn >= 0 && iSpnIn <= 100) {
                // 1. load all the edits and sliders and HSL values
                bInitializing = true;
                cs.SetRGBfromHSLEdits(spnHue, spnSat, spnLum);
                cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
                bInitializing = false;

                SelColor = cs.TheColor;
                UpdateSelectedColorPanel();

                CurrentPointers();
            }
        }

        private void txtHex_EditValueChanged(object sender, EventArgs e)
        {
            // Blank text is ignored so a cleared box keeps the current color.
            if (bInitializing || txtHex.Text.Trim().Length == 0) return;

            // Adds a missing '#' and upper-cases the text before the digits after the '#' are
            // checked with cs.IsHex; text that fails the check leaves the color unchanged.
            if (txtHex.Text[0] != '#') txtHex.Text = "#" + txtHex.Text;
            txtHex.Text = txtHex.Text.ToUpper();
            if (cs.IsHex(txtHex.Text.Substring(1))) {
                bInitializing = true;
                cs.SetRGBfromHexEdit(txtHex);
                cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
                bInitializing = false;

                SelColor = cs.TheColor;
                UpdateSelectedColorPanel();

                CurrentPointers();
            }
        }

        private void btnLoadOldColor_Click(object sender, EventArgs e)
        {
            // Load old color when selected "Old Color"
            SelColor = InitColor;
            // Restores the RGB of the color passed to EnterControl; the alpha edit keeps its
            // current value.
            SetSelectedBox1_Edits();

            bInitializing = true;
            cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
            bInitializing = false;

            UpdateSelectedColorPanel();
            CurrentPointers();
        }

        private void btnReplacePal_Click(object sender, EventArgs e)
        {
            if (clrPal != null) clrPal.Dispose();
            
            // Toggles by reference: unless clrPal is colorpal1 it becomes colorpal1, so the first
            // press after EnterControl shows colorpal2.
            clrPal = (clrPal == CurrTheme.colorpal1) ? CurrTheme.colorpal2 : CurrTheme.colorpal1;

            // Only the palette image changes; the selected color and the strips stay as they are.
            SetPaletteImages();
        }

        private void btnBlack_Click(object sender, EventArgs e)
        {
            // Same sequence as btnLoadOldColor with a fixed black.
            SelColor = Color.Black;
            SetSelectedBox1_Edits();

            bInitializing = true;
            cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
            bInitializing = false;

            UpdateSelectedColorPanel();
            CurrentPointers();
        }

        private void btnWhite_Click(object sender, EventArgs e)
        {
            // Same sequence as btnLoadOldColor with a fixed white.
            SelColor = Color.White;
            SetSelectedBox1_Edits();

            bInitializing = true;
            cs.UpdateAllColors(txtHex, spnRed, spnGre, spnBlu, spnHue, spnSat, spnLum);
            bInitializing = false;

            UpdateSelectedColorPanel();
            CurrentPointers();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which holds barManager1 and popupMenu1 since both
            // were created with it.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout, limits the RGB and alpha spins to 0..255 and the HSL spins to 0..100,
        /// and attaches every event handler in this class; captions and names come from
        /// StringResources.ReadString, and the popup menu's nine items get no handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem7 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem9 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.txtHex = new TextEdit();
            this.spnLum = new SpinEdit();
            this.spnSat = new SpinEdit();
            this.spnHue = new SpinEdit();
            this.cboAlpha = new SpinEdit();
            this.spnBlu = new SpinEdit();
            this.spnGre = new SpinEdit();
            this.spnRed = new SpinEdit();
            this.picPal1 = new PictureEdit();
            this.picSel = new PictureEdit();
            this.picHex = new PictureEdit();
            this.panAlpha = new PictureBox();
            this.btnBlack = new SimpleButton();
            this.btnReplacePal = new SimpleButton();
            this.btnWhite = new SimpleButton();
            this.btnLoadOldColor = new SimpleButton();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutPicPal = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutPicHex = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutReplacePal = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutSelColor = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutRed = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutGreen = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutBlue = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutAlpha = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutHue = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutSat = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutLum = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutBlack = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutWhite = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutLoadOldColor = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutPicSel = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutTxtHex = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((ISupportInitialize)(this.barManager1)).BeginInit();
            ((ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((ISupportInitialize)(this.txtHex.Properties)).BeginInit();
            ((ISupportInitialize)(this.spnLum.Properties)).BeginInit();
            ((ISupportInitialize)(this.spnSat.Properties)).BeginInit();
            ((ISupportInitialize)(this.spnHue.Properties)).BeginInit();
            ((ISupportInitialize)(this.cboAlpha.Properties)).BeginInit();
            ((ISupportInitialize)(this.spnBlu.Properties)).BeginInit();
            ((ISupportInitialize)(this.spnGre.Properties)).BeginInit();
            ((ISupportInitialize)(this.spnRed.Properties)).BeginInit();
            ((ISupportInitialize)(this.picPal1.Properties)).BeginInit();
            ((ISupportInitialize)(this.picSel.Properties)).BeginInit();
            ((ISupportInitialize)(this.picHex.Properties)).BeginInit();
            ((ISupportInitialize)(this.panAlpha)).BeginInit();
            ((ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((ISupportInitialize)(this.layoutPicPal)).BeginInit();
            ((ISupportInitialize)(this.layoutPicHex)).BeginInit();
            ((ISupportInitialize)(this.layoutReplacePal)).BeginInit();
            ((ISupportInitialize)(this.layoutSelColor)).BeginInit();
            ((ISupportInitialize)(this.layoutRed)).BeginInit();
            ((ISupportInitialize)(this.layoutGreen)).BeginInit();
            ((ISupportInitialize)(this.layoutBlue)).BeginInit();
            ((ISupportInitialize)(this.layoutAlpha)).BeginInit();
            ((ISupportInitialize)(this.layoutHue)).BeginInit();
            ((ISupportInitialize)(this.layoutSat)).BeginInit();
            ((ISupportInitialize)(this.layoutLum)).BeginInit();
            ((ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((ISupportInitialize)(this.layoutBlack)).BeginInit();
            ((ISupportInitialize)(this.layoutWhite)).BeginInit();
            ((ISupportInitialize)(this.layoutLoadOldColor)).BeginInit();
            ((ISupportInitialize)(this.layoutPicSel)).BeginInit();
            ((ISupportInitialize)(this.layoutTxtHex)).BeginInit();
            ((ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                this.barButtonItem1,
                this.barButtonItem2,
                this.barButtonItem3,
                this.barButtonItem4,
                this.barButtonItem5,
                this.barButtonItem6,
                this.barButtonItem7,
                this.barButtonItem9,
                this.barButtonItem10});
            this.barManager1.MaxItemId = 11;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = DockStyle.Top;
            this.barDockControlTop.Location = new Point(0, 0);
            this.barDockControlTop.Size = new Size(526, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = DockStyle.Bottom;
            this.barDockControlBottom.Location = new Point(0, 441);
            this.barDockControlBottom.Size = new Size(526, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = DockStyle.Left;
            this.barDockControlLeft.Location = new Point(0, 0);
            this.barDockControlLeft.Size = new Size(0, 441);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = DockStyle.Right;
            this.barDockControlRight.Location = new Point(526, 0);
            this.barDockControlRight.Size = new Size(0, 441);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = StringResources.ReadString(51907);
            this.barButtonItem1.Id = 1;
            this.barButtonItem1.Name = StringResources.ReadString(23544);
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Caption = StringResources.ReadString(51936);
            this.barButtonItem2.Id = 2;
            this.barButtonItem2.Name = StringResources.ReadString(23700);
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Caption = StringResources.ReadString(51965);
            this.barButtonItem3.Id = 3;
            this.barButtonItem3.Name = StringResources.ReadString(23582);
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.Caption = StringResources.ReadString(52002);
            this.barButtonItem4.Id = 4;
            this.barButtonItem4.Name = StringResources.ReadString(23760);
            // 
            // barButtonItem5
            // 
            this.barButtonItem5.Caption = StringResources.ReadString(52043);
            this.barButtonItem5.Id = 5;
            this.barButtonItem5.Name = StringResources.ReadString(23812);
            // 
            // barButtonItem6
            // 
            this.barButtonItem6.Caption = StringResources.ReadString(52074);
            this.barButtonItem6.Id = 6;
            this.barButtonItem6.Name = StringResources.ReadString(23856);
            // 
            // barButtonItem7
            // 
            this.barButtonItem7.Caption = StringResources.ReadString(52107);
            this.barButtonItem7.Id = 7;
            this.barButtonItem7.Name = StringResources.ReadString(23900);
            // 
            // barButtonItem9
            // 
            this.barButtonItem9.Caption = StringResources.ReadString(52134);
            this.barButtonItem9.Id = 9;
            this.barButtonItem9.Name = StringResources.ReadString(23990);
            // 
            // barButtonItem10
            // 
            this.barButtonItem10.Caption = StringResources.ReadString(52157);
            this.barButtonItem10.Id = 10;
            this.barButtonItem10.Name = StringResources.ReadString(23944);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem9),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem10, true),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem2),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem3),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem4),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem5, true),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem6),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem7)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = StringResources.ReadString(52194);
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.txtHex);
            this.layoutControl1.Controls.Add(this.spnLum);
            this.layoutControl1.Controls.Add(this.spnSat);
            this.layoutControl1.Controls.Add(this.spnHue);
            this.layoutControl1.Controls.Add(this.cboAlpha);
            this.layoutControl1.Controls.Add(this.spnBlu);
            this.layoutControl1.Controls.Add(this.spnGre);
            this.layoutControl1.Controls.Add(this.spnRed);
            this.layoutControl1.Controls.Add(this.picPal1);
            this.layoutControl1.Controls.Add(this.picSel);
            this.layoutControl1.Controls.Add(this.picHex);
            this.layoutControl1.Controls.Add(this.panAlpha);
            this.layoutControl1.Controls.Add(this.btnBlack);
            this.layoutControl1.Controls.Add(this.btnReplacePal);
            this.layoutControl1.Controls.Add(this.btnWhite);
            this.layoutControl1.Controls.Add(this.btnLoadOldColor);
            this.layoutControl1.Dock = DockStyle.Fill;
            this.layoutControl1.Location = new Point(0, 0);
            this.layoutControl1.Name = StringResources.ReadString(1);
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(535, 176, 250, 350);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new Size(526, 441);
            this.layoutControl1.TabIndex = 8;
            this.layoutControl1.Text = StringResources.ReadString(1);
            // 
            // txtHex
            // 
            this.txtHex.EditValue = "";
            this.txtHex.Location = new Point(442, 337);
            this.txtHex.Name = StringResources.ReadString(52215);
            this.txtHex.Size = new Size(72, 20);
            this.txtHex.StyleController = this.layoutControl1;
            this.txtHex.TabIndex = 19;
            this.txtHex.EditValueChanged += new EventHandler(this.txtHex_EditValueChanged);
            // 
            // spnLum
            // 
            this.spnLum.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spnLum.Location = new Point(310, 385);
            this.spnLum.Name = StringResources.ReadString(52232);
            this.spnLum.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spnLum.Properties.IsFloatValue = false;
            this.spnLum.Properties.Mask.EditMask = StringResources.ReadString(9272);
            this.spnLum.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.spnLum.Size = new Size(76, 20);
            this.spnLum.StyleController = this.layoutControl1;
            this.spnLum.TabIndex = 14;
            this.spnLum.EditValueChanged += new EventHandler(this.HslEdit_EditValueChanged);
            // 
            // spnSat
            // 
            this.spnSat.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spnSat.Location = new Point(310, 361);
            this.spnSat.Name = StringResources.ReadString(52251);
            this.spnSat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spnSat.Properties.IsFloatValue = false;
            this.spnSat.Properties.Mask.EditMask = StringResources.ReadString(9272);
            this.spnSat.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.spnSat.Size = new Size(76, 20);
            this.spnSat.StyleController = this.layoutControl1;
            this.spnSat.TabIndex = 13;
            this.spnSat.EditValueChanged += new EventHandler(this.HslEdit_EditValueChanged);
            // 
            // spnHue
            // 
            this.spnHue.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spnHue.Location = new Point(310, 337);
            this.spnHue.Name = StringResources.ReadString(52270);
            this.spnHue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spnHue.Properties.IsFloatValue = false;
            this.spnHue.Properties.Mask.EditMask = StringResources.ReadString(9272);
            this.spnHue.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
            this.spnHue.Size = new Size(76, 20);
            this.spnHue.StyleController = this.layoutControl1;
            this.spnHue.TabIndex = 12;
            this.spnHue.EditValueChanged += new EventHandler(this.HslEdit_EditValueChanged);
            // 
            // cboAlpha
            // 
            this.cboAlpha.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.cboAlpha.Location = new Point(64, 409);
            this.cboAlpha.Name = StringResources.ReadString(52289);
            this.cboAlpha.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.cboAlpha.Properties.IsFloatValue = false;
            this.cboAlpha.Properties.Mask.EditMask = StringResources.ReadString(9272);
            this.cboAlpha.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
            this.cboAlpha.Size = new Size(112, 20);
            this.cboAlpha.StyleController = this.layoutControl1;
            this.cboAlpha.TabIndex = 25;
            this.cboAlpha.EditValueChanged += new EventHandler(this.RgbEdit_EditValueChanged);
            // 
            // spnBlu
            // 
            this.spnBlu.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spnBlu.Location = new Point(64, 385);
            this.spnBlu.Name = StringResources.ReadString(52308);
            this.spnBlu.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spnBlu.Properties.IsFloatValue = false;
            this.spnBlu.Properties.Mask.EditMask = StringResources.ReadString(9272);
            this.spnBlu.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
            this.spnBlu.Size = new Size(112, 20);
            this.spnBlu.StyleController = this.layoutControl1;
            this.spnBlu.TabIndex = 24;
            this.spnBlu.EditValueChanged += new EventHandler(this.RgbEdit_EditValueChanged);
            // 
            // spnGre
            // 
            this.spnGre.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spnGre.Location = new Point(64, 361);
            this.spnGre.Name = StringResources.ReadString(52327);
            this.spnGre.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spnGre.Properties.IsFloatValue = false;
            this.spnGre.Properties.Mask.EditMask = StringResources.ReadString(9272);
            this.spnGre.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
            this.spnGre.Size = new Size(112, 20);
            this.spnGre.StyleController = this.layoutControl1;
            this.spnGre.TabIndex = 23;
            this.spnGre.EditValueChanged += new EventHandler(this.RgbEdit_EditValueChanged);
            // 
            // spnRed
            // 
            this.spnRed.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spnRed.Location = new Point(64, 337);
            this.spnRed.Name = StringResources.ReadString(52346);
            this.spnRed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spnRed.Properties.IsFloatValue = false;
            this.spnRed.Properties.Mask.EditMask = StringResources.ReadString(9272);
            this.spnRed.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
            this.spnRed.Size = new Size(112, 20);
            this.spnRed.StyleController = this.layoutControl1;
            this.spnRed.TabIndex = 22;
            this.spnRed.EditValueChanged += new EventHandler(this.RgbEdit_EditValueChanged);
            // 
            // picPal1
            // 
            this.picPal1.Cursor = Cursors.Hand;
            this.picPal1.Location = new Point(12, 12);
            this.picPal1.Margin = new Padding(0);
            this.picPal1.Name = StringResources.ReadString(52365);
            this.picPal1.Properties.PictureAlignment = ContentAlignment.TopLeft;
            this.picPal1.Size = new Size(242, 321);
            this.picPal1.StyleController = this.layoutControl1;
            this.picPal1.TabIndex = 31;
            this.picPal1.MouseUp += new MouseEventHandler(this.picPal1_MouseUp);
            this.picPal1.MouseMove += new MouseEventHandler(this.picPal1_MouseMove);
            this.picPal1.MouseDown += new MouseEventHandler(this.picPal1_MouseDown);
            // 
            // picSel
            // 
            this.picSel.Cursor = Cursors.Hand;
            this.picSel.Location = new Point(258, 12);
            this.picSel.Name = StringResources.ReadString(52384);
            this.picSel.Size = new Size(29, 321);
            this.picSel.StyleController = this.layoutControl1;
            this.picSel.TabIndex = 32;
            this.picSel.MouseUp += new MouseEventHandler(this.picSel_MouseUp);
            this.picSel.Paint += new PaintEventHandler(this.pictureBox4_Paint);
            this.picSel.MouseMove += new MouseEventHandler(this.picSel_MouseMove);
            this.picSel.MouseDown += new MouseEventHandler(this.picSel_MouseDown);
            // 
            // picHex
            // 
            this.picHex.Cursor = Cursors.Hand;
            this.picHex.Location = new Point(291, 12);
            this.picHex.Name = StringResources.ReadString(52395);
            this.picHex.Size = new Size(35, 321);
            this.picHex.StyleController = this.layoutControl1;
            this.picHex.TabIndex = 33;
            this.picHex.MouseUp += new MouseEventHandler(this.picHex_MouseUp);
            this.picHex.Paint += new PaintEventHandler(this.pictureBox5_Paint);
            this.picHex.MouseMove += new MouseEventHandler(this.picHex_MouseMove);
            this.picHex.MouseDown += new MouseEventHandler(this.picHex_MouseDown);
            // 
            // panAlpha
            // 
            this.panAlpha.BackColor = SystemColors.Control;
            this.panAlpha.BorderStyle = BorderStyle.FixedSingle;
            this.panAlpha.ImeMode = ImeMode.NoControl;
            this.panAlpha.Location = new Point(330, 132);
            this.panAlpha.Name = StringResources.ReadString(52406);
            this.panAlpha.Size = new Size(184, 201);
            this.panAlpha.TabIndex = 38;
            this.panAlpha.TabStop = false;
            // 
            // btnBlack
            // 
            this.btnBlack.Location = new Point(330, 12);
            this.btnBlack.Name = StringResources.ReadString(52419);
            this.btnBlack.Size = new Size(98, 22);
            this.btnBlack.StyleController = this.layoutControl1;
            this.btnBlack.TabIndex = 34;
            this.btnBlack.Text = StringResources.ReadString(52436);
            this.btnBlack.Click += new EventHandler(this.btnBlack_Click);
            // 
            // btnReplacePal
            // 
            this.btnReplacePal.Location = new Point(330, 90);
            this.btnReplacePal.Name = StringResources.ReadString(52449);
            this.btnReplacePal.Size = new Size(98, 22);
            this.btnReplacePal.StyleController = this.layoutControl1;
            this.btnReplacePal.TabIndex = 37;
            this.btnReplacePal.Text = StringResources.ReadString(52470);
            this.btnReplacePal.Click += new EventHandler(this.btnReplacePal_Click);
            // 
            // btnWhite
            // 
            this.btnWhite.Location = new Point(330, 38);
            this.btnWhite.Name = StringResources.ReadString(52487);
            this.btnWhite.Size = new Size(98, 22);
            this.btnWhite.StyleController = this.layoutControl1;
            this.btnWhite.TabIndex = 35;
            this.btnWhite.Text = StringResources.ReadString(52504);
            this.btnWhite.Click += new EventHandler(this.btnWhite_Click);
            // 
            // btnLoadOldColor
            // 
            this.btnLoadOldColor.Location = new Point(330, 64);
            this.btnLoadOldColor.Name = StringResources.ReadString(52517);
            this.btnLoadOldColor.Size = new Size(98, 22);
            this.btnLoadOldColor.StyleController = this.layoutControl1;
            this.btnLoadOldColor.TabIndex = 36;
            this.btnLoadOldColor.Text = StringResources.ReadString(52538);
            this.btnLoadOldColor.Click += new EventHandler(this.btnLoadOldColor_Click);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = StringResources.ReadString(803);
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
                this.layoutPicPal,
                this.layoutPicHex,
                this.layoutReplacePal,
                this.layoutSelColor,
                this.layoutRed,
                this.layoutGreen,
                this.layoutBlue,
                this.layoutAlpha,
                this.layoutHue,
                this.layoutSat,
                this.layoutLum,
                this.emptySpaceItem1,
                this.layoutBlack,
                this.layoutWhite,
                this.layoutLoadOldColor,
                this.layoutPicSel,
                this.layoutTxtHex,
                this.emptySpaceItem2,
                this.emptySpaceItem3});
            this.layoutControlGroup1.Location = new Point(0, 0);
            this.layoutControlGroup1.Name = StringResources.ReadString(803);
            this.layoutControlGroup1.Size = new Size(526, 441);
            this.layoutControlGroup1.Text = StringResources.ReadString(803);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutPicPal
            // 
            this.layoutPicPal.Control = this.picPal1;
            this.layoutPicPal.CustomizationFormText = StringResources.ReadString(6574);
            this.layoutPicPal.Location = new Point(0, 0);
            this.layoutPicPal.Name = StringResources.ReadString(3625);
            this.layoutPicPal.Size = new Size(246, 325);
            this.layoutPicPal.Text = StringResources.ReadString(6574);
            this.layoutPicPal.TextSize = new Size(0, 0);
            this.layoutPicPal.TextToControlDistance = 0;
            this.layoutPicPal.TextVisible = false;
            // 
            // layoutPicHex
            // 
            this.layoutPicHex.Control = this.picHex;
            this.layoutPicHex.CustomizationFormText = StringResources.ReadString(6574);
            this.layoutPicHex.Location = new Point(279, 0);
            this.layoutPicHex.Name = StringResources.ReadString(2741);
            this.layoutPicHex.Size = new Size(39, 325);
            this.layoutPicHex.Text = StringResources.ReadString(6574);
            this.layoutPicHex.TextSize = new Size(0, 0);
            this.layoutPicHex.TextToControlDistance = 0;
            this.layoutPicHex.TextVisible = false;
            // 
            // layoutReplacePal
            // 
            this.layoutReplacePal.Control = this.btnReplacePal;
            this.layoutReplacePal.CustomizationFormText = StringResources.ReadString(2515);
            this.layoutReplacePal.Location = new Point(318, 78);
            this.layoutReplacePal.Name = StringResources.ReadString(2515);
            this.layoutReplacePal.Size = new Size(102, 26);
            this.layoutReplacePal.Text = StringResources.ReadString(2515);
            this.layoutReplacePal.TextSize = new Size(0, 0);
            this.layoutReplacePal.TextToControlDistance = 0;
            this.layoutReplacePal.TextVisible = false;
            // 
            // layoutSelColor
            // 
            this.layoutSelColor.Control = this.panAlpha;
            this.layoutSelColor.CustomizationFormText = StringResources.ReadString(52555);
            this.layoutSelColor.Location = new Point(318, 104);
            this.layoutSelColor.Name = StringResources.ReadString(2478);
            this.layoutSelColor.Size = new Size(188, 221);
            this.layoutSelColor.Text = StringResources.ReadString(52555);
            this.layoutSelColor.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutSelColor.TextSize = new Size(48, 13);
            // 
            // layoutRed
            // 
            this.layoutRed.Control = this.spnRed;
            this.layoutRed.CustomizationFormText = StringResources.ReadString(52574);
            this.layoutRed.Location = new Point(0, 325);
            this.layoutRed.Name = StringResources.ReadString(3888);
            this.layoutRed.Size = new Size(168, 24);
            this.layoutRed.Text = StringResources.ReadString(52574);
            this.layoutRed.TextSize = new Size(48, 13);
            // 
            // layoutGreen
            // 
            this.layoutGreen.Control = this.spnGre;
            this.layoutGreen.CustomizationFormText = StringResources.ReadString(52585);
            this.layoutGreen.Location = new Point(0, 349);
            this.layoutGreen.Name = StringResources.ReadString(2552);
            this.layoutGreen.Size = new Size(168, 24);
            this.layoutGreen.Text = StringResources.ReadString(52585);
            this.layoutGreen.TextSize = new Size(48, 13);
            // 
            // layoutBlue
            // 
            this.layoutBlue.Control = this.spnBlu;
            this.layoutBlue.CustomizationFormText = StringResources.ReadString(52600);
            this.layoutBlue.Location = new Point(0, 373);
            this.layoutBlue.Name = StringResources.ReadString(2591);
            this.layoutBlue.Size = new Size(168, 24);
            this.layoutBlue.Text = StringResources.ReadString(52600);
            this.layoutBlue.TextSize = new Size(48, 13);
            // 
            // layoutAlpha
            // 
            this.layoutAlpha.Control = this.cboAlpha;
            this.layoutAlpha.CustomizationFormText = StringResources.ReadString(52613);
            this.layoutAlpha.Location = new Point(0, 397);
            this.layoutAlpha.Name = StringResources.ReadString(3481);
            this.layoutAlpha.Size = new Size(168, 24);
            this.layoutAlpha.Text = StringResources.ReadString(52613);
            this.layoutAlpha.TextSize = new Size(48, 13);
            // 
            // layoutHue
            // 
            this.layoutHue.Control = this.spnHue;
            this.layoutHue.CustomizationFormText = StringResources.ReadString(52630);
            this.layoutHue.Location = new Point(246, 325);
            this.layoutHue.Name = StringResources.ReadString(3294);
            this.layoutHue.Size = new Size(132, 24);
            this.layoutHue.Text = StringResources.ReadString(52630);
            this.layoutHue.TextSize = new Size(48, 13);
            // 
            // layoutSat
            // 
            this.layoutSat.Control = this.spnSat;
            this.layoutSat.CustomizationFormText = StringResources.ReadString(52649);
            this.layoutSat.Location = new Point(246, 349);
            this.layoutSat.Name = StringResources.ReadString(3520);
            this.layoutSat.Size = new Size(132, 24);
            this.layoutSat.Text = StringResources.ReadString(52649);
            this.layoutSat.TextSize = new Size(48, 13);
            // 
            // layoutLum
            // 
            this.layoutLum.Control = this.spnLum;
            this.layoutLum.CustomizationFormText = StringResources.ReadString(52668);
            this.layoutLum.Location = new Point(246, 373);
            this.layoutLum.Name = StringResources.ReadString(3193);
            this.layoutLum.Size = new Size(132, 24);
            this.layoutLum.Text = StringResources.ReadString(52668);
            this.layoutLum.TextSize = new Size(48, 13);
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.CustomizationFormText = StringResources.ReadString(3232);
            this.emptySpaceItem1.Location = new Point(246, 397);
            this.emptySpaceItem1.Name = StringResources.ReadString(3232);
            this.emptySpaceItem1.Size = new Size(132, 24);
            this.emptySpaceItem1.Text = StringResources.ReadString(3232);
            this.emptySpaceItem1.TextSize = new Size(0, 0);
            // 
            // layoutBlack
            // 
            this.layoutBlack.Control = this.btnBlack;
            this.layoutBlack.CustomizationFormText = StringResources.ReadString(2704);
            this.layoutBlack.Location = new Point(318, 0);
            this.layoutBlack.Name = StringResources.ReadString(2704);
            this.layoutBlack.Size = new Size(102, 26);
            this.layoutBlack.Text = StringResources.ReadString(2704);
            this.layoutBlack.TextSize = new Size(0, 0);
            this.layoutBlack.TextToControlDistance = 0;
            this.layoutBlack.TextVisible = false;
            // 
            // layoutWhite
            // 
            this.layoutWhite.Control = this.btnWhite;
            this.layoutWhite.CustomizationFormText = StringResources.ReadString(2667);
            this.layoutWhite.Location = new Point(318, 26);
            this.layoutWhite.Name = StringResources.ReadString(2667);
            this.layoutWhite.Size = new Size(102, 26);
            this.layoutWhite.Text = StringResources.ReadString(2667);
            this.layoutWhite.TextSize = new Size(0, 0);
            this.layoutWhite.TextToControlDistance = 0;
            this.layoutWhite.TextVisible = false;
            // 
            // layoutLoadOldColor
            // 
            this.layoutLoadOldColor.Control = this.btnLoadOldColor;
            this.layoutLoadOldColor.CustomizationFormText = StringResources.ReadString(2630);
            this.layoutLoadOldColor.Location = new Point(318, 52);
            this.layoutLoadOldColor.Name = StringResources.ReadString(2630);
            this.layoutLoadOldColor.Size = new Size(102, 26);
            this.layoutLoadOldColor.Text = StringResources.ReadString(2630);
            this.layoutLoadOldColor.TextSize = new Size(0, 0);
            this.layoutLoadOldColor.TextToControlDistance = 0;
            this.layoutLoadOldColor.TextVisible = false;
            // 
            // layoutPicSel
            // 
            this.layoutPicSel.Control = this.picSel;
            this.layoutPicSel.CustomizationFormText = StringResources.ReadString(6574);
            this.layoutPicSel.Location = new Point(246, 0);
            this.layoutPicSel.Name = StringResources.ReadString(3851);
            this.layoutPicSel.Size = new Size(33, 325);
            this.layoutPicSel.Text = StringResources.ReadString(6574);
            this.layoutPicSel.TextSize = new Size(0, 0);
            this.layoutPicSel.TextToControlDistance = 0;
            this.layoutPicSel.TextVisible = false;
            // 
            // layoutTxtHex
            // 
            this.layoutTxtHex.Control = this.txtHex;
            this.layoutTxtHex.CustomizationFormText = StringResources.ReadString(52687);
            this.layoutTxtHex.Location = new Point(378, 325);
            this.layoutTxtHex.Name = StringResources.ReadString(3115);
            this.layoutTxtHex.Size = new Size(128, 96);
            this.layoutTxtHex.Text = StringResources.ReadString(52687);
            this.layoutTxtHex.TextSize = new Size(48, 13);
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.CustomizationFormText = StringResources.ReadString(3956);
            this.emptySpaceItem2.Location = new Point(420, 0);
            this.emptySpaceItem2.Name = StringResources.ReadString(3956);
            this.emptySpaceItem2.Size = new Size(86, 104);
            this.emptySpaceItem2.Text = StringResources.ReadString(3956);
            this.emptySpaceItem2.TextSize = new Size(0, 0);
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.CustomizationFormText = StringResources.ReadString(3333);
            this.emptySpaceItem3.Location = new Point(168, 325);
            this.emptySpaceItem3.Name = StringResources.ReadString(3333);
            this.emptySpaceItem3.Size = new Size(78, 96);
            this.emptySpaceItem3.Text = StringResources.ReadString(3333);
            this.emptySpaceItem3.TextSize = new Size(0, 0);
            // 
            // ucColorMixer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = StringResources.ReadString(52700);
            this.Size = new Size(526, 441);
            ((ISupportInitialize)(this.barManager1)).EndInit();
            ((ISupportInitialize)(this.popupMenu1)).EndInit();
            ((ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.txtHex.Properties)).EndInit();
            ((ISupportInitialize)(this.spnLum.Properties)).EndInit();
            ((ISupportInitialize)(this.spnSat.Properties)).EndInit();
            ((ISupportInitialize)(this.spnHue.Properties)).EndInit();
            ((ISupportInitialize)(this.cboAlpha.Properties)).EndInit();
            ((ISupportInitialize)(this.spnBlu.Properties)).EndInit();
            ((ISupportInitialize)(this.spnGre.Properties)).EndInit();
            ((ISupportInitialize)(this.spnRed.Properties)).EndInit();
            ((ISupportInitialize)(this.picPal1.Properties)).EndInit();
            ((ISupportInitialize)(this.picSel.Properties)).EndInit();
            ((ISupportInitialize)(this.picHex.Properties)).EndInit();
            ((ISupportInitialize)(this.panAlpha)).EndInit();
            ((ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((ISupportInitialize)(this.layoutPicPal)).EndInit();
            ((ISupportInitialize)(this.layoutPicHex)).EndInit();
            ((ISupportInitialize)(this.layoutReplacePal)).EndInit();
            ((ISupportInitialize)(this.layoutSelColor)).EndInit();
            ((ISupportInitialize)(this.layoutRed)).EndInit();
            ((ISupportInitialize)(this.layoutGreen)).EndInit();
            ((ISupportInitialize)(this.layoutBlue)).EndInit();
            ((ISupportInitialize)(this.layoutAlpha)).EndInit();
            ((ISupportInitialize)(this.layoutHue)).EndInit();
            ((ISupportInitialize)(this.layoutSat)).EndInit();
            ((ISupportInitialize)(this.layoutLum)).EndInit();
            ((ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((ISupportInitialize)(this.layoutBlack)).EndInit();
            ((ISupportInitialize)(this.layoutWhite)).EndInit();
            ((ISupportInitialize)(this.layoutLoadOldColor)).EndInit();
            ((ISupportInitialize)(this.layoutPicSel)).EndInit();
            ((ISupportInitialize)(this.layoutTxtHex)).EndInit();
            ((ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
