/*
 * A shape with no geometry. Every spatial test returns false, so it never contains, intersects or
 * lies outside any other shape.
 */
namespace Lorbefen.BrimeNia.Core
{
	#region public class NoneShape : BaseShape
	
	public class NoneShape : BaseShape
	{
		public NoneShape()
			: base(0, false)
		{

		}
		
		public override bool FullyContains(BaseShape shape)
		{
			return false;
		}

		public override bool Contains(BaseShape shape)
		{
			return false;
		}

		public override bool Intersects(BaseShape shape)
		{
			return false;
		}

		public override bool ContainsCentroid(BaseShape shape)
		{
			return false;
		}

		public override bool Outside(BaseShape shape)
		{
			return false;
		}

		public override bool FullyOutside(BaseShape shape)
		{
			return false;
		}
	}
	
	#endregion
}
