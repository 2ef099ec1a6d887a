/*
 * Holds the settings for a polygon clipping operation: which operation to apply, defaulting to
 * union, and whether the source shapes are kept, defaulting to true. The settings can be copied
 * from another instance and written to and read from a binary stream or an XML element whose name
 * the caller supplies. ExpandableObjectConverter lets a property grid show the object as an
 * expandable entry with its two described properties.
 */
using System;
using System.Xml;
using System.Drawing.Design;
using System.ComponentModel;

namespace SolleVik.Core
{
    //-----------------------------------------
    // PolygonClipTool
    //
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PolygonClipTool
    {
        private PolygonClipOperation _operation = PolygonClipOperation.Union;
        private bool _preserveOriginals = true;

        //-----------------------------------------
        // Operation
        //
        [Description("Defines the current kind of clipping _operation to do.")]
        public PolygonClipOperation Operation
        {
            get { return _operation; }
            set { _operation = value; }
        }

        //-----------------------------------------
        // PreserveOriginals
        //
        [Description("Set to true in order to preserve original shapes after clipping.")]
        public bool PreserveOriginals
        {
            get { return _preserveOriginals; }
            set { _preserveOriginals = value; }
        }

        //-----------------------------------------
        // CopyFrom
        //
        public void CopyFrom(PolygonClipTool source)
        {
            _operation = source._operation;
            _preserveOriginals = source._preserveOriginals;
        }

        //-----------------------------------------
        // LoadFromStream
        //
        public void LoadFromStream(System.IO.BinaryReader r)
        {
            // Reads in the order SaveToStream writes: the operation as one byte, then the flag.
            _operation = (PolygonClipOperation)r.ReadByte();
            _preserveOriginals = r.ReadBoolean();
        }

        //-----------------------------------------
        // SaveToStream
        //
        public void SaveToStream(System.IO.BinaryWriter w)
        {
            // The enum is narrowed to a single byte for storage.
            byte b = (byte)Operation;
            w.Write(b);
            w.Write(PreserveOriginals);
        }

        //--------------------------------------------
        // LoadFromXml
        //
        public void LoadFromXml(System.Xml.XmlReader reader, string localName)
        {
            // Child elements are read until the end element named localName, compared
            // case-insensitively; other elements are ignored and missing ones keep their values.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // The operation is stored by enum name and parsed ignoring case.
                        if (String.Compare(reader.LocalName, "Operation", true) == 0) _operation = (PolygonClipOperation)Enum.Parse(typeof(PolygonClipOperation), reader.ReadString(), true);
                        else if (String.Compare(reader.LocalName, "PreserveOriginals", true) == 0) _preserveOriginals = XmlConvert.ToBoolean(reader.ReadString());
                        break;

                    case XmlNodeType.EndElement:
                        if (String.Compare(localName, reader.LocalName, true) == 0) return;
                        break;
                }
            }
        }

        //--------------------------------------------
        // SaveToXml
        //
        public void SaveToXml(System.Xml.XmlWriter writer, string localName)
        {
            // localName is both the wrapper element written here and the end marker that
            // LoadFromXml looks for.
            writer.WriteStartElement(localName);
            writer.WriteElementString("Operation", Operation.ToString());
            writer.WriteElementString("PreserveOriginals", XmlConvert.ToString(_preserveOriginals));
            writer.WriteEndElement();
        }
    }
}
