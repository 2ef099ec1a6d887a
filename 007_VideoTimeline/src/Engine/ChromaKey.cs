using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using VideoTimeline.ImageFilter;

namespace VideoTimeline.Engine
{
    /// <summary>
    /// Green or blue screen keying done in place on a 32bpp bitmap. A pixel's key strength is how
    /// far the key channel rises above the other two (0..1): at or below AlphaFunction_LowBound the
    /// pixel stays, at or above AlphaFunction_UpperBound it becomes transparent, and between the
    /// two its alpha falls linearly. SoftenGreen (0..1) pulls the key channel of kept pixels down
    /// toward the other two, removing the screen's colour cast.
    /// </summary>
    public class ChromaKey
    {
        public ChromaKeyType ChromaType { get; set; } = ChromaKeyType.KeyNone;
        public double AlphaFunction_LowBound { get; set; } = 0.1;
        public double AlphaFunction_UpperBound { get; set; } = 0.3;
        public double SoftenGreen { get; set; } = 0.5;

        public void Render(Bitmap bitmap)
        {
            if (bitmap == null || (ChromaType != ChromaKeyType.KeyGreen && ChromaType != ChromaKeyType.KeyBlue))
                return;
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb && bitmap.PixelFormat != PixelFormat.Format32bppPArgb)
                return; // no alpha channel to key into
            int key = ChromaType == ChromaKeyType.KeyGreen ? 1 : 0; // byte index of G or B in B,G,R,A
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData bd = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            byte[] row = new byte[bitmap.Width * 4];
            for (int y = 0; y < bitmap.Height; y++)
            {
                IntPtr line = bd.Scan0 + y * bd.Stride;
                Marshal.Copy(line, row, 0, row.Length);
                for (int i = 0; i < row.Length; i += 4)
                {
                    int other = Math.Max(row[i + 2], key == 1 ? row[i] : row[i + 1]);
                    double strength = (row[i + key] - other) / 255.0;
                    double keep = strength <= AlphaFunction_LowBound ? 1
                        : strength >= AlphaFunction_UpperBound ? 0
                        : (AlphaFunction_UpperBound - strength) / (AlphaFunction_UpperBound - AlphaFunction_LowBound);
                    row[i + 3] = (byte)(row[i + 3] * keep);
                    if (row[i + key] > other)
                        row[i + key] = (byte)(row[i + key] - (row[i + key] - other) * SoftenGreen);
                }
                Marshal.Copy(row, 0, line, row.Length);
            }
            bitmap.UnlockBits(bd);
        }

        public void SaveToStream(BinaryWriter writer)
        {
            short version = 100;
            writer.Write(version);
            writer.Write((byte)ChromaType);
            writer.Write(AlphaFunction_LowBound);
            writer.Write(AlphaFunction_UpperBound);
            writer.Write(SoftenGreen);
        }

        public void LoadFromStream(BinaryReader reader)
        {
            reader.ReadInt16(); // version
            ChromaType = (ChromaKeyType)reader.ReadByte();
            AlphaFunction_LowBound = reader.ReadDouble();
            AlphaFunction_UpperBound = reader.ReadDouble();
            SoftenGreen = reader.ReadDouble();
        }
    }
}
