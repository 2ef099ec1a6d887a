/*
 * Holds one Bezier control point (an Index, two PointReal control points and a tangent type) and
 * reads and writes it in binary or XML. The binary layout is Index as Int32, then the two control
 * points, then the tangent type as Int32. LoadFromStream must read in the same order that
 * SaveToStream writes. CompareTo orders points by Index, so a list of them sorts by Index.
 */
using System;
using System.IO;
using System.Xml;
using Lorbefen.BrimeNia.Core;



namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Control Point Tangent Type.
	/// </summary>
	public enum BezierTangentType
	{
		Parallel,
		Orthogonal,
		Free,
		/// <summary>Both handles on one line through the point.</summary>
		Tangent
	}
	/// <summary>
	/// class for storing definition of bezier control point.
	/// </summary>
	public class BezierPoint : IComparable
	{
		/// <summary>
		/// Only entries 0 and 1 are read and written, each by its own load and save methods.
		/// </summary>
		public PointReal[] ControlPoints = new PointReal[2];
		public int Index;
		public BezierTangentType TangentType;
		#region IComparable Members

		public int CompareTo(Object obj)
		{
			// The argument is cast without a type check, so a non-BezierPoint argument throws
			// InvalidCastException and null throws NullReferenceException.
			return Index.CompareTo(((BezierPoint)(obj)).Index);
		}

		#endregion
		#region storage functions
		public void LoadFromStream( BinaryReader r )
		{
			Index = r.ReadInt32();
			ControlPoints[0].LoadFromStream( r );
			ControlPoints[1].LoadFromStream( r );
			this.TangentType = (BezierTangentType)r.ReadInt32();
		}

		public void SaveToStream( BinaryWriter w )
		{
			w.Write( Index );
			ControlPoints[0].SaveToStream( w );
			ControlPoints[1].SaveToStream( w );
			int tangent_type = (int)this.TangentType;
			w.Write( tangent_type );
		}

		#endregion
		#region XML serialization functions
		public void LoadFromXml(XmlReader reader,string localName)
		{
			// Reads nodes until the end tag whose name equals localName, ignoring case. Child
			// names are also matched ignoring case, and unknown elements are passed over.
			while(reader.Read())
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						if(String.Compare(reader.LocalName,"Index",true)==0)
							Index = XmlConvert.ToInt32( reader.ReadString() );
						else if(String.Compare(reader.LocalName,"ControlPoint0",true)==0)
							ControlPoints[ 0 ].LoadFromXml( reader, "ControlPoint0" );
						else if(String.Compare(reader.LocalName,"ControlPoint1",true)==0)
							ControlPoints[ 1 ].LoadFromXml( reader, "ControlPoint1" );
						else if(String.Compare(reader.LocalName,"TangentType",true)==0)
							TangentType = (BezierTangentType)Enum.Parse(typeof(BezierTangentType),reader.ReadString(),true);
						break;
					case XmlNodeType.EndElement:
						if(String.Compare(localName,reader.LocalName,true)==0)
							return;
						break;

				}
			}
		}
		public void SaveToXml(XmlWriter writer,string localName)
		{
			writer.WriteStartElement(localName);
			writer.WriteElementString("Index",XmlConvert.ToString(Index));
			ControlPoints[0].SaveToXml(writer,"ControlPoint0");
			ControlPoints[1].SaveToXml(writer,"ControlPoint1");
			// Writes the enum name, which LoadFromXml parses back with Enum.Parse, ignoring case.
			writer.WriteElementString("TangentType",TangentType.ToString());		
			writer.WriteEndElement();
		}

		#endregion
	}

}
