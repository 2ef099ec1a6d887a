/*
 * Keeps BezierPoint entries in a list whose positions can differ from their Index values, and
 * saves or loads the whole list. The binary form is a count followed by each point. The XML form
 * is one element that wraps a BezierPoint element for each entry. Both loaders clear the list
 * first.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;


namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// List of Beziers.
	/// </summary>
	public class BezierPointList : List<BezierPoint>
	{
		public void Exchange(int index1,int index2)
		{
			BezierPoint bezier = this[index1];
			this[index1] = this[index2];
			this[index2] = bezier;
		}
		/// <summary>
		/// Matches on the stored Index, not the list position. Returns the position of the first
		/// match, or -1 when no entry has that Index.
		/// </summary>
		public int IndexOfSegment(int numSegment)
		{
			for(int i=0;i<Count;i++)
				if(this[i].Index==numSegment)
					return i;
			return -1;
		}
		#region storage functions
		public void LoadFromStream( BinaryReader r )
		{
			Clear();
			int number_of_controls = r.ReadInt32();
			// The loop runs from 1 to the count read, so a count of zero or below adds nothing.
			for( int i=1; i<=number_of_controls; i++ )			
			{
				BezierPoint bp = new BezierPoint();
				bp.LoadFromStream( r );
				Add( bp );
			}
		}

		public void SaveToStream( BinaryWriter w )
		{
			int number_of_controls = Count;
			w.Write( number_of_controls );
			for( int i=0; i<=number_of_controls-1; i++ )
				this[i].SaveToStream( w );
		}

		#endregion
		#region XML serialization functions

		public void LoadFromXml(XmlReader reader,string localName)
		{
			Clear();
			while(reader.Read())
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						if(String.Compare(reader.LocalName,"BezierPoint",true)==0)
						{	
							BezierPoint bp = new BezierPoint();
							bp.LoadFromXml(reader,"BezierPoint");
							Add(bp);
						}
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
			for(int i=0;i<Count;i++)
				this[i].SaveToXml(writer,"BezierPoint");
			writer.WriteEndElement();
		}

		#endregion
	}
}
