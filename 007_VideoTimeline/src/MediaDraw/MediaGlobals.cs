/*
 * Holds process-wide helpers for the media drawing layer: easing math for tweening values over
 * time, conversion between Color and CSS-style rgba() strings, and registration of media shape
 * types and shape event types. RegisterMediaShapes puts media subclasses into the slots of the
 * base shapes in Globals.RegisteredShapes and appends the event types to RegisteredShapeEvents.
 * Positions in that list serve as event indices. GetShapeEventIndex maps a type to such an index
 * and CreateShapeEventInstance turns an index back into a new event object, so until events are
 * registered they return -1 and null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using System.Windows.Forms;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MediaDraw.Shapes.MoreShapes;
using VideoTimeline.MediaDraw.EventsDef;
using Lorbefen.BrimeNia.StringManager;
using VideoTimeline.Media;


namespace VideoTimeline.MediaDraw
{
	public static class MediaGlobals
	{
		/// <summary>
		/// Shared image cache keyed by string; this class only creates it and never adds or removes
		/// entries itself.
		/// </summary>
		public static Dictionary<string, Image> ImagesCache = new Dictionary<string, Image>();
		/// <summary>
		/// Order matters: an entry's position is the event index that GetShapeEventIndex returns
		/// and CreateShapeEventInstance accepts, so inserting or reordering entries remaps existing
		/// indices; duplicate types are allowed and lookups find the first.
		/// </summary>
		public static List<RegisteredEventInfo> RegisteredShapeEvents = new List<RegisteredEventInfo>();


		/// <summary>
		/// Eases a value over time: t is elapsed time, d the duration, b the start value and c the
		/// change, so most curves give b at t = 0 and b + c at t = d. Example for EaseInQuad with t
		/// = 1, d = 2, b = 10, c = 20: t becomes 0.5 and the result is 20 * 0.25 + 10 = 15. A zero
		/// duration returns 1 for every curve, without using b or c.
		/// </summary>
		public static double GetPositionFromTransition( EasingFunction easing, double t, double b, double c, double d ) {
			if ( d == 0 ) return 1;
			// Normalized progress, used by LinearTween and by the curves at the end that ignore b
			// and c.
			double ts = t / d;
			double s, p, a;
			switch ( easing ) {
				// Splits the duration in two halves: the first plays BounceEaseIn at double speed
				// over half the change, the second plays BounceEaseOut over the other half offset
				// by c / 2, so t = d lands exactly on b + c.
				case EasingFunction.Bounce:
					return t < d / 2 ? BounceEaseIn( t * 2, 0, c, d ) * .5 + b : BounceEaseOut( t * 2 - d, 0, c, d ) * .5 + c * .5 + b;

				case EasingFunction.Back:
					// Overshoot constant; the compound s *= 1.525 inside each branch widens it to
					// about 2.59 before it is used, which sizes the in-out overshoot.
					s = 1.70158;
					t /= d / 2;
					if ( t < 1 ) {
						return c / 2 * ( t * t * ( ( ( s *= ( 1.525 ) ) + 1 ) * t - s ) ) + b;
					} else {
						return c / 2 * ( ( t -= 2 ) * t * ( ( ( s *= ( 1.525 ) ) + 1 ) * t + s ) + 2 ) + b;
					}

				case EasingFunction.Elastic:
					// t is rescaled to 0..2 across the duration; the exact ends return b and b + c
					// directly, skipping the oscillation formula.
					if ( t == 0 ) return b;
					if ( ( t /= d / 2 ) == 2 ) return b + c;
					// p is the oscillation period, 0.45 of the duration, and s its quarter, which
					// phase-shifts the sine so both halves meet at the midpoint.
					p = d * ( .3 * 1.5 );
					a = c;
					s = p / 4;
					return t < 1 ?
						-.5 * ( a * Math.Pow( 2, 10 * ( t -= 1 ) ) * Math.Sin( ( t * d - s ) * ( 2 * Math.PI ) / p ) ) + b
						: a * Math.Pow( 2, -10 * ( t -= 1 ) ) * Math.Sin( ( t * d - s ) * ( 2 * Math.PI ) / p ) * .5 + c + b;

				case EasingFunction.LinearTween:
					return c * ts + b;

				case EasingFunction.EaseInQuad:
					t /= d;
					return c * t * t + b;

				case EasingFunction.EaseOutQuad:
					t /= d;
					return -c * t * ( t - 2 ) + b;

				// Like the other in-out curves, t is rescaled to 0..2: below 1 the ease-in half
				// covers c / 2, above it t is shifted back and the ease-out half covers the rest.
				case EasingFunction.EaseInOutQuad:
					if ( ( t /= d / 2 ) < 1 ) return c / 2 * t * t + b;
					--t;
					return -c / 2 * ( t * ( t - 2 ) - 1 ) + b;

				case EasingFunction.EaseInCubic:
					t /= d;
					return c * t * t * t + b;

				case EasingFunction.EaseOutCubic:
					t /= d;
					--t;
					return c * ( t * t * t + 1 ) + b;

				case EasingFunction.EaseInOutCubic:
					if ( ( t /= d / 2 ) < 1 ) return c / 2 * t * t * t + b;
					t -= 2;
					return c / 2 * ( t * t * t + 2 ) + b;

				case EasingFunction.EaseInQuart:
					t /= d;
					return c * t * t * t * t + b;

				case EasingFunction.EaseOutQuart:
					t /= d;
					t--;
					return -c * ( t * t * t * t - 1 ) + b;

				case EasingFunction.EaseInOutQuart:
					if ( ( t /= d / 2 ) < 1 ) return c / 2 * t * t * t * t + b;
					t -= 2;
					return -c / 2 * ( t * t * t * t - 2 ) + b;

				case EasingFunction.EaseInQuintic:
					t /= d;
					return c * t * t * t * t * t + b;

				case EasingFunction.EaseOutQuintic:
					t /= d;
					--t;
					return c * ( t * t * t * t * t + 1 ) + b;

				case EasingFunction.EaseInOutQuintic:
					if ( ( t /= d / 2 ) < 1 ) return c / 2 * t * t * t * t * t + b;
					t -= 2;
					return c / 2 * ( t * t * t * t * t + 2 ) + b;

				case EasingFunction.EaseInSine:
					return -c * Math.Cos( t / d * ( Math.PI / 2 ) ) + c + b;

				case EasingFunction.EaseOutSine:
					return c * Math.Sin( t / d * ( Math.PI / 2 ) ) + b;

				case EasingFunction.EaseInOutSine:
					return -c / 2 * ( Math.Cos( Math.PI * t / d ) - 1 ) + b;

				case EasingFunction.EaseInExpo:
					return c * Math.Pow( 2, 10 * ( t / d - 1 ) ) + b;

				case EasingFunction.EaseOutExpo:
					return c * ( -Math.Pow( 2, -10 * t / d ) + 1 ) + b;

				case EasingFunction.EaseInOutExpo:
					if ( ( t /= d / 2 ) < 1 ) return c / 2 * Math.Pow( 2, 10 * ( t - 1 ) ) + b;
					--t;
					return c / 2 * ( -Math.Pow( 2, -10 * t ) + 2 ) + b;

				case EasingFunction.EaseInCirc:
					t /= d;
					return -c * ( Math.Sqrt( 1 - t * t ) - 1 ) + b;

				case EasingFunction.EaseOutCirc:
					t /= d;
					--t;
					return c * Math.Sqrt( 1 - t * t ) + b;

				case EasingFunction.EaseInOutCirc:
					if ( ( t /= d / 2 ) < 1 ) return -c / 2 * ( Math.Sqrt( 1 - t * t ) - 1 ) + b;
					t -= 2;
					return c / 2 * ( Math.Sqrt( 1 - t * t ) + 1 ) + b;

				// This curve and the ones below ignore b and c and return a fraction of progress;
				// Reverse falls from 1 at t = 0 to 0 at t = d.
				case EasingFunction.Reverse:
					return 1 - ts;

				// A cosine rising from 0.5 to 1 plus a fresh random offset below 0.25, clamped to
				// 1; at ts = 0 the result lies in 0.5..0.75, at ts = 1 it is 1, and repeated calls
				// with the same t differ.
				case EasingFunction.Flicker:
					Random r = new Random();
					ts = -Math.Cos( ts * Math.PI ) / 4 + 0.75 + r.NextDouble() / 4.0;
					return ts > 1.0 ? 1.0 : ts;

				// The cosine's phase grows with ts squared, so the oscillation speeds up; at ts =
				// 1 the phase is 9π and the result is 1.
				case EasingFunction.Wobble:
					return -Math.Cos( ts * Math.PI * ( 9 * ts ) ) / 2 + 0.5;

				// A cosine damped by exp(-6 ts): 0 at ts = 0, and 1 at ts = 1 because cos(4.5π) is
				// 0.
				case EasingFunction.Spring:
					return 1 - ( Math.Cos( ts * 4.5 * Math.PI ) * Math.Exp( -ts * 6 ) );

				// Unlisted curves fall back to linear progress from 0 to 1, also ignoring b and c.
				default:
					return ts;
			}
		}

		/// <summary>
		/// Four parabolic arcs over normalized time, split at 1/2.75, 2/2.75 and 2.5/2.75; each
		/// later arc is lower, dipping to 0.75, 0.9375 and 0.984375 of c, and the last ends at
		/// exactly c when t = d. Example: t / d = 0.2 falls in the first arc and gives 7.5625 *
		/// 0.04 = 0.3025 of c.
		/// </summary>
		static double BounceEaseOut( double t, double b, double c, double d ) {
			if ( ( t /= d ) < ( 1 / 2.75 ) ) {
				return c * ( 7.5625 * t * t ) + b;
			} else if ( t < ( 2 / 2.75 ) ) {
				return c * ( 7.5625 * ( t -= ( 1.5 / 2.75 ) ) * t + .75 ) + b;
			} else if ( t < ( 2.5 / 2.75 ) ) {
				return c * ( 7.5625 * ( t -= ( 2.25 / 2.75 ) ) * t + .9375 ) + b;
			} else {
				return c * ( 7.5625 * ( t -= ( 2.625 / 2.75 ) ) * t + .984375 ) + b;
			}
		}

		/// <summary>
		/// Mirror image of BounceEaseOut in both time and value, so the bounces happen near the
		/// start instead of the end.
		/// </summary>
		static double BounceEaseIn( double t, double b, double c, double d ) {
			return c - BounceEaseOut( d - t, 0, c, d ) + b;
		}


		/// <summary>
		/// Lowers only the first character, using the current culture; null and empty strings come
		/// back unchanged, so "FillColor" becomes "fillColor".
		/// </summary>
		public static string ToLowerCamelCase( string source ) {
			if ( !string.IsNullOrEmpty( source ) && source.Length > 0 ) {
				return source[0].ToString().ToLower() + source.Substring( 1 );
			}
			return source;
		}


		/// <summary>
		/// Parses strings like rgba(255,0,0,0.5) by splitting on commas into exactly four parts;
		/// the red part drops the rgba( prefix and the alpha part its closing parenthesis. Alpha is
		/// a fraction read with the invariant culture and scaled with Math.Ceiling, so 0.5 gives
		/// 128. Any other format, a parse error or null input yields opaque black.
		/// </summary>
		public static Color GetColorFromHtml5CanvasColor( string htmlcolor ) {
			Color r = Color.Black;
			try {
				if ( htmlcolor.StartsWith( "rgba(" ) && htmlcolor.EndsWith( ")" ) ) {
					string[] strs = htmlcolor.Split( new char[] { ',' } );
					if ( strs.Length == 4 ) {
						byte rr = Convert.ToByte( strs[0].Substring( 5 ) );
						byte gg = Convert.ToByte( strs[1] );
						byte bb = Convert.ToByte( strs[2] );
						byte aa = (byte)Math.Ceiling( Convert.ToDouble( strs[3].Substring( 0, strs[3].Length - 1 ), CultureInfo.InvariantCulture ) * 255 );
						r = Color.FromArgb( aa, rr, gg, bb );
					}
				}
			}
			catch {
			}
			return r;
		}

		/// <summary>
		/// Channels are written as integers and alpha as A / 255 in the invariant culture, so
		/// opaque red gives rgba(255,0,0,1).
		/// </summary>
		public static string GetHtml5CanvasColor( Color color ) {
			return string.Format( CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", color.R, color.G, color.B, color.A / 255.0 );
		}


		/// <summary>
		/// Media subclasses take over the slots of the library's base shapes in place, keeping
		/// their indices and replacing their display names, and media-only shapes are appended
		/// after them. On a repeated call MediaImageShape is already registered, so it returns
		/// before changing anything, which also keeps events from being appended twice; without a
		/// registered PolylineShape nothing happens at all.
		/// </summary>
		public static void RegisterMediaShapes() {
			int index = Globals.GetShapeIndex( typeof( PolylineShape ) );
			if ( index < 0 ) return;
			if ( Globals.GetShapeIndex( typeof( MediaImageShape ) ) >= 0 ) return;	// media shapes already registered

			Globals.RegisteredShapes[index].Type = typeof( MediaPolylineShape );
			Globals.RegisteredShapes[index].Name = "Polyline";

			index = Globals.GetShapeIndex( typeof( PolygonShape ) );
			Globals.RegisteredShapes[index].Type = typeof( MediaPolygonShape );
			Globals.RegisteredShapes[index].Name = "Polygon";

			index = Globals.GetShapeIndex( typeof( RectangleShape ) );
			Globals.RegisteredShapes[index].Type = typeof( MediaRoundRectangleShape );
			Globals.RegisteredShapes[index].Name = "Rectangle";

			index = Globals.GetShapeIndex( typeof( ArcShape ) );
			Globals.RegisteredShapes[index].Type = typeof( MediaArcShape );
			Globals.RegisteredShapes[index].Name = "Arc";

			index = Globals.GetShapeIndex( typeof( EllipseShape ) );
			Globals.RegisteredShapes[index].Type = typeof( MediaEllipseShape );
			Globals.RegisteredShapes[index].Name = "Ellipse";

			index = Globals.GetShapeIndex( typeof( ImageShape ) );
			Globals.RegisteredShapes[index].Type = typeof( MediaImageShape );
			Globals.RegisteredShapes[index].Name = "Image";

			index = Globals.GetShapeIndex( typeof( SplineShape ) );
			Globals.RegisteredShapes[index].Type = typeof( MediaSplineShape );
			Globals.RegisteredShapes[index].Name = "Spline";

			index = Globals.GetShapeIndex( typeof( GroupShape ) );
			Globals.RegisteredShapes[index].Type = typeof( MediaGroupShape );
			Globals.RegisteredShapes[index].Name = "Group";

			index = Globals.GetShapeIndex( typeof( TextShape ) );
			Globals.RegisteredShapes[index].Type = typeof( MediaTextShape );
			Globals.RegisteredShapes[index].Name = "Text";

			Globals.RegisterShape( "AnimationPath", typeof( MediaAnimationPathShape ) );
			Globals.RegisterShape( "AnimatedGif", typeof( MediaAnimatedGifShape ) );
			Globals.RegisterShape( "TextEx", typeof( MediaTextExShape ) );
			Globals.RegisterShape( "AreaGuide", typeof( MediaAreaGuideShape ) );
			Globals.RegisterShape( "Video", typeof( MediaVideoShape ) );
			Globals.RegisterShape( "Triangle", typeof( MediaTriangleShape ) );
			Globals.RegisterShape( "Diamond", typeof( MediaDiamondShape ) );
			Globals.RegisterShape( "Arrow", typeof( MediaArrowShape ) );
			Globals.RegisterShape( "DoubleArrow", typeof( MediaDoubleArrowShape ) );
			Globals.RegisterShape( "RectCallout", typeof( MediaRectCalloutShape ) );
			Globals.RegisterShape( "RoundRectCallout", typeof( MediaRoundRectCalloutShape ) );
			Globals.RegisterShape( "DiagonalRoundRect", typeof( MediaDiagonalRoundRectShape ) );
			Globals.RegisterShape( "FourPointStar", typeof( MediaFourPointStarShape ) );
			Globals.RegisterShape( "FivePointStar", typeof( MediaFivePointStarShape ) );
			Globals.RegisterShape( "SixPointStar", typeof( MediaSixPointStarShape ) );
			Globals.RegisterShape( "PolygonGuide", typeof( MediaPolygonGuideShape ) );
			Globals.RegisterShape( "PolylineGuide", typeof( MediaPolylineGuideShape ) );
			Globals.RegisterShape( "ImageWarp", typeof( MediaImageWarpShape ) );
			Globals.RegisterShape( "VideoWarp", typeof( MediaVideoWarpShape ) );
			Globals.RegisterShape( "Animator", typeof( MediaAnimatorShape ) );
			Globals.RegisterShape( "Highlight", typeof( MediaHighlightShape ) );
			Globals.RegisterShape( "EllipseGuide", typeof( MediaEllipseGuideShape ) );
			Globals.RegisterShape( "ImageFilters", typeof( MediaImageFiltersShape ) );

			Globals.PolyReductionParams.Pixeles = 2;

			// Events are appended in call order, which fixes each event's index.
			RegisterShapeEvent( "Shape", "Move", typeof( EventMove ) );
			RegisterShapeEvent( "Shape", "Scale", typeof( EventScale ) );
			RegisterShapeEvent( "Shape", "Rotate", typeof( EventRotate ) );
			RegisterShapeEvent( "Shape", "Transform to Area Guide", typeof( EventTransformToAreaGuide ) );
			RegisterShapeEvent( "Shape", "Transform to Polygon Guide", typeof( EventTransformToPolygonGuide ) );
			RegisterShapeEvent( "Shape", "Show", typeof( EventShow ) );
			RegisterShapeEvent( "Shape", "Hide", typeof( EventHide ) );
			RegisterShapeEvent( "Shape", "Animate", typeof( EventAnimate ) );
			RegisterShapeEvent( "Shape", "Pixelate Image", typeof( EventImagePixelate ) );
			RegisterShapeEvent( "Shape", "Jitter Image", typeof( EventImageJitter ) );
			RegisterShapeEvent( "Shape", "Gaussian Blur", typeof( EventImageGaussianBlur ) );
			RegisterShapeEvent( "Shape", "Motion Blur", typeof( EventImageMotionBlur ) );
			RegisterShapeEvent( "Shape", "Play Sound", typeof( EventPlaySound ) );
			RegisterShapeEvent( "Shape", "Change Property", typeof( EventChangeProperty ) );
			RegisterShapeEvent( "Shape", "Bring to Front", typeof( EventBringToFront ) );
			RegisterShapeEvent( "Shape", "Send to Back", typeof( EventSendToBack ) );
			RegisterShapeEvent( "Shape", "Typewriter Text", typeof( EventTypewriterText ) );
			RegisterShapeEvent( "Shape", "Water Drops", typeof( EventWaterDrops ) );
			RegisterShapeEvent( "Shape", "Sphere", typeof( EventSphere ) );
			RegisterShapeEvent( "Shape", "Pixelate", typeof( EventPixelateAreaGuide ) );
			RegisterShapeEvent( "Shape", "Water", typeof( EventWater ) );

			RegisterShapeEvent( "Layer", "Show Layer", typeof( EventShowLayer ) );
			RegisterShapeEvent( "Layer", "Hide Layer", typeof( EventHideLayer ) );

			RegisterShapeEvent( "Window", "Zoom Sequence", typeof( EventZoomSequence ) );

			RegisterShapeEvent( "Particles", "Explode Image", typeof( EventExplodeImage ) );
			RegisterShapeEvent( "Particles", "Implode Image", typeof( EventImplodeImage ) );
			RegisterShapeEvent( "Particles", "Snow", typeof( EventParticleSnow ) );
			RegisterShapeEvent( "Particles", "Fireworks", typeof( EventParticleFireworks ) );
			RegisterShapeEvent( "Particles", "Spark", typeof( EventParticleSpark ) );
			RegisterShapeEvent( "Particles", "StarField", typeof( EventParticleStarField ) );
			RegisterShapeEvent( "Particles", "Custom Particles", typeof( EventCustomParticles ) );
			RegisterShapeEvent( "Particles", "Tween to Zone", typeof( EventParticleTweenToZone ) );
			RegisterShapeEvent( "Particles", "JS Particles", typeof( EventJsParticles ) );

			// These come last although they belong to earlier categories, so their indices follow
			// all previous entries and adding them left existing indices unchanged.
			RegisterShapeEvent( "Shape", "Move to Layer", typeof( EventMoveToLayer ) );
			RegisterShapeEvent( "Shape", "Clip Region", typeof( EventClipRegion ) );
			RegisterShapeEvent( "Shape", "Blur", typeof( EventBlurAreaGuide ) );
			RegisterShapeEvent( "Shape", "Image Filters", typeof( EventImageFilterPropertyValue ) );
			RegisterShapeEvent( "Particles", "Fountain", typeof( EventParticleFountain ) );
		}

		public static void RegisterShapeEvent( string category, string caption, Type type ) {
			RegisteredShapeEvents.Add( new RegisteredEventInfo( category, caption, type ) );
		}

		/// <summary>
		/// Linear search by exact Type equality; returns the first matching position, or -1 when
		/// the type was never registered.
		/// </summary>
		public static int GetShapeEventIndex( Type type ) {
			for ( int i = 0; i < RegisteredShapeEvents.Count; i++ ) if ( RegisteredShapeEvents[i].Type.Equals( type ) ) return i;
			return -1;
		}

		/// <summary>
		/// Same search as GetShapeEventIndex, returning the caption or an empty string for an
		/// unknown type.
		/// </summary>
		public static string GetShapeEventCaption( Type type ) {
			for ( int i = 0; i < RegisteredShapeEvents.Count; i++ ) if ( RegisteredShapeEvents[i].Type.Equals( type ) ) return RegisteredShapeEvents[i].Caption;
			return string.Empty;
		}

		/// <summary>
		/// The type needs a public constructor taking a Layer and an int, since Activator passes
		/// exactly these two arguments; the result must derive from EventBase or the cast throws.
		/// </summary>
		public static EventBase CreateEventInstance( Type type, Layer layer, int oid ) {
			return (EventBase)Activator.CreateInstance( type, layer, oid );
		}

		/// <summary>
		/// An out-of-range index, such as the -1 that GetShapeEventIndex returns for an unknown
		/// type, yields null instead of throwing.
		/// </summary>
		public static EventBase CreateShapeEventInstance( int ea, Layer layer, int oid ) {
			return ( ea > -1 && ea < RegisteredShapeEvents.Count ) ? CreateEventInstance( RegisteredShapeEvents[ea].Type, layer, oid ) : null;
		}
	}
}
