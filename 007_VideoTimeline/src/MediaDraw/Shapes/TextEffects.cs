using System.Drawing;
using System.IO;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>How a shape's text (or outline) is painted through OutlineText; stored as one byte.</summary>
    public enum OutlineEffect { None, SingleOutline, DoubleOutline, TextGlow, GradientOutline, NoOutline, JustOutline, DoubleTextGlow }

    /// <summary>Shadow settings of a media shape: offset, thickness, colour and kind (plain, diffused or extruded).</summary>
    public class TextDropShadow
    {
        public bool Visible { get; set; }
        public int OffsetX { get; set; } = 4;
        public int OffsetY { get; set; } = 4;
        public int Thickness { get; set; } = 4;
        public Color Color { get; set; } = Color.FromArgb(128, Color.Black);
        public bool Extruded { get; set; }
        public bool Diffused { get; set; }

        public void SaveToStream(BinaryWriter writer)
        {
            short version = 100;
            writer.Write(version);
            writer.Write(Visible);
            writer.Write(OffsetX);
            writer.Write(OffsetY);
            writer.Write(Thickness);
            writer.Write(Color.ToArgb());
            writer.Write(Extruded);
            writer.Write(Diffused);
        }

        public void LoadFromStream(BinaryReader reader)
        {
            reader.ReadInt16(); // version
            Visible = reader.ReadBoolean();
            OffsetX = reader.ReadInt32();
            OffsetY = reader.ReadInt32();
            Thickness = reader.ReadInt32();
            Color = Color.FromArgb(reader.ReadInt32());
            Extruded = reader.ReadBoolean();
            Diffused = reader.ReadBoolean();
        }
    }

    /// <summary>Glow and outline settings of a media shape: two colours and two thicknesses.</summary>
    public class TextGlow
    {
        public bool Visible { get; set; }
        public Color OutlineColor1 { get; set; } = Color.White;
        public Color OutlineColor2 { get; set; } = Color.Black;
        public int Thickness1 { get; set; } = 2;
        public int Thickness2 { get; set; } = 2;

        public void SaveToStream(BinaryWriter writer)
        {
            short version = 100;
            writer.Write(version);
            writer.Write(Visible);
            writer.Write(OutlineColor1.ToArgb());
            writer.Write(OutlineColor2.ToArgb());
            writer.Write(Thickness1);
            writer.Write(Thickness2);
        }

        public void LoadFromStream(BinaryReader reader)
        {
            reader.ReadInt16(); // version
            Visible = reader.ReadBoolean();
            OutlineColor1 = Color.FromArgb(reader.ReadInt32());
            OutlineColor2 = Color.FromArgb(reader.ReadInt32());
            Thickness1 = reader.ReadInt32();
            Thickness2 = reader.ReadInt32();
        }
    }
}
