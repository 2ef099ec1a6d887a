/*
 * Holds the Id and Position shared by the timeline's image filters, and sets the binary layout
 * that subclasses extend. Each override calls the base SaveToStream or LoadFromStream first and
 * then handles its own fields. Clone depends on that layout, so a subclass copies correctly only
 * when its save and load match field for field.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using VideoTimeline.Engine;

namespace VideoTimeline.ImageFilter
{
    public class ImageFilterParams : ICloneable
    {
        private string _Id = Utils.GetRandomString();
        private Point _Position;

        protected virtual ImageFilterType GetFilterType()
        { return ImageFilterType.None; }

        public ImageFilterType FilterType { get { return GetFilterType(); } }

        /// <summary>
        /// Writes a block tagged 101, then a one-byte flag saying whether an Id follows, then the
        /// Id if present, then X and Y as Int32; LoadFromStream must read these fields in this same
        /// order.
        /// </summary>
        public virtual void SaveToStream(BinaryWriter writer)
        {
            short headerInfo = 101;
            writer.Write(headerInfo);
            byte hasId = (string.IsNullOrEmpty(_Id) == false) ? (byte)1 : (byte)0;
            writer.Write(hasId);
            if (hasId != 0) writer.Write(_Id);
            writer.Write(Position.X);
            writer.Write(Position.Y);
        }

        public override string ToString()
        {
            return string.Format("{0} Id: [{1}]", FilterType, Id);
        }

        public virtual void LoadFromStream(BinaryReader reader)
        {
            short headerInfo = reader.ReadInt16();
            // Any other tag leaves Id and Position unchanged, and nothing more is read from the
            // stream.
            if (headerInfo == 101)
            {
                _Id = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
                int x = reader.ReadInt32();
                int y = reader.ReadInt32();
                Position = new Point(x, y);
            }
        }

        public virtual Bitmap ApplyFilter(ref Bitmap image)
        {
            return image;
        }

        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public Point Position
        {
            get { return _Position; }
            set { _Position = value; }
        }

        /// <summary>
        /// Round-trips the object through an in-memory stream into a new instance of its runtime
        /// type, so every subclass needs a public parameterless constructor; the copy keeps this
        /// object's Id.
        /// </summary>
        public object Clone()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                SaveToStream(bw);

                ImageFilterParams param = Activator.CreateInstance(this.GetType()) as ImageFilterParams;
                ms.Position = 0;

                BinaryReader br = new BinaryReader(ms);
                param.LoadFromStream(br);

                return param;
            }
        }
    }
}
