/*
 * Keeps one current colour as three two-character hex channel strings and converts it between hex,
 * decimal RGB and HSL for a set of DevExpress editor controls, then paints gradient previews of
 * it. One of the SetRGBfrom methods fills the channel strings from some source. UpdateAllColors
 * then writes them back to every editor, rebuilds the Color behind TheColor and recomputes the HSL
 * fields. UpdatePalettes reads that Color, so it only reflects the latest input after
 * UpdateAllColors or the TheColor setter has run. HSL values are fractions from 0 to 1 internally,
 * whole percentages in the editors, and integers scaled by MaxPhase in the Range methods.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;


using SolleVik.WinForms;
using System.Drawing.Drawing2D;
using SolleVik.WinForms.Mapping;

namespace Marketing.Map
{
    public class SpectroScope
    {
        /// <summary>
        /// Channel strings hold two hex digits each and are joined in red, green, blue order after
        /// '#' for display.
        /// </summary>
        String tmp_R = "";
        String tmp_G = "";
        String tmp_B = "";

        /// <summary>
        /// HSL fractions from 0 to 1, overwritten through RGBToHSL by UpdateAllColors and
        /// UpdatePalettes.
        /// </summary>
        double tmp_H = 0d;
        double tmp_S = 0d;
        double tmp_L = 0d;

        /// <summary>
        /// Colour built by UpdateAllColors or assigned through TheColor; UpdatePalettes draws from
        /// it.
        /// </summary>
        Color tmp_Clr;
        /// <summary>
        /// Scale for the Range conversions: hue maps onto 0..239, saturation and lightness onto
        /// 0..240.
        /// </summary>
        int MaxPhase = 240;

        public SpectroScope()
        {
            tmp_R = "";
            tmp_G = "";
            tmp_B = "";
        }

        public string Red
        {
            get
            {
                return tmp_R;
            }
            set
            {
                tmp_R = value;
            }
        }
        public string Green
        {
            get
            {
                return tmp_G;
            }
            set
            {
                tmp_G = value;
            }
        }
        public string Blue
        {
            get
            {
                return tmp_B;
            }
            set
            {
                tmp_B = value;
            }
        }

        public double Hue
        {
            get
            {
                return tmp_H;
            }
            set
            {
                tmp_H = value;
            }
        }
        public double Saturation
        {
            get
            {
                return tmp_S;
            }
            set
            {
                tmp_S = value;
            }
        }
        public double Lightness
        {
            get
            {
                return tmp_L;
            }
            set
            {
                tmp_L = value;
            }
        }

        public Color TheColor
        {
            get { return tmp_Clr; }
            set { tmp_Clr = value; }
        }

        /// <summary>
        /// Accepts one to seven uppercase hex digits; lowercase letters, '#' and null or empty
        /// input return false. Seven digits keep HexToInt within int range, since 0xFFFFFFF is the
        /// largest such value.
        /// </summary>
        public bool IsHex(String s)
        {
            String gx = "0123456789ABCDEF";

            if (s == null || s.Length == 0) return false;

            if (s.Length > 7) return false;

            for (int i = 0; i < s.Length; i++)
            {
                if (gx.IndexOf(s[i]) < 0) return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only for the digits 0 to 9, with no sign, decimal point or length limit.
        /// </summary>
        public bool IsDec(String s)
        {

            String gx = "0123456789";

            for (int i = 0; i < s.Length; i++)
            {
                if (gx.IndexOf(s[i]) < 0) return false;
            }

            return true;
        }

        /// <summary>
        /// Integer power by repeated multiplication; an exponent of zero or less returns 1.
        /// </summary>
        public int pow(int n, int e)
        {
            if (e == 0) return 1;

            int ret = 1;

            for (int i = 1; i <= e; i++)
            {
                ret *= n;
            }

            return ret;
        }

        /// <summary>
        /// Maps one uppercase hex digit to its value; any other character, including lowercase 'a'
        /// to 'f', yields 0 rather than an error.
        /// </summary>
        public byte GetHexCharValue(char hexChar)
        {
            switch (hexChar)
            {
                case '0':
                    return 0;
                case '1':
                    return 1;
                case '2':
                    return 2;
                case '3':
                    return 3;
                case '4':
                    return 4;
                case '5':
                    return 5;
                case '6':
                    return 6;
                case '7':
                    return 7;
                case '8':
                    return 8;
                case '9':
                    return 9;
                case 'A':
                    return 10;
                case 'B':
                    return 11;
                case 'C':
                    return 12;
                case 'D':
                    return 13;
                case 'E':
                    return 14;
                case 'F':
                    return 15;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Walks from the last character, multiplying each digit by 16 to the power of its
        /// position, so "1F" gives 15*1 + 1*16 = 31. Null, empty or blank input returns 0; invalid
        /// characters count as 0, so check with IsHex first.
        /// </summary>
        public int HexToInt(String number)
        {
            int k = 0;
            int ret = 0;

            if (number == null || number.Trim().Length == 0) return ret;

            for (int i = number.Length - 1; i >= 0; i--)
            {
                ret += GetHexCharValue(number[i]) * pow(0x10, k);
                k++;
            }

            return ret;

        }

        /// <summary>
        /// Computes one channel. temp1 is the hue shifted for that channel, temp2 the lower bound
        /// and temp3 the upper bound from HSLToRGB. The hue is wrapped once into 0..1; the channel
        /// then rises from lower to upper over the first sixth, stays at upper until one half,
        /// falls back to lower by two thirds and stays there.
        /// </summary>
        private byte hslToRGBX(double temp1, double temp2, double temp3)
        {
            double ret;

            if (temp1 < 0)
                temp1++;
            else if (temp1 > 1)
                temp1--;

            if (temp1 * 6 < 1)
                ret = temp2 + (temp3 - temp2) * temp1 * 6;
            else if (temp1 * 2 < 1)
                ret = temp3;
            else if (temp1 * 3 < 2)
                ret = temp2 + (temp3 - temp2) * (2.0 / 3.0 - temp1) * 6;
            else
                ret = temp2;

            return (byte)Math.Round(255 * ret);
        }

        /// <summary>
        /// Expects h, s and l as fractions from 0 to 1. Red (h=0, s=1, l=0.5) gives upper 1 and
        /// lower 0: red uses hue 1/3 (plateau, 255), green hue 0 (start of the rise, 0), and blue
        /// hue -1/3 wrapped to 2/3 (lower, 0), so the result is (255, 0, 0).
        /// </summary>
        public Color HSLToRGB(double h, double s, double l)
        {
            double temp1, temp2;
            byte R, G, B;

            // Zero saturation is a grey, with every channel equal to the lightness.
            if (s == 0)
            {
                R = (byte)Math.Round(255 * l);
                G = R;
                B = R;
            }
            else
            {
                // Upper bound is l*(1+s) for l up to 0.5 and l+s-l*s above it; the lower bound
                // mirrors it around l.
                temp2 = (l <= 0.5) ? (l * (s + 1)) : l + s - (l * s);
                temp1 = (l * 2 - temp2);

                R = hslToRGBX(h + 1.0 / 3.0, temp1, temp2);
                G = hslToRGBX(h, temp1, temp2);
                B = hslToRGBX(h - 1.0 / 3.0, temp1, temp2);
            }

            return Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Divides hue by 239 and saturation and lightness by 240, so h=239 and s=l=240 all become
        /// 1.0.
        /// </summary>
        public Color HSLRangeToRGB(int h, int s, int l)
        {
            return HSLToRGB((double)h / (MaxPhase - 1), (double)s / (double)MaxPhase, (double)l / (double)MaxPhase);
        }

        /// <summary>
        /// Derives fractions from 0 to 1 from the largest and smallest channels. l is their
        /// average; s divides their difference by their sum when l is below 0.5, and by 2 minus
        /// their sum otherwise.
        /// </summary>
        public void RGBToHSL(Color rgb, out double h, out double s, out double l)
        {
            double r = rgb.R / 255.0;
            double g = rgb.G / 255.0;
            double b = rgb.B / 255.0;

            double v;
            double m;
            double vm;

            v = Math.Max(r, Math.Max(g, b));
            m = Math.Min(r, Math.Min(g, b));

            l = (m + v) / 2.0f;

            // Equal maximum and minimum means a grey, with hue and saturation defined as 0; this
            // also avoids dividing by the zero difference below.
            if (v == m)
            {
                h = 0;
                s = 0;
                return;
            }

            {
                vm = v - m;
                if (l < 0.5)
                    s = vm / (v + m);
                else
                    s = vm / (2.0 - v - m);

                // The hue sector depends on which channel is largest: red gives -1..1, green 1..3
                // and blue 3..5, in sixths of the circle.
                if (r == v)
                    h = (g - b) / vm;
                else if (g == v)
                    h = 2.0f + (b - r) / vm;
                else
                    h = 4.0f + (r - g) / vm;

                // Scales the hue to 0..1; magenta (255,0,255) gives -1/6 here and wraps to 5/6.
                h = h / 6.0;
                if (h < 0.0) h = h + 1f;

            }
        }

        /// <summary>
        /// Rounds the fractions from RGBToHSL to integers; the incoming ref values are overwritten,
        /// not read.
        /// </summary>
        public void RGBToHSLRange(Color rgb, ref int h, ref int s, ref int l)
        {
            double hx, sx, lx;

            RGBToHSL(rgb, out hx, out sx, out lx);

            // Inverse of the hue, saturation and lightness scaling in HSLRangeToRGB.
            h = (int)Math.Round(hx * (MaxPhase - 1));
            s = (int)Math.Round(sx * MaxPhase);
            l = (int)Math.Round(lx * MaxPhase);
        }

        /// <summary>
        /// Input order is blue, green, red, two characters each; a string shorter than six
        /// characters makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public void SetRGBfromBGR(string bgr)
        {
            tmp_B = bgr.Substring(0, 2);
            tmp_G = bgr.Substring(2, 2);
            tmp_R = bgr.Substring(4, 2);

        }

        /// <summary>
        /// Each spin value is truncated to int and written as uppercase hex with at least two
        /// digits, so 10 becomes "0A".
        /// </summary>
        public void SetRGBfromDecEdits(SpinEdit EdR, SpinEdit EdG, SpinEdit EdB)
        {
            tmp_R = String.Format("{0:X2}", (int)EdR.Value);
            tmp_G = String.Format("{0:X2}", (int)EdG.Value);
            tmp_B = String.Format("{0:X2}", (int)EdB.Value);
        }

        /// <summary>
        /// Editor texts are percentages, 0..100 for all three including hue, parsed with the
        /// current culture; non-numeric text makes Double.Parse throw FormatException.
        /// </summary>
        public void SetRGBfromHSLEdits(TextEdit EdH, TextEdit EdS, TextEdit EdL)
        {
            Color rgb;

            rgb = HSLToRGB(Double.Parse(EdH.Text, System.Globalization.NumberStyles.Number) / 100.0, Double.Parse(EdS.Text, NumberStyles.Number) / 100.0, Double.Parse(EdL.Text, NumberStyles.Number) / 100.0);

            // Reassembles the result in blue, green, red order so SetRGBfromBGR can split it into
            // the channel fields.
            SetRGBfromBGR(String.Format("{0:X2}", rgb.B) + String.Format("{0:X2}", rgb.G) + String.Format("{0:X2}", rgb.R));
        }

        /// <summary>
        /// Expects "#RRGGBB" and skips the first character; missing pairs become "00", so "#12345"
        /// yields R "12", G "34", B "00".
        /// </summary>
        public void SetRGBfromHexEdit(TextEdit EdHex)
        {
            tmp_R = (EdHex.Text.Length <= 2) ? "00" : EdHex.Text.Substring(1, 2);
            tmp_G = (EdHex.Text.Length > 4) ? EdHex.Text.Substring(3, 2) : "00";
            tmp_B = (EdHex.Text.Length > 6) ? EdHex.Text.Substring(5, 2) : "00";
        }

        /// <summary>
        /// Order matters: the hex and decimal editors come from the channel strings, tmp_Clr is
        /// built from the parsed values, and HSL is derived from it only afterwards. The channel
        /// strings must already hold valid hex, or int.Parse throws.
        /// </summary>
        public void UpdateAllColors(TextEdit EdHex, SpinEdit EdR, SpinEdit EdG, SpinEdit EdB, SpinEdit EdH, SpinEdit EdS, SpinEdit EdL)
        {
            int iR, iG, iB;

            EdHex.Text = "#" + tmp_R + tmp_G + tmp_B;

            iR = int.Parse(tmp_R, NumberStyles.HexNumber);
            EdR.Text = iR.ToString();
            iG = int.Parse(tmp_G, NumberStyles.HexNumber);
            EdG.Text = iG.ToString();
            iB = int.Parse(tmp_B, NumberStyles.HexNumber);
            EdB.Text = iB.ToString();

            tmp_Clr = Color.FromArgb(iR, iG, iB);

            RGBToHSL(tmp_Clr, out tmp_H, out tmp_S, out tmp_L);

            // HSL is shown as rounded percentages; pure blue has hue 4/6 and shows as 67, matching
            // the division by 100 in SetRGBfromHSLEdits.
            EdH.Text = ((int)Math.Round(tmp_H * 100)).ToString();
            EdS.Text = ((int)Math.Round(tmp_S * 100)).ToString();
            EdL.Text = ((int)Math.Round(tmp_L * 100)).ToString();
        }

        /// <summary>
        /// Recomputes HSL from tmp_Clr. The saturation bitmap runs from full saturation through the
        /// current colour to grey at the same hue and lightness; the lightness bitmap runs from
        /// white through the current colour to black.
        /// </summary>
        public void UpdatePalettes(Bitmap satbmp, Bitmap lumbmp)
        {
            RGBToHSL(tmp_Clr, out tmp_H, out tmp_S, out tmp_L);

            GradFill3Colors(HSLToRGB(tmp_H, 1, tmp_L), tmp_Clr, HSLToRGB(tmp_H, 0, tmp_L), satbmp);
            GradFill3Colors(Color.FromArgb(255, 255, 255), tmp_Clr, Color.FromArgb(0, 0, 0), lumbmp);
        }

        /// <summary>
        /// Paints the clip rectangle white, then draws an ActiveCaption bar x pixels wide from the
        /// left edge over the clip height as a slider-style indicator.
        /// </summary>
        public void DrawSlide(int x, System.Windows.Forms.PaintEventArgs theBitmap)
        {
            Brush tmp_br = new SolidBrush(Color.FromArgb(255, 255, 255));

            Rectangle tmp_rect = theBitmap.ClipRectangle;

            theBitmap.Graphics.FillRectangle(tmp_br, tmp_rect);
            tmp_br.Dispose();

            tmp_br = new SolidBrush(Color.FromKnownColor(KnownColor.ActiveCaption));

            theBitmap.Graphics.FillRectangle(tmp_br, 0, 0, x, tmp_rect.Height);
            tmp_br.Dispose();

        }

        /// <summary>
        /// The top half fades Clr1 to Clr2 and the bottom half fades Clr2 to Clr3, each in 256
        /// horizontal bands spanning the bitmap width. BGR1 holds the start channels in red, green,
        /// blue order, and BGR2 holds signed differences, so a falling channel such as 200 to 50
        /// works.
        /// </summary>
        public void GradFill3Colors(System.Drawing.Color Clr1, System.Drawing.Color Clr2, System.Drawing.Color Clr3, System.Drawing.Bitmap theBitmap)
        {

            Byte[] BGR1 = new Byte[3];
            int[] BGR2 = new int[3];

            BGR1[0] = Clr1.R;
            BGR1[1] = Clr1.G;
            BGR1[2] = Clr1.B;

            BGR2[0] = Clr2.R - BGR1[0];
            BGR2[1] = Clr2.G - BGR1[1];
            BGR2[2] = Clr2.B - BGR1[2];

            Byte clr_R;
            Byte clr_G;
            Byte clr_B;

            int x1;
            int x2;

            int y1;
            int y2;

            Rectangle ClipRect = new Rectangle(0, 0, theBitmap.Width, theBitmap.Height);

            Graphics g = Graphics.FromImage(theBitmap);

            try
            {
                for (int i = 0; i <= 255; i++)
                {

                    x1 = 0;
                    // Band edges are i*half/256 and (i+1)*half/256, so neighbouring bands meet
                    // without gaps; when the half is under 256 pixels, many bands have zero
                    // height.
                    y1 = i * (ClipRect.Height >> 1) / 256;
                    x2 = ClipRect.Width;
                    y2 = (i + 1) * (ClipRect.Height >> 1) / 256;

                    Rectangle r = new Rectangle(x1, y1, x2 - x1, y2 - y1);

                    // start + i*diff/255 with integer division reaches the end colour exactly at
                    // i=255; for a ramp from 0 to 255, band 128 gets 128.
                    clr_R = (Byte)(BGR1[0] + i * BGR2[0] / 255);
                    clr_G = (Byte)(BGR1[1] + i * BGR2[1] / 255);
                    clr_B = (Byte)(BGR1[2] + i * BGR2[2] / 255);

                    Brush brush = new SolidBrush(Color.FromArgb(clr_R, clr_G, clr_B));

                    try
                    {
                        g.FillRectangle(brush, r);
                    }
                    finally
                    {
                        if (brush != null) brush.Dispose();
                    }
                }

                // The second ramp starts from Clr2, so both halves join at the midpoint colour.
                BGR1[0] = Clr2.R;
                BGR1[1] = Clr2.G;
                BGR1[2] = Clr2.B;

                BGR2[0] = Clr3.R - BGR1[0];
                BGR2[1] = Clr3.G - BGR1[1];
                BGR2[2] = Clr3.B - BGR1[2];

                for (int i = 0; i <= 255; i++)
                {

                    x1 = 0;
                    // Offset by half the height to place these bands in the bottom half.
                    y1 = i * (ClipRect.Height >> 1) / 256 + (ClipRect.Height >> 1);
                    x2 = ClipRect.Width;
                    y2 = (i + 1) * (ClipRect.Height >> 1) / 256 + (ClipRect.Height >> 1);

                    Rectangle r = new Rectangle(x1, y1, x2 - x1, y2 - y1);

                    clr_R = (Byte)(BGR1[0] + i * BGR2[0] / 255);
                    clr_G = (Byte)(BGR1[1] + i * BGR2[1] / 255);
                    clr_B = (Byte)(BGR1[2] + i * BGR2[2] / 255);

                    Brush brush = new SolidBrush(Color.FromArgb(clr_R, clr_G, clr_B));

                    try
                    {
                        g.FillRectangle(brush, r);
                    }
                    finally
                    {
                        if (brush != null) brush.Dispose();
                    }
                }

            }
            finally
            {
                // Disposes the Graphics from FromImage even if drawing throws.
                g.Dispose();
            }

        }

        /// <summary>
        /// Draws a vertical ramp from Clr1 toward Clr2 on the painted surface, in bands one 256th
        /// of the clip height tall, positioned from y=0.
        /// </summary>
        public void GradFill2Colors(System.Drawing.Color Clr1, System.Drawing.Color Clr2, PaintEventArgs theBitmap)
        {

            Byte[] BGR1 = new Byte[3];
            int[] BGR2 = new int[3];

            BGR1[0] = Clr1.R;
            BGR1[1] = Clr1.G;
            BGR1[2] = Clr1.B;

            BGR2[0] = Clr2.R - BGR1[0];
            BGR2[1] = Clr2.G - BGR1[1];
            BGR2[2] = Clr2.B - BGR1[2];

            Byte clr_R;
            Byte clr_G;
            Byte clr_B;

            int x1;
            int x2;

            int y1;
            int y2;

            Rectangle ClipRect = theBitmap.ClipRectangle;

            for (int i = 0; i < 255; i++)
            {

                x1 = 0;
                y1 = i * ClipRect.Height / 256;
                x2 = ClipRect.Width;
                y2 = (i + 1) * ClipRect.Height / 256;

                Rectangle r = new Rectangle(x1, y1, x2 - x1, y2 - y1);

                clr_R = (Byte)(BGR1[0] + i * BGR2[0] / 255);
                clr_G = (Byte)(BGR1[1] + i * BGR2[1] / 255);
                clr_B = (Byte)(BGR1[2] + i * BGR2[2] / 255);

                Brush brush = new SolidBrush(Color.FromArgb(clr_R, clr_G, clr_B));

                try
                {
                    theBitmap.Graphics.FillRectangle(brush, r);
                }
                finally
                {
                    if (brush != null) brush.Dispose();
                }

            }
        }

    }

}
