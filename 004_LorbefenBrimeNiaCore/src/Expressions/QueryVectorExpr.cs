/*
 * Runs a three-argument spatial query once, in the constructor. It builds a polygon, buffer or
 * polyline from the vector argument and scans the shapes of the first argument's layer, or of a
 * supplied shape enumerator, that fall within the vector's bounds. Each record whose shape meets
 * the chosen relation, and the optional boolean filter, is marked. AsBoolean then answers per
 * record by looking up the current row's or enumerator's oid in that precomputed set, so its
 * answer depends on where the caller is positioned in the same source.
 */
using System;
using Lorbefen;
using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core.Expressions
{
	#region class QueryVectorExpr

	// QUERY_VECTOR(<shape_expr>, <relation_expr>, <vector>)

	public class QueryVectorExpr : Function
	{
		private IShapeEnumerator	_enumerator;
		private Expression			_filter;
		/// <summary>
		/// Only oids that matched are ever stored, and always as true; an oid that was never set
		/// reads back as null.
		/// </summary>
		private SparseArray			_recordList;
		private Layer				_primaryLayer;
		public SparseArray RecordList { get { return _recordList; } }
		public Layer PrimaryLayer { get { return _primaryLayer; } }

		public override bool AsBoolean
		{
			get
			{
				object value = null;
				if( _enumerator == null )
					value = _recordList[ _primaryLayer.CurrentRow.Oid ];
				else
					value = _recordList[ _enumerator.Oid ];
				// For example, if oid 7 matched it reads true, while oid 8 was never stored, reads
				// null and yields false.
				return value != null ? (bool)value : false;
			}
		}

		public override ExpressionType ExpressionType
		{
			get	{ return Lorbefen.BrimeNia.Core.Expressions.ExpressionType.Boolean; }
		}

		public QueryVectorExpr( ParameterCollection Parameters, Expression filter ) : this( Parameters, filter, null )
		{
		}
		public QueryVectorExpr( ParameterCollection Parameters, Expression filter, IShapeEnumerator enumerator ) : base( Parameters )
		{
			_enumerator = enumerator;
			_filter = filter;
			// A filter that is not boolean is dropped, so every record that meets the relation is
			// then kept.
			if( _filter != null && _filter.ExpressionType != Lorbefen.BrimeNia.Core.Expressions.ExpressionType.Boolean )
				_filter = null;
			if( Parameters == null || Parameters.Count != 3 || !( Parameters[ 0 ] is ShapeExpr ) || !( Parameters[ 1 ] is SpatialRelationExpr ) || !( Parameters[ 2 ] is VectorExpr ) )
			{
				Globals.GisError( string.Format( Strings.Expression_InvalidParams, "QUERY_VECTOR" ) );
			}

			_primaryLayer = ( (ShapeExpr)Param( 0 ) ).Layer;
			_recordList = new SparseArray( 1 );
			BaseShape vectorShape;
			SpatialRelation relation = (SpatialRelation)Param( 1 ).AsInteger;
			Vector vector = ( (VectorExpr)Param( 2 ) ).Vector;
			BaseShape testShape;
			bool result;
			VectorType vectorType = ( (VectorExpr)Param( 2 ) ).VectorType;
			double bufferWidth = ( (VectorExpr)Param( 2 ) ).BufferWidth;
			
			// build the vector shape from the vector expression
			if( vectorType == VectorType.Polygon )
			{
				// Closes the ring by appending the first point when it differs from the last;
				// indexing vector[0] needs at least one point.
				if( !Globals.EqualPoint2D( vector[ 0 ], vector[ vector.Count - 1 ] ) )
					vector.Add( vector[ 0 ] );
				vectorShape = new PolygonShape( vector.Count );
				vectorShape.Points.CopyFrom( vector );
			}
			else if( vectorType == VectorType.Buffer )
			{
				BaseShape tmpShape = new PolylineShape( vector.Count );
				tmpShape.Points.CopyFrom( vector );
				vectorShape = Globals.CreateBufferFromShape( tmpShape, 50, bufferWidth );
			}
			else
			{
				vectorShape = new PolylineShape( vector.Count );
				vectorShape.Points.CopyFrom( vector );
			}

			// fetch shapes intersecting the vector shape
			if( _enumerator == null )
				_primaryLayer.SetGraphicFilter( vectorShape.Bounds );
			else
				_enumerator.SetGraphicFilter( vectorShape.Bounds, false );
			// The bounds filter only narrows the scan to candidates, and the switch below does the
			// exact test. The finally block cancels the filter even when a test throws, so the
			// layer or enumerator is not left restricted.
			try
			{
				if( _enumerator == null )
					_primaryLayer.First();
				else
					_enumerator.Reset();
				
				// With the layer, every path in the body must call Next or the loop would repeat
				// the same row. With an enumerator, MoveNext does the advancing, so a bare
				// continue is enough.
				while( _enumerator == null ? !_primaryLayer.Eof() : _enumerator.MoveNext() )
				{
					if( _enumerator == null )
					{
						if( _primaryLayer.CurrentRow.IsDeleted )
						{
							_primaryLayer.Next();
							continue;
						}
					}
					else
					{
						if( _enumerator.IsDeleted )
							continue;
					}

					if( _enumerator == null )
						testShape = _primaryLayer.CurrentRow.LoadShape();
					else
						testShape = _enumerator.LoadShape();
					if( testShape == null )
					{
						if( _enumerator == null )
							_primaryLayer.Next();
					}
					else
					{
						result = false;
						// The contained and centroid cases call the test on the vector shape, with
						// the candidate as argument. Any relation value not listed leaves result
						// false.
						switch( relation )
						{
							case SpatialRelation.FullyContains :
								result = testShape.FullyContains( vectorShape );
								break;
							case SpatialRelation.Contains :
								result = testShape.Contains( vectorShape );
								break;
							case SpatialRelation.FullyContained :
								result = vectorShape.FullyContains( testShape );
								break;
							case SpatialRelation.Contained :
								result = vectorShape.Contains( testShape );
								break;
							case SpatialRelation.Intersects :
								result = testShape.Intersects( vectorShape );
								break;
							case SpatialRelation.ContainsCentroid :
								result = vectorShape.ContainsCentroid( testShape );
								break;
							case SpatialRelation.Outside :
								result = testShape.Outside( vectorShape );
								break;
							case SpatialRelation.FullyOutside :
								result = testShape.FullyOutside( vectorShape );
								break;
						}
						if( result )
						{
							int recOid = _enumerator == null ? _primaryLayer.CurrentRow.Oid : _enumerator.Oid;
							if( _filter != null )
							{
								// The filter is evaluated before the scan advances, so it runs
								// while the matching record is still current.
								if( _filter.AsBoolean )
									_recordList[ recOid ] = true;
							}
							else
								_recordList[ recOid ] = true;
						}
						if( _enumerator == null )
							_primaryLayer.Next();
					}
				} //while
			}
			finally
			{
				if( _enumerator == null )
					_primaryLayer.CancelFilter();
				else
					_enumerator.CancelFilter();
			}
		}
	}

	#endregion class QueryVectorExpr
}
