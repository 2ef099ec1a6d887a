/*
 * Adds the media-shape members to the library's spline shape. Only visibility, smoothing mode,
 * outline effect, drop shadow and glow hold their own state; the stroke members forward to
 * PenStyle, and the fill, gradient and rotation members return fixed values and discard writes.
 * SaveToStream writes these fields after the base data, and LoadFromStream must read them back in
 * the same order. Draw applies the smoothing mode before the base spline is painted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes
{
	public class MediaSplineShape : SplineShape, IMediaShape
	{

		private OutlineEffect _TextEffect;
		private bool _Visible = true;
		SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;
		TextDropShadow _DropShadow = new TextDropShadow();
		TextGlow _Glow = new TextGlow();

		public MediaSplineShape( int numPts ) : base( numPts ) { }

		public MediaSplineShape( PointReal[] pts ) : base( pts ) { }


		/// <summary>
		/// Reads exactly what SaveToStream writes, in the same order: base data, an Int16 version,
		/// three single bytes, then the shadow and glow blocks; a change to either side must be
		/// mirrored in the other.
		/// </summary>
		public override void LoadFromStream( BinaryReader r ) {
			base.LoadFromStream( r );

			Int16 version = r.ReadInt16();

			// Any nonzero byte counts as visible.
			_Visible = r.ReadByte() == 0 ? false : true;
			_SmoothingMode = (SmoothingMode)r.ReadByte();
			_TextEffect = (OutlineEffect)r.ReadByte();

			_DropShadow.LoadFromStream( r );
			_Glow.LoadFromStream( r );
		}

		public override void SaveToStream( BinaryWriter w ) {
			base.SaveToStream( w );

			Int16 version = 100;
			w.Write( version );

			byte b = _Visible ? (byte)1 : (byte)0;
			w.Write( b );
			b = (byte)_SmoothingMode;
			w.Write( b );
			b = (byte)_TextEffect;
			w.Write( b );

			_DropShadow.SaveToStream( w );
			_Glow.SaveToStream( w );
		}


		public override void Draw( Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode ) {
			// Set on the caller's Graphics and not restored, so it stays in effect for whatever is
			// drawn next with that Graphics.
			graphics.SmoothingMode = this.SmoothingMode;

			base.Draw( grapher, ref bitmap, graphics, clipArea, region, drawMode );
		}


		public OutlineEffect OutlineEffect {
			get { return this._TextEffect; }
			set { this._TextEffect = value; }
		}

		public bool Visible {
			get { return this._Visible; }
			set { this._Visible = value; }
		}

		/// <summary>
		/// Fixed at zero with writes ignored, so RotatedWidth and RotatedHeight equal the plain
		/// bounds.
		/// </summary>
		public double RotateAngle {
			get { return 0; }
			set {  }
		}

		public SmoothingMode SmoothingMode {
			get { return this._SmoothingMode; }
			set { this._SmoothingMode = value; }
		}

		/// <summary>
		/// These fill members report a solid, fully opaque, empty-colored fill and drop any
		/// assigned value.
		/// </summary>
		public float FillOpacity {
			get { return 1; }
			set {  }
		}

		public float FillOpacity2 {
			get { return 1; }
			set {  }
		}

		public Color FillColor {
			get { return Color.Empty; }
			set {  }
		}

		public Color FillColor2 {
			get { return Color.Empty; }
			set {  }
		}

		public FillStyle FillStyle {
			get { return FillStyle.SolidWithSolidBorder; }
			set {  }
		}

		/// <summary>
		/// Stroke members read and write PenStyle directly, so changes show up in the base class
		/// drawing.
		/// </summary>
		public Color StrokeColor {
			get { return this.PenStyle.Color; }
			set { this.PenStyle.Color = value; }
		}

		public float StrokeThickness {
			get { return this.PenStyle.Thickness; }
			set { this.PenStyle.Thickness = value; }
		}

		public LineStyle StrokeStyle {
			get { return this.PenStyle.Style; }
			set { this.PenStyle.Style = value; }
		}

		/// <summary>
		/// Alpha as a 0..1 fraction; the setter rounds value * 255 half to even, so 0.5 gives 128,
		/// and keeps RGB; values outside 0..1 make Color.FromArgb throw.
		/// </summary>
		public float StrokeOpacity {
			get { return this.PenStyle.Color.A / 255f; }
			set { this.PenStyle.Color = Color.FromArgb( (int)Math.Round( value * 255f ), this.PenStyle.Color ); }
		}

		public GradientStyle FillGradientStyle {
			get { return GradientStyle.Solid; }
			set {  }
		}

		public LinearGradientDirection FillLinearGradientDirection {
			get { return LinearGradientDirection.Horizontal; }
			set {  }
		}

		public RadialGradientPosition FillRadialGradientOrigin {
			get { return RadialGradientPosition.Center; }
			set {  }
		}

		/// <summary>
		/// Created with the shape and never replaced; callers change them in place.
		/// </summary>
		public TextDropShadow DropShadow { get { return this._DropShadow; } }

		public TextGlow Glow { get { return this._Glow; } }

		/// <summary>
		/// Gives the brush color, gradient end color, pen, shadow and both glow colors the same
		/// alpha while keeping their RGB, so 0.4 gives alpha 102; brush and pen are skipped when
		/// null, while shadow and glow always exist from the field initializers.
		/// </summary>
		public void SetOpacity( float opacity ) {
			if ( this.BrushStyle != null ) {
				this.BrushStyle.Color = Color.FromArgb( (int)Math.Round( opacity * 255f ), this.BrushStyle.Color );
				this.BrushStyle.GradientParameters.ToColor = Color.FromArgb( (int)Math.Round( opacity * 255f ), this.BrushStyle.GradientParameters.ToColor );
			}
			if ( this.PenStyle != null ) {
				this.PenStyle.Color = Color.FromArgb( (int)Math.Round( opacity * 255f ), this.PenStyle.Color );
			}
			this.DropShadow.Color = Color.FromArgb( (int)Math.Round( opacity * 255f ), this.DropShadow.Color );
			this.Glow.OutlineColor1 = Color.FromArgb( (int)Math.Round( opacity * 255f ), this.Glow.OutlineColor1 );
			this.Glow.OutlineColor2 = Color.FromArgb( (int)Math.Round( opacity * 255f ), this.Glow.OutlineColor2 );
		}

		public double RotatedWidth {
			get { return this.Bounds.Width; }
		}

		public double RotatedHeight {
			get { return this.Bounds.Height; }
		}
	}
}
