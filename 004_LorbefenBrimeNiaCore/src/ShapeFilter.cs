/*
 * Holds a spatial relation and a reference shape fixed at construction, and tests candidate shapes
 * against them one at a time through MeetsCondition. The result depends on the direction of each
 * test: some relations ask the candidate about the reference, others ask the reference about the
 * candidate.
 */
using System;

namespace Lorbefen.BrimeNia.Core
{
	public class ShapeFilter
	{
		private SpatialRelation fRelation;
		private BaseShape fShape; 

		public ShapeFilter(SpatialRelation relation, BaseShape shape)
		{
			fRelation = relation;
			fShape = shape;
		}

		/// <summary>
		/// FullyContains, Contains, Intersects, Outside and FullyOutside call the candidate's
		/// method with the reference. FullyContained, Contained and ContainsCentroid call the
		/// reference's method with the candidate, so swapping the two shapes changes the answer.
		/// Any relation without a case yields false.
		/// </summary>
		public bool MeetsCondition(BaseShape shape)
		{
			bool result = false;
			switch (fRelation)
			{
				case SpatialRelation.FullyContains:
					result = shape.FullyContains(fShape);
					break;
				case SpatialRelation.Contains:
					result = shape.Contains(fShape);
					break;
				case SpatialRelation.FullyContained:
					result = fShape.FullyContains(shape);
					break;
				case SpatialRelation.Contained:
					result = fShape.Contains(shape);
					break;
				case SpatialRelation.Intersects:
					result = shape.Intersects(fShape);
					break;
				case SpatialRelation.ContainsCentroid:
					result = fShape.ContainsCentroid(shape);
					break;
				case SpatialRelation.Outside:
					result = shape.Outside(fShape);
					break;
				case SpatialRelation.FullyOutside:
					result = shape.FullyOutside(fShape);
					break;
				default:
					result = false;
					break;
			}
			return result;
		}
	}
}
