/*
 * Packs three integer parameters, as red, green and blue, into one ARGB integer.
 */
using System.Drawing;

namespace Lorbefen.BrimeNia.Core.Expressions
{
	/// <summary>
	/// Returns an Integer (ARGB) based on RGB parameters
	/// </summary>
	public class ArgbExpr : Function
	{
		public ArgbExpr(ParameterCollection Parameters) : base(Parameters){}
		
		#region Overrides
		public override int AsInteger
		{
			get
			{
				// Color.FromArgb sets alpha to 255 and throws if any component lies outside 0–255.
				return Color.FromArgb(Param(0).AsInteger, Param(1).AsInteger, Param(2).AsInteger).ToArgb();
			}
		}
		public override ExpressionType ExpressionType
		{
			get{return ExpressionType.Integer;}
		}
		#endregion Overrides
	}
}
