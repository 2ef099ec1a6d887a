/*
 * Holds the settings for a procedural highlight made of rays, spokes, bands, rings and discs,
 * saves and loads them as a fixed binary record, and renders the chosen shape into a bitmap.
 * ApplyFilter maps Position to a centre point and sizes three radii from OverallSize and the image
 * dimensions. It then visits every pixel once, rotating and stretching the pixel's offset into (u,
 * v) coordinates and an elliptical distance. A switch on Type stacks colour layers built from
 * SecondaryColor, Tint and, for Saturn, PrimaryColor, and each layer fades with distance across
 * its radius. The result is mixed with the source pixel by Transparency and written back only
 * where it differs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using VideoTimeline.MediaDraw;

namespace VideoTimeline.ImageFilter;

/// <summary>
/// ApplyFilter reads these properties at the start of each call, so a change made between calls
/// affects only the next render; nothing derived from them is kept between calls.
/// </summary>
public class HighlightParams : ImageFilterParams
{
	/// <summary>
	/// Picks the case of the switch in ApplyFilter. Saturn also halves the size unit before the
	/// radii are derived from it.
	/// </summary>
	private TypeOfHighlight type;

	/// <summary>
	/// Read only by the Saturn case, which uses it for the ring colour and as the colour at the
	/// planet disc's rim.
	/// </summary>
	private Color primaryColor;

	/// <summary>
	/// Colour at the centre of most layers. Its alpha is always used as the tint alpha, and its RGB
	/// replaces the tint when Tint is Black.
	/// </summary>
	private Color secondaryColor;

	/// <summary>
	/// Colour that most layers fade toward with distance. Its alpha is never read; the alpha comes
	/// from SecondaryColor instead.
	/// </summary>
	private Color tint;

	/// <summary>
	/// Final strength of the effect. At 255 the computed colour fully replaces a pixel, at 0 the
	/// image is left unchanged, and 128 mixes about half and half.
	/// </summary>
	private byte transparency;

	/// <summary>
	/// A fraction of a half turn: ApplyFilter multiplies it by pi, so the range -1 to 1 covers -180
	/// to 180 degrees of rotation.
	/// </summary>
	private double angle;

	/// <summary>
	/// Squashes distance along the two rotated axes: u is weighted by 1 + WideEllipse and v by 1 -
	/// WideEllipse. The value 0 gives circles, and the sign picks which axis is stretched.
	/// </summary>
	private double wideEllipse;

	/// <summary>
	/// Multiplier of the size unit. The inner radius is InnerRadius * unit, with no extra factor.
	/// </summary>
	private double innerRadius;

	/// <summary>
	/// Multiplier of the size unit. The middle radius doubles it, so a value of 2 with unit 11
	/// gives 44 px.
	/// </summary>
	private double middleRadius;

	/// <summary>
	/// Multiplier of the size unit. The outer radius triples it, so a value of 2 with unit 11 gives
	/// 66 px.
	/// </summary>
	private double outerRadius;

	/// <summary>
	/// Pixel half-thickness of straight bands, and a scale factor for the angular width of rays and
	/// arms in every shape.
	/// </summary>
	private double overallLineWidth;

	/// <summary>
	/// Scales the size unit as a percentage of the average image side: unit = (width + height) / 2
	/// * OverallSize / 100.
	/// </summary>
	private double overallSize;

	public TypeOfHighlight Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	[FilterProperty]
	public Color PrimaryColor
	{
		get
		{
			return primaryColor;
		}
		set
		{
			primaryColor = value;
		}
	}

	[FilterProperty]
	public Color SecondaryColor
	{
		get
		{
			return secondaryColor;
		}
		set
		{
			secondaryColor = value;
		}
	}

	[FilterProperty]
	public Color Tint
	{
		get
		{
			return tint;
		}
		set
		{
			tint = value;
		}
	}

	[FilterProperty]
	[FilterRange(0.0, 255.0, 1.0, false)]
	public byte Transparency
	{
		get
		{
			return transparency;
		}
		set
		{
			transparency = value;
		}
	}

	[FilterRange(-1.0, 1.0, 0.1, true)]
	[FilterProperty]
	public double Angle
	{
		get
		{
			return angle;
		}
		set
		{
			angle = value;
		}
	}

	[FilterProperty]
	[FilterRange(-1.0, 1.0, 0.1, true)]
	public double WideEllipse
	{
		get
		{
			return wideEllipse;
		}
		set
		{
			wideEllipse = value;
		}
	}

	[FilterRange(0.0, 20.0, 1.0, true)]
	[FilterProperty]
	public double InnerRadius
	{
		get
		{
			return innerRadius;
		}
		set
		{
			innerRadius = value;
		}
	}

	[FilterProperty]
	[FilterRange(0.0, 20.0, 1.0, true)]
	public double MiddleRadius
	{
		get
		{
			return middleRadius;
		}
		set
		{
			middleRadius = value;
		}
	}

	[FilterRange(0.0, 20.0, 1.0, true)]
	[FilterProperty]
	public double OuterRadius
	{
		get
		{
			return outerRadius;
		}
		set
		{
			outerRadius = value;
		}
	}

	[FilterProperty]
	[FilterRange(0.0, 20.0, 1.0, true)]
	public double OverallLineWidth
	{
		get
		{
			return overallLineWidth;
		}
		set
		{
			overallLineWidth = value;
		}
	}

	[FilterRange(0.0, 20.0, 1.0, true)]
	[FilterProperty]
	public double OverallSize
	{
		get
		{
			return overallSize;
		}
		set
		{
			overallSize = value;
		}
	}

	/// <summary>
	/// With these defaults on a 640x480 image, a centred WaterGlint is drawn at full strength with
	/// radii of 22, 44 and 66 px.
	/// </summary>
	public HighlightParams()
	{
		Type = TypeOfHighlight.WaterGlint;
		PrimaryColor = Color.Black;
		SecondaryColor = Color.White;
		Tint = Color.Blue;
		Angle = 0.0;
		WideEllipse = 0.0;
		InnerRadius = 2.0;
		MiddleRadius = 2.0;
		OuterRadius = 2.0;
		OverallLineWidth = 2.0;
		OverallSize = 2.0;
		// 255 makes opacity 1.0 in ApplyFilter, so the first render replaces the shape pixels
		// outright instead of partly blending them.
		Transparency = byte.MaxValue;
	}

	protected override ImageFilterType GetFilterType()
	{
		return ImageFilterType.Highlight;
	}

	/// <summary>
	/// Fields must be read in exactly the order SaveToStream writes them, after the base class's
	/// own data, or every later value is misread.
	/// </summary>
	public override void LoadFromStream(BinaryReader reader)
	{
		base.LoadFromStream(reader);
		// The record version is read only to move past it; nothing here branches on its value.
		_ = reader.ReadInt16();
		// The stored byte is cast straight to the enum. A value with no matching case draws
		// nothing, because ApplyFilter's switch then leaves every pixel as it was.
		Type = (TypeOfHighlight)reader.ReadByte();
		// Colours are stored as packed 32-bit ARGB integers, so alpha travels with them.
		PrimaryColor = Color.FromArgb(reader.ReadInt32());
		SecondaryColor = Color.FromArgb(reader.ReadInt32());
		Tint = Color.FromArgb(reader.ReadInt32());
		Transparency = reader.ReadByte();
		Angle = reader.ReadDouble();
		WideEllipse = reader.ReadDouble();
		InnerRadius = reader.ReadDouble();
		MiddleRadius = reader.ReadDouble();
		OuterRadius = reader.ReadDouble();
		OverallLineWidth = reader.ReadDouble();
		OverallSize = reader.ReadDouble();
	}

	/// <summary>
	/// Writes the base data, a version number, then the fields in the order LoadFromStream expects:
	/// type byte, three ARGB colours, transparency byte and seven doubles.
	/// </summary>
	public override void SaveToStream(BinaryWriter writer)
	{
		base.SaveToStream(writer);
		// Written as a two-byte short, which LoadFromStream reads back with ReadInt16 and
		// discards.
		short version = 100;
		writer.Write(version);
		// Type is stored in one byte, so every enum value that has to survive a save must fit in 0
		// to 255.
		byte typeValue = (byte)Type;
		writer.Write(typeValue);
		writer.Write(PrimaryColor.ToArgb());
		writer.Write(SecondaryColor.ToArgb());
		writer.Write(Tint.ToArgb());
		writer.Write(Transparency);
		writer.Write(Angle);
		writer.Write(WideEllipse);
		writer.Write(InnerRadius);
		writer.Write(MiddleRadius);
		writer.Write(OuterRadius);
		writer.Write(OverallLineWidth);
		writer.Write(OverallSize);
	}

	/// <summary>
	/// Draws the chosen shape into bitmap, first replacing it with a 32-bit ARGB copy when its format
	/// differs, and returns that instance. Each type stacks
	/// layers in a fixed order. A layer that reads outB blends over the layers before it, and one
	/// that reads blue blends over the original pixel. Reordering layers therefore changes the
	/// image.
	/// </summary>
	public unsafe override Bitmap ApplyFilter(ref Bitmap bitmap)
	{
		// The full-image rectangle drives both the loops and the Position mapping; the effect is
		// never limited to a sub-region.
		Rectangle rectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
		// The pointer code assumes four bytes per pixel. A bitmap in any other format is replaced
		// by a 32-bit ARGB copy, and because the parameter is by ref, the caller's variable then
		// refers to the copy.
		if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
		{
			bitmap = bitmap.Clone(rectangle, PixelFormat.Format32bppArgb);
		}
		// Locking gives a raw pointer to the pixel buffer for in-place reads and writes. The lock
		// is held until the finally block, even if drawing throws.
		BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
		// The current cursor is saved so that the finally block can restore it after the wait
		// cursor shown during the pixel loop.
		Cursor current = Cursor.Current;
		Cursor.Current = Cursors.WaitCursor;
		try
		{
			int stride = bitmapData.Stride;
			byte* pixel = (byte*)(void*)bitmapData.Scan0;
			// Bytes left at the end of each row after width * 4. Adding it after each row moves
			// the pointer to the start of the next one.
			int rowPadding = stride - bitmap.Width * 4;
			Rectangle area = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			// Tint channels are copied into ints once, so the per-pixel math avoids repeated
			// property reads.
			int tintB = Tint.B;
			int tintG = Tint.G;
			int tintR = Tint.R;
			// Tint alpha always comes from SecondaryColor, never from Tint.
			int tintA = SecondaryColor.A;
			// When Tint equals Color.Black, the secondary RGB is used as the tint, so layers fade
			// from the secondary colour to itself instead of toward black.
			if (Tint == Color.Black)
			{
				tintB = SecondaryColor.B;
				tintG = SecondaryColor.G;
				tintR = SecondaryColor.R;
			}
			int secondB = SecondaryColor.B;
			int secondG = SecondaryColor.G;
			int secondR = SecondaryColor.R;
			int secondA = SecondaryColor.A;
			int primaryB = PrimaryColor.B;
			int primaryG = PrimaryColor.G;
			int primaryR = PrimaryColor.R;
			int primaryA = PrimaryColor.A;
			// Transparency as a 0 to 1 weight; 255 gives 1.0 and 0 gives 0.0. It and its
			// complement weight the final write-back.
			double opacity = Transparency / 255.0;
			double inverseOpacity = 1.0 - opacity;
			// Angle constants are computed once per call. Each is reused by one or more shapes to
			// place rays and arms.
			double twoPi = 6.28318530717959;
			double pi = 3.14159265358979;
			double thirdTurn = twoPi / 3.0;
			double halfPi = pi / 2.0;
			double quarterPi = pi / 4.0;
			double twoThirdTurns = 2.0 * thirdTurn;
			double thirdPi = pi / 3.0;
			double sixthPi = pi / 6.0;
			double thirtySixthPi = pi / 36.0;
			// Slopes of lines at 60 and 30 degrees, used by the SeaUrchin and OddOrb spoke tests
			// of the form v = slope * u.
			double tanThirdPi = Math.Tan(thirdPi);
			double tanSixthPi = Math.Tan(sixthPi);
			double fifthTurn = twoPi / 5.0;
			double tenthPi = pi / 10.0;
			int areaHeight = area.Bottom - area.Top;
			int areaWidth = area.Right - area.Left;
			// Angle in radians. With Angle = 0.5 this gives pi/2, a quarter-turn rotation of the
			// whole shape.
			double angleRadians = Angle * pi;
			double sinAngle = Math.Sin(angleRadians);
			// sinComplement equals cos(angle) and cosComplement equals sin(angle), so u and v
			// below form a standard 2D rotation.
			double sinComplement = Math.Sin(halfPi - angleRadians);
			double cosAngle = Math.Cos(angleRadians);
			double cosComplement = Math.Cos(halfPi - angleRadians);
			Point position = Position;
			// Maps Position.X into roughly -1 to 1 across the width. For a 640 px image, X = 0
			// gives -1 and X = 320 gives about 0.
			double relativeX = ((double)position.X / (double)(rectangle.Right - rectangle.Left + 1) - 0.5) * 2.0;
			double relativeY = ((double)position.Y / (double)(rectangle.Bottom - rectangle.Top + 1) - 0.5) * 2.0;
			// Half the width (integer division) times the relative position gives the shift from
			// the image centre. X = 0 gives -320, which puts the centre at the left edge.
			double offsetX = areaWidth / 2 * relativeX;
			double offsetY = areaHeight / 2 * relativeY;
			// Base length in pixels for every radius. For 640x480 and OverallSize 2, (640 + 480) *
			// 2 / 200 = 11.2, truncated to 11.
			int unit = (int)((areaWidth + areaHeight) * OverallSize / 200.0);
			// Saturn is drawn at half scale, so with the numbers above its unit drops from 11 to
			// 5.
			if (Type == TypeOfHighlight.Saturn)
			{
				unit /= 2;
			}
			// Weights for the elliptical distance. For WideEllipse 0.5, u counts 1.5 times and v
			// 0.5 times, so equal distances reach farther along v.
			double stretchMajor = 1.0 + WideEllipse;
			double stretchMinor = 1.0 - WideEllipse;
			// Inner, middle and outer radii use 1, 2 and 3 times their multiplier times the unit.
			// Defaults with unit 11 give 22, 44 and 66 px.
			int innerR = (int)(InnerRadius * unit);
			int middleR = (int)(MiddleRadius * unit * 2.0);
			int outerR = (int)(OuterRadius * unit * 3.0);
			double lineWidth = OverallLineWidth;
			double halfLine = lineWidth / 2.0;
			// Pixel where the shape is centred. It may lie outside the bitmap, in which case only
			// part of the shape is drawn.
			int centerX = (int)(area.Left + areaWidth / 2 + offsetX);
			int centerY = (int)(area.Top + areaHeight / 2 + offsetY);
			// Each pixel is processed once, in row order, reading from and writing to the same
			// buffer.
			for (int y = rectangle.Top; y < rectangle.Bottom; y++)
			{
				for (int x = rectangle.Left; x < rectangle.Right; x++)
				{
					// Format32bppArgb stores each pixel in memory as blue, green, red, alpha.
					// These originals are kept so that a layer can blend against them.
					int blue = *pixel;
					int green = pixel[1];
					int red = pixel[2];
					int alpha = pixel[3];
					// out* start as the original pixel; each layer that fires overwrites them.
					int outB = blue;
					int outG = green;
					int outR = red;
					int outA = alpha;
					int dx = x - centerX;
					// Negated so that v grows upward on screen instead of downward.
					int dy = -(y - centerY);
					// Rotates the offset by the Angle: u = dx cos - dy sin and v = dx sin + dy
					// cos. Every shape is then drawn in this rotated frame.
					int u = (int)(dx * cosAngle + -dy * cosComplement);
					int v = (int)(dx * sinAngle + dy * sinComplement);
					// Elliptical distance, truncated to an int. Ring tests, modulo tests and
					// radius comparisons therefore step in whole pixels.
					int distance = (int)Math.Sqrt(u * u * stretchMajor + v * v * stretchMinor);
					// Circular distance for the Saturn planet disc. Both branches weight u and v
					// by 1 - |WideEllipse|, so the disc stays round but grows as the stretch
					// increases; at |WideEllipse| = 1 it becomes 0 everywhere.
					int coreDistance = (int)Math.Sqrt(u * u * stretchMajor + v * v * stretchMajor);
					if (WideEllipse >= 0.0)
					{
						coreDistance = (int)Math.Sqrt(u * u * stretchMinor + v * v * stretchMinor);
					}
					// Distance as a fraction of the inner radius; the 0.1 keeps the divisor above
					// zero when innerR is 0. With distance 11 and innerR 22 it is about 0.5.
					double innerRatio = distance / (innerR + 0.1);
					// Three sine waves offset by a third of a turn cycle once per inner radius of
					// distance. They act as per-channel weights from -1 to 1, giving banded
					// colour. Because weights below 0 push results past the end colours, the final
					// write clamps.
					double waveB = Math.Sin(innerRatio * twoPi + twoThirdTurns);
					double waveG = Math.Sin(innerRatio * twoPi + thirdTurn);
					double waveR = Math.Sin(innerRatio * twoPi + twoPi);
					// Reaches 1 at a third of the inner radius; used only by the SixWayMist centre
					// disc.
					double innerRatio3 = distance * 3.0 / (innerR + 0.1);
					double middleRatio = distance / (middleR + 0.1);
					double outerRatio = distance / (outerR + 0.1);
					// Slopes of the pixel direction in the rotated frame. When u or v is 0 the
					// division yields infinity or NaN, and any comparison with NaN is false.
					double slope = (double)v / (double)u;
					double inverseSlope = (double)u / (double)v;
					// Each case stacks layers in a fixed order. A type with no case here leaves
					// out* unchanged, so no pixel is written.
					switch (Type)
					{
					// Layers: 29 rays inside innerR, diagonal bands inside middleR, axis bands
					// inside outerR, then a small disc, each later layer drawn over earlier ones.
					case TypeOfHighlight.WaterGlint:
					{
						if (distance <= innerR)
						{
							// Angular half-width of each ray. With lineWidth 2 this is pi/360,
							// half a degree.
							double rayHalfWidth = lineWidth * pi / 720.0;
							int rayCount = 29;
							double rayStep = twoPi / rayCount;
							for (int ray = 0; ray < rayCount; ray++)
							{
								// Tan repeats every pi, so each test matches a line through the
								// centre in both directions. The inverseSlope test also catches
								// the angle mirrored about 45 degrees, which keeps rays near
								// vertical from vanishing.
								if ((slope >= Math.Tan(ray * rayStep - rayHalfWidth) && slope <= Math.Tan(ray * rayStep + rayHalfWidth)) || (inverseSlope >= Math.Tan(ray * rayStep - rayHalfWidth) && inverseSlope <= Math.Tan(ray * rayStep + rayHalfWidth)))
								{
									// Two-step blend: the colour runs from secondary toward tint
									// as innerRatio grows, then toward the original pixel. At
									// innerRatio 0 the pixel is pure secondary and at 1 it is the
									// original.
									int mixB = (int)(secondB * (1.0 - innerRatio) + tintB * innerRatio);
									int mixG = (int)(secondG * (1.0 - innerRatio) + tintG * innerRatio);
									int mixR = (int)(secondR * (1.0 - innerRatio) + tintR * innerRatio);
									int mixA = (int)(secondA * (1.0 - innerRatio) + tintA * innerRatio);
									outB = (int)(mixB * (1.0 - innerRatio) + blue * innerRatio);
									outG = (int)(mixG * (1.0 - innerRatio) + green * innerRatio);
									outR = (int)(mixR * (1.0 - innerRatio) + red * innerRatio);
									outA = (int)(mixA * (1.0 - innerRatio) + alpha * innerRatio);
								}
							}
						}
						// Wide tint bands along the diagonals u = v and u = -v, blended over the
						// result so far. Weight 1 - middleRatio makes them fade out at middleR.
						if (distance <= middleR && ((u <= v + lineWidth && u >= v - lineWidth) || (v <= u + lineWidth && v >= u - lineWidth) || (u <= -v - lineWidth && u > -v + lineWidth) || (v <= -u + lineWidth && v >= -u - lineWidth)))
						{
							outB = (int)(tintB * (1.0 - middleRatio) + outB * middleRatio);
							outG = (int)(tintG * (1.0 - middleRatio) + outG * middleRatio);
							outR = (int)(tintR * (1.0 - middleRatio) + outR * middleRatio);
							outA = (int)(tintA * (1.0 - middleRatio) + outA * middleRatio);
						}
						// A narrower secondary-colour core (half the line width) on top of the
						// tint diagonals, giving a light centre line within each band.
						if (distance <= middleR && ((u <= v + halfLine && u >= v - halfLine) || (v <= u + halfLine && v >= u - halfLine) || (u <= -v - halfLine && u > -v + lineWidth) || (v <= -u + halfLine && v >= -u - halfLine)))
						{
							outB = (int)(secondB * (1.0 - middleRatio) + outB * middleRatio);
							outG = (int)(secondG * (1.0 - middleRatio) + outG * middleRatio);
							outR = (int)(secondR * (1.0 - middleRatio) + outR * middleRatio);
							outA = (int)(secondA * (1.0 - middleRatio) + outA * middleRatio);
						}
						// Tint bands along the rotated axes u = 0 and v = 0, reaching the outer
						// radius.
						if (distance <= outerR && ((u <= lineWidth && u >= -lineWidth) || (v <= lineWidth && v > -lineWidth)))
						{
							outB = (int)(tintB * (1.0 - outerRatio) + outB * outerRatio);
							outG = (int)(tintG * (1.0 - outerRatio) + outG * outerRatio);
							outR = (int)(tintR * (1.0 - outerRatio) + outR * outerRatio);
							outA = (int)(tintA * (1.0 - outerRatio) + outA * outerRatio);
						}
						// Secondary-colour centre lines for the axis bands, drawn last among the
						// bands so they sit on top.
						if (distance <= outerR && ((u <= halfLine && u >= -halfLine) || (v <= halfLine && v > -halfLine)))
						{
							outB = (int)(secondB * (1.0 - outerRatio) + outB * outerRatio);
							outG = (int)(secondG * (1.0 - outerRatio) + outG * outerRatio);
							outR = (int)(secondR * (1.0 - outerRatio) + outR * outerRatio);
							outA = (int)(secondA * (1.0 - outerRatio) + outA * outerRatio);
						}
						// Disc of radius 2 * lineWidth (4 px with the default) blended over
						// everything before it, brightening the exact centre.
						if (distance <= lineWidth * 2.0)
						{
							int mixB = (int)(secondB * (1.0 - innerRatio) + tintB * innerRatio);
							int mixG = (int)(secondG * (1.0 - innerRatio) + tintG * innerRatio);
							int mixR = (int)(secondR * (1.0 - innerRatio) + tintR * innerRatio);
							int mixA = (int)(secondA * (1.0 - innerRatio) + tintA * innerRatio);
							outB = (int)(mixB * (1.0 - innerRatio) + outB * innerRatio);
							outG = (int)(mixG * (1.0 - innerRatio) + outG * innerRatio);
							outR = (int)(mixR * (1.0 - innerRatio) + outR * innerRatio);
							outA = (int)(mixA * (1.0 - innerRatio) + outA * innerRatio);
						}
						break;
					}
					// Layers: rainbow rays inside innerR, faint rainbow rays in the ring between
					// middleR and outerR, diagonal and axis bands, and a centre disc. Unlike
					// WaterGlint, most layers blend against the original pixel and so replace
					// earlier layers where they overlap.
					case TypeOfHighlight.RainbowFlare:
					{
						// Midline of the ring band. With 44 and 66 this is 55, and ringRatio
						// reaches about 1 there.
						int ringRadius = (middleR + outerR) / 2;
						double ringRatio = (double)distance / (double)ringRadius + 0.001;
						if (distance <= innerR)
						{
							int rayCount = 11;
							double rayStep = twoPi / rayCount;
							double rayHalfWidth = lineWidth * pi / 360.0;
							for (int ray = 0; ray < rayCount; ray++)
							{
								if ((slope >= Math.Tan(ray * rayStep - rayHalfWidth) && slope <= Math.Tan(ray * rayStep + rayHalfWidth)) || (inverseSlope >= Math.Tan(ray * rayStep - rayHalfWidth) && inverseSlope <= Math.Tan(ray * rayStep + rayHalfWidth)))
								{
									// Hue from sine waves of distance, scaled to plus or minus 128
									// around the tint channel. Values can leave 0 to 255 before
									// the final clamp.
									int hueB = (int)(Math.Sin(innerRatio * twoPi + thirdTurn) * 128.0) + tintB;
									int hueG = (int)(Math.Sin(innerRatio * twoPi + 0.0) * 128.0) + tintG;
									int hueR = (int)(Math.Sin(innerRatio * twoPi + twoThirdTurns) * 128.0) + tintR;
									int mixB = (int)(secondB * (1.0 - innerRatio) + hueB * innerRatio);
									int mixG = (int)(secondG * (1.0 - innerRatio) + hueG * innerRatio);
									int mixR = (int)(secondR * (1.0 - innerRatio) + hueR * innerRatio);
									int mixA = secondA;
									outB = (int)(mixB * (1.0 - innerRatio) + blue * innerRatio);
									outG = (int)(mixG * (1.0 - innerRatio) + green * innerRatio);
									outR = (int)(mixR * (1.0 - innerRatio) + red * innerRatio);
									outA = (int)(mixA * (1.0 - innerRatio) + alpha * innerRatio);
								}
							}
						}
						// The ring band lies between the middle and outer radius. It holds 19 rays
						// whose width is a quarter of the inner rays' width for the same
						// lineWidth.
						if (distance <= outerR && distance >= middleR)
						{
							int rayCount = 19;
							double rayStep = twoPi / rayCount;
							double rayHalfWidth = lineWidth * halfPi / 720.0;
							int ringWidth = outerR - middleR;
							// Cosine bell across the band: 1 on the midline and 0 at both edges.
							// With middleR 44 and outerR 66, distance 55 gives 1 and distance 44
							// gives cos(-pi/2) = 0.
							double fade = Math.Cos((double)(distance - middleR - ringWidth / 2) / (double)ringWidth * pi);
							double inverseFade = 1.0 - fade;
							for (int ray = 0; ray < rayCount; ray++)
							{
								if ((slope >= Math.Tan(ray * rayStep - rayHalfWidth) && slope <= Math.Tan(ray * rayStep + rayHalfWidth)) || (inverseSlope >= Math.Tan(ray * rayStep - rayHalfWidth) && inverseSlope <= Math.Tan(ray * rayStep + rayHalfWidth)))
								{
									int hueB = (int)(Math.Sin(innerRatio * twoPi + thirdTurn) * 128.0) + tintB;
									int hueG = (int)(Math.Sin(innerRatio * twoPi + 0.0) * 128.0) + tintG;
									int hueR = (int)(Math.Sin(innerRatio * twoPi + twoThirdTurns) * 128.0) + tintR;
									int mixB = (int)(secondB * (1.0 - middleRatio) + hueB * middleRatio);
									int mixG = (int)(secondG * (1.0 - middleRatio) + hueG * middleRatio);
									int mixR = (int)(secondR * (1.0 - middleRatio) + hueR * middleRatio);
									int mixA = secondA;
									// Only one sixth of the faded colour is added to five sixths
									// of the original, so these rays stay faint. Integer division
									// floors the five-sixths part.
									outB = (int)((mixB * fade + blue * inverseFade) / 6.0) + blue * 5 / 6;
									outG = (int)((mixG * fade + green * inverseFade) / 6.0) + green * 5 / 6;
									outR = (int)((mixR * fade + red * inverseFade) / 6.0) + red * 5 / 6;
									outA = (int)((mixA * fade + alpha * inverseFade) / 6.0) + alpha * 5 / 6;
								}
							}
						}
						// Diagonal bands blended directly against the original pixel, so where
						// they cross the rays they overwrite rather than build on them.
						if (distance <= middleR && ((u <= v + lineWidth && u >= v - lineWidth) || (v <= u + lineWidth && v >= u - lineWidth) || (u <= -v - lineWidth && u > -v + lineWidth) || (v <= -u + lineWidth && v >= -u - lineWidth)))
						{
							int mixB = (int)(secondB * (1.0 - middleRatio) + tintB * middleRatio);
							int mixG = (int)(secondG * (1.0 - middleRatio) + tintG * middleRatio);
							int mixR = (int)(secondR * (1.0 - middleRatio) + tintR * middleRatio);
							int mixA = (int)(secondA * (1.0 - middleRatio) + tintA * middleRatio);
							outB = (int)(mixB * (1.0 - middleRatio) + blue * middleRatio);
							outG = (int)(mixG * (1.0 - middleRatio) + green * middleRatio);
							outR = (int)(mixR * (1.0 - middleRatio) + red * middleRatio);
							outA = (int)(mixA * (1.0 - middleRatio) + alpha * middleRatio);
						}
						// Axis bands out to outerR, again blended against the original pixel.
						if (distance <= outerR && ((u <= lineWidth && u >= -lineWidth) || (v <= lineWidth && v >= -lineWidth) || (u <= -lineWidth && u >= lineWidth) || (v <= lineWidth && v >= -lineWidth)))
						{
							int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
							int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
							int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
							int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
							outB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
							outG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
							outR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
							outA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
						}
						// Disc of radius 3.5 * lineWidth (7 px for the default). It ignores the
						// original pixel entirely, going from secondary at the centre toward tint
						// as ringRatio grows.
						if (distance <= halfLine * 5.0 + lineWidth)
						{
							outB = (int)(secondB * (1.0 - ringRatio) + tintB * ringRatio);
							outG = (int)(secondG * (1.0 - ringRatio) + tintG * ringRatio);
							outR = (int)(secondR * (1.0 - ringRatio) + tintR * ringRatio);
							outA = (int)(secondA * (1.0 - ringRatio) + tintA * ringRatio);
						}
						break;
					}
					// Layers: a soft disc to outerR, 11 rays inside middleR, 11 offset rays inside
					// half of middleR, and a core inside half of innerR. Every layer mixes colours
					// by outerRatio.
					case TypeOfHighlight.FalseSun:
					{
						// innerR / 2 is integer division, so for innerR 22 the core radius is 11
						// and coreRatio hits 1 at its rim.
						double coreRatio = (double)distance / (double)(innerR / 2);
						// Soft glow over the whole outer radius, fading from the secondary/tint
						// mix to the original at outerR.
						if (distance <= outerR)
						{
							int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
							int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
							int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
							int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
							outB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
							outG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
							outR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
							outA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
						}
						// Each ray recomputes the glow value from the original pixel and pushes it
						// further toward the colour mix by 1 - middleRatio, so rays read as
						// brighter streaks within the glow.
						if (distance <= middleR)
						{
							int rayCount = 11;
							double rayStep = twoPi / rayCount;
							double rayHalfWidth = lineWidth * pi / 720.0;
							for (int ray = 0; ray < rayCount; ray++)
							{
								if ((slope >= Math.Tan(ray * rayStep - rayHalfWidth) && slope <= Math.Tan(ray * rayStep + rayHalfWidth)) || (inverseSlope >= Math.Tan(ray * rayStep - rayHalfWidth) && inverseSlope <= Math.Tan(ray * rayStep + rayHalfWidth)))
								{
									int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
									int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
									int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
									int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
									int layerB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
									int layerG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
									int layerR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
									int layerA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
									outB = (int)(mixB * (1.0 - middleRatio) + layerB * middleRatio);
									outG = (int)(mixG * (1.0 - middleRatio) + layerG * middleRatio);
									outR = (int)(mixR * (1.0 - middleRatio) + layerR * middleRatio);
									outA = (int)(mixA * (1.0 - middleRatio) + layerA * middleRatio);
								}
							}
						}
						// A second ray set inside half the middle radius. The slope test is
						// shifted by +pi/44 and the inverse-slope test by -pi/44, so these rays
						// fall between the first set.
						if (distance <= middleR / 2)
						{
							int rayCount = 11;
							double rayOffset = pi / (rayCount * 4);
							double rayHalfWidth = lineWidth * pi / 360.0;
							double rayStep = twoPi / rayCount;
							for (int ray = 0; ray < rayCount; ray++)
							{
								if ((slope >= Math.Tan(ray * rayStep + rayOffset - rayHalfWidth) && slope <= Math.Tan(ray * rayStep + rayOffset + rayHalfWidth)) || (inverseSlope >= Math.Tan(ray * rayStep - rayOffset - rayHalfWidth) && inverseSlope <= Math.Tan(ray * rayStep - rayOffset + rayHalfWidth)))
								{
									int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
									int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
									int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
									int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
									int layerB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
									int layerG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
									int layerR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
									int layerA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
									outB = (int)(mixB * (1.0 - middleRatio) + layerB * middleRatio);
									outG = (int)(mixG * (1.0 - middleRatio) + layerG * middleRatio);
									outR = (int)(mixR * (1.0 - middleRatio) + layerR * middleRatio);
									outA = (int)(mixA * (1.0 - middleRatio) + layerA * middleRatio);
								}
							}
						}
						// Core disc blended over the accumulated result: the glow mix is applied
						// again by outerRatio, then pulled toward pure mix as coreRatio falls to 0
						// at the centre.
						if (distance <= innerR / 2)
						{
							int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
							int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
							int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
							int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
							int layerB = (int)(mixB * (1.0 - outerRatio) + outB * outerRatio);
							int layerG = (int)(mixG * (1.0 - outerRatio) + outG * outerRatio);
							int layerR = (int)(mixR * (1.0 - outerRatio) + outR * outerRatio);
							int layerA = (int)(mixA * (1.0 - outerRatio) + outA * outerRatio);
							outB = (int)(mixB * (1.0 - coreRatio) + layerB * coreRatio);
							outG = (int)(mixG * (1.0 - coreRatio) + layerG * coreRatio);
							outR = (int)(mixR * (1.0 - coreRatio) + layerR * coreRatio);
							outA = (int)(mixA * (1.0 - coreRatio) + layerA * coreRatio);
						}
						break;
					}
					// Three groups of spines in the rotated frame, each tested against v = k * u
					// and its mirror v = -k * u. Every group blends against the original pixel, so
					// a later group overwrites an earlier one where they overlap.
					case TypeOfHighlight.SeaUrchin:
					{
						if (distance <= innerR)
						{
							// Distance is the divisor for spine width; it is raised to 1 at the
							// centre to avoid dividing by zero.
							int divisor = distance;
							if (divisor == 0)
							{
								divisor = 1;
							}
							// Spine half-width grows as distance shrinks. With innerR 22,
							// lineWidth 2 and distance 11 it is 4 px, and at distance 1 it is 44
							// px, so the spines flare near the centre.
							int spread = (int)(innerR * lineWidth / divisor);
							int wideSpread = (int)(innerR * lineWidth * 2.0 / divisor);
							// Inner spines lie at 15, 45 and 75 degrees from the u axis, plus
							// their mirrors; the 75-degree pair uses double the spread.
							double tanNarrow = Math.Tan(sixthPi / 2.0);
							double tanQuarter = Math.Tan(quarterPi);
							double tanSteep = Math.Tan(sixthPi + quarterPi);
							if ((v >= tanNarrow * u - spread && v <= tanNarrow * u + spread) || (v >= tanQuarter * u - spread && v <= tanQuarter * u + spread) || (v >= tanSteep * u - wideSpread && v <= tanSteep * u + wideSpread) || (v >= tanNarrow * -u - spread && v <= tanNarrow * -u + spread) || (v >= tanQuarter * -u - spread && v <= tanQuarter * -u + spread) || (v >= tanSteep * -u - wideSpread && v <= tanSteep * -u + wideSpread))
							{
								int mixB = (int)(secondB * (1.0 - innerRatio) + tintB * innerRatio);
								int mixG = (int)(secondG * (1.0 - innerRatio) + tintG * innerRatio);
								int mixR = (int)(secondR * (1.0 - innerRatio) + tintR * innerRatio);
								int mixA = (int)(secondA * (1.0 - innerRatio) + tintA * innerRatio);
								outB = (int)(mixB * (1.0 - innerRatio) + blue * innerRatio);
								outG = (int)(mixG * (1.0 - innerRatio) + green * innerRatio);
								outR = (int)(mixR * (1.0 - innerRatio) + red * innerRatio);
								outA = (int)(mixA * (1.0 - innerRatio) + alpha * innerRatio);
							}
						}
						// Middle spines lie at 30 degrees plus their mirrors, and along u = 0,
						// narrowing the same way with distance.
						if (distance <= middleR)
						{
							int divisor = distance;
							if (divisor == 0)
							{
								divisor = 1;
							}
							int spread = (int)(middleR * lineWidth / divisor);
							if ((v >= tanSixthPi * u - spread && v <= tanSixthPi * u + spread) || (v >= tanSixthPi * -u - spread && v <= tanSixthPi * -u + spread) || (u >= -spread && u <= spread))
							{
								int mixB = (int)(secondB * (1.0 - middleRatio) + tintB * middleRatio);
								int mixG = (int)(secondG * (1.0 - middleRatio) + tintG * middleRatio);
								int mixR = (int)(secondR * (1.0 - middleRatio) + tintR * middleRatio);
								int mixA = (int)(secondA * (1.0 - middleRatio) + tintA * middleRatio);
								outB = (int)(mixB * (1.0 - middleRatio) + blue * middleRatio);
								outG = (int)(mixG * (1.0 - middleRatio) + green * middleRatio);
								outR = (int)(mixR * (1.0 - middleRatio) + red * middleRatio);
								outA = (int)(mixA * (1.0 - middleRatio) + alpha * middleRatio);
							}
						}
						// Outer spines lie at 60 degrees plus their mirrors, and along v = 0 at
						// half width.
						if (distance <= outerR)
						{
							int divisor = distance;
							if (divisor == 0)
							{
								divisor = 1;
							}
							int spread = (int)(outerR * lineWidth / divisor);
							int halfSpread = (int)(outerR * halfLine / divisor);
							if ((v >= tanThirdPi * u - spread && v <= tanThirdPi * u + spread) || (v >= tanThirdPi * -u - spread && v <= tanThirdPi * -u + spread) || (v >= -halfSpread && v <= halfSpread))
							{
								int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
								int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
								int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
								int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
								outB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
								outG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
								outR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
								outA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
							}
						}
						break;
					}
					// Three spoke layers coloured per channel by the sine waves, giving
					// rainbow-like banding along each spoke.
					case TypeOfHighlight.OddOrb:
					{
						// Distance 0 is excluded because the spread below divides by it.
						if (distance <= outerR && distance > 0)
						{
							// distance / 2 is integer division, so the spread is about (outerR -
							// distance) * lineWidth / 2. With outerR 66, distance 10 and lineWidth
							// 2 it is 56, so spokes taper to nothing at outerR.
							int spread = (int)((outerR - distance) * lineWidth * (distance / 2) / distance);
							if ((v >= tanSixthPi * u - spread && v <= tanSixthPi * u + spread) || (v >= tanSixthPi * -u - spread && v <= tanSixthPi * -u + spread) || (u >= -spread && u <= spread))
							{
								int mixB = (int)(secondB * (1.0 - waveB) + tintB * waveB);
								int mixG = (int)(secondG * (1.0 - waveG) + tintG * waveG);
								int mixR = (int)(secondR * (1.0 - waveR) + tintR * waveR);
								int mixA = (int)(secondA * (1.0 - waveR) + tintA * waveR);
								outB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
								outG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
								outR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
								outA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
							}
						}
						if (distance <= innerR && distance > 0)
						{
							double rayStep = twoPi / 18.0;
							// Because distance / innerR is integer division, the second term adds
							// lineWidth only when distance equals innerR; elsewhere the half-width
							// is lineWidth degrees in radians.
							double rayHalfWidth = lineWidth * pi / 180.0 + distance / innerR * lineWidth;
							for (int ray = 0; ray < 18; ray++)
							{
								if ((distance > 0 && slope >= Math.Tan(ray * rayStep - rayHalfWidth) && slope <= Math.Tan(ray * rayStep + rayHalfWidth)) || (distance > 0 && inverseSlope >= Math.Tan(ray * rayStep - rayHalfWidth) && inverseSlope <= Math.Tan(ray * rayStep + rayHalfWidth)))
								{
									int mixB = (int)(secondB * (1.0 - waveB) + tintB * waveB);
									int mixG = (int)(secondG * (1.0 - waveG) + tintG * waveG);
									int mixR = (int)(secondR * (1.0 - waveR) + tintR * waveR);
									int mixA = (int)(secondA * (1.0 - waveR) + tintA * waveR);
									// Weights 0.5 and 1.5 sum to 2, so the original pixel is
									// boosted and can exceed 255 before the final clamp. Alpha
									// uses a plain blend.
									outB = (int)(mixB * (1.0 - innerRatio) * 0.5 + blue * innerRatio * 1.5);
									outG = (int)(mixG * (1.0 - innerRatio) * 0.5 + green * innerRatio * 1.5);
									outR = (int)(mixR * (1.0 - innerRatio) * 0.5 + red * innerRatio * 1.5);
									outA = (int)(mixA * (1.0 - innerRatio) + alpha * innerRatio);
								}
							}
						}
						if (distance <= middleR)
						{
							// Divisor grows with distance squared. With distance 20, lineWidth 2
							// and unit 11 it is 400 / 33 = 12, and it is raised from 0 to 1 near
							// the centre.
							int divisor = (int)(distance * distance / ((lineWidth + 1.0) * unit));
							if (divisor == 0)
							{
								divisor = 1;
							}
							// Spoke half-width. For the numbers above it is (88 - 20) / 12,
							// truncated to 5 px; near the centre it approaches middleR *
							// lineWidth, so almost every pixel there matches.
							int spread = (int)((middleR * lineWidth - distance) / divisor);
							if ((v >= tanSixthPi * u - spread && v <= tanSixthPi * u + spread) || (v >= tanSixthPi * -u - spread && v <= tanSixthPi * -u + spread) || (u >= -spread && u <= spread))
							{
								int mixB = (int)(secondB * (1.0 - waveB) + tintB * waveB);
								int mixG = (int)(secondG * (1.0 - waveG) + tintG * waveG);
								int mixR = (int)(secondR * (1.0 - waveR) + tintR * waveR);
								int mixA = secondA;
								outB = (int)(mixB * (1.0 - middleRatio) * 0.8 + blue * middleRatio * 1.2);
								outG = (int)(mixG * (1.0 - middleRatio) * 0.8 + green * middleRatio * 1.2);
								outR = (int)(mixR * (1.0 - middleRatio) * 0.8 + red * middleRatio * 1.2);
								outA = (int)(mixA * (1.0 - middleRatio) + alpha * middleRatio);
							}
						}
						break;
					}
					// A ring around a round disc. The half of the ring behind the disc is drawn
					// first, then the disc, then the front half, so the front half covers the
					// disc. None of these layers read the original pixel.
					case TypeOfHighlight.Saturn:
					{
						// Ring position from 0 at the middle radius to 1 at the outer radius. It
						// is computed before middleR is raised below.
						double ringRatio = (double)(distance - middleR) / (double)(outerR - middleR);
						double coreRatio = (double)coreDistance / (double)innerR;
						// Keeps the ring from starting inside the disc. middleR is declared
						// outside the pixel loops, so once raised it stays raised for every later
						// pixel in this call.
						if (middleR < innerR)
						{
							middleR = innerR;
						}
						// For negative WideEllipse the ring is split by the sign of v; for zero or
						// positive it is split by the sign of u, matching whichever axis the
						// ellipse stretches.
						if (WideEllipse < 0.0)
						{
							// distance % (lineWidth + 1) > 0 skips every (lineWidth + 1)th pixel
							// ring. With lineWidth 2 every third distance is left blank, drawing
							// gaps; with lineWidth below 1 the modulus is 1 and no ring is drawn.
							if (v > 0 && distance >= middleR && distance <= outerR && distance % (int)(lineWidth + 1.0) > 0)
							{
								outB = (int)(primaryB * (1.0 - ringRatio) + tintB * ringRatio);
								outG = (int)(primaryG * (1.0 - ringRatio) + tintG * ringRatio);
								outR = (int)(primaryR * (1.0 - ringRatio) + tintR * ringRatio);
								outA = (int)(primaryA * (1.0 - ringRatio) + tintA * ringRatio);
							}
							// Disc from secondary at the centre to primary at its rim, using the
							// circular coreDistance.
							if (coreDistance <= innerR)
							{
								outB = (int)(secondB * (1.0 - coreRatio) + primaryB * coreRatio);
								outG = (int)(secondG * (1.0 - coreRatio) + primaryG * coreRatio);
								outR = (int)(secondR * (1.0 - coreRatio) + primaryR * coreRatio);
								outA = (int)(secondA * (1.0 - coreRatio) + primaryA * coreRatio);
							}
							if (v <= 0 && distance >= middleR && distance <= outerR && distance % (int)(lineWidth + 1.0) > 0)
							{
								outB = (int)(primaryB * (1.0 - ringRatio) + tintB * ringRatio);
								outG = (int)(primaryG * (1.0 - ringRatio) + tintG * ringRatio);
								outR = (int)(primaryR * (1.0 - ringRatio) + tintR * ringRatio);
								outA = (int)(primaryA * (1.0 - ringRatio) + tintA * ringRatio);
							}
						}
						// Same three layers, with the ring split by the sign of u instead of v.
						if (WideEllipse >= 0.0)
						{
							if (u > 0 && distance >= middleR && distance <= outerR && distance % (int)(lineWidth + 1.0) > 0)
							{
								outB = (int)(primaryB * (1.0 - ringRatio) + tintB * ringRatio);
								outG = (int)(primaryG * (1.0 - ringRatio) + tintG * ringRatio);
								outR = (int)(primaryR * (1.0 - ringRatio) + tintR * ringRatio);
								outA = (int)(primaryA * (1.0 - ringRatio) + tintA * ringRatio);
							}
							if (coreDistance <= innerR)
							{
								outB = (int)(secondB * (1.0 - coreRatio) + primaryB * coreRatio);
								outG = (int)(secondG * (1.0 - coreRatio) + primaryG * coreRatio);
								outR = (int)(secondR * (1.0 - coreRatio) + primaryR * coreRatio);
								outA = (int)(secondA * (1.0 - coreRatio) + primaryA * coreRatio);
							}
							if (u <= 0 && distance >= middleR && distance <= outerR && distance % (int)(lineWidth + 1.0) > 0)
							{
								outB = (int)(primaryB * (1.0 - ringRatio) + tintB * ringRatio);
								outG = (int)(primaryG * (1.0 - ringRatio) + tintG * ringRatio);
								outR = (int)(primaryR * (1.0 - ringRatio) + tintR * ringRatio);
								outA = (int)(primaryA * (1.0 - ringRatio) + tintA * ringRatio);
							}
						}
						break;
					}
					// 13 rays selected through cosh inside middleR, then up to five arms inside
					// outerR whose strength fades across their width.
					case TypeOfHighlight.TNT:
					{
						int rayCount = 13;
						double rayStep = twoPi / rayCount;
						double rayHalfWidth = lineWidth * pi / 180.0;
						// Cosh is even, so a slope and its negative test the same way, mirroring
						// each ray across the u axis.
						double coshSlope = Math.Cosh(slope);
						double coshInverseSlope = Math.Cosh(inverseSlope);
						for (int ray = 0; ray < rayCount; ray++)
						{
							if (distance <= middleR && ((coshSlope >= Math.Cosh(ray * rayStep - rayHalfWidth) && coshSlope <= Math.Cosh(ray * rayStep + rayHalfWidth)) || (coshInverseSlope >= Math.Cosh(ray * rayStep - rayHalfWidth) && coshInverseSlope <= Math.Cosh(ray * rayStep + rayHalfWidth))))
							{
								int mixB = (int)(secondB * (1.0 - waveB) + tintB * waveB);
								int mixG = (int)(secondG * (1.0 - waveG) + tintG * waveG);
								int mixR = (int)(secondR * (1.0 - waveR) + tintR * waveR);
								int mixA = secondA;
								outB = (int)(mixB * (1.0 - middleRatio) + blue * middleRatio);
								outG = (int)(mixG * (1.0 - middleRatio) + green * middleRatio);
								outR = (int)(mixR * (1.0 - middleRatio) + red * middleRatio);
								outA = (int)(mixA * (1.0 - middleRatio) + alpha * middleRatio);
							}
						}
						for (int arm = 0; arm <= 4; arm++)
						{
							// The absolute value of v folds the lower half onto the upper, so
							// armAngle lies in 0 to pi. Only arms 0, 1 and 2 (at 0, 90 and 180
							// degrees) can match, and each appears mirrored.
							double armAngle = Math.Atan2((double)Math.Abs(v), (double)u);
							double armHalfWidth = lineWidth * pi / 20.0 * 0.25;
							// 0 on the arm's centre line and 1 at its edge. With lineWidth 2 the
							// half-width is pi/40, 4.5 degrees, so a pixel 2.25 degrees off-centre
							// gets armFade 0.5.
							double armFade = Math.Abs((armAngle - halfPi * arm) / armHalfWidth);
							if (distance <= outerR && armAngle >= arm * halfPi - armHalfWidth && armAngle <= arm * halfPi + armHalfWidth)
							{
								int mixB = (int)(secondB * (1.0 - waveB) + tintB * waveB);
								int mixG = (int)(secondG * (1.0 - waveG) + tintG * waveG);
								int mixR = (int)(secondR * (1.0 - waveR) + tintR * waveR);
								int mixA = (int)(secondA * (1.0 - waveR) + tintA * waveR);
								int layerB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
								int layerG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
								int layerR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
								int layerA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
								outB = (int)(blue * armFade + layerB * (1.0 - armFade));
								outG = (int)(green * armFade + layerG * (1.0 - armFade));
								outR = (int)(red * armFade + layerR * (1.0 - armFade));
								outA = (int)(alpha * armFade + layerA * (1.0 - armFade));
							}
						}
						break;
					}
					// Layers: inner disc, six spokes to outerR, 37 fine rays inside innerR over
					// the result so far, and three broad rays inside middleR.
					case TypeOfHighlight.HardHexSum:
					{
						if (distance <= innerR)
						{
							// When the outer radius is smaller than the inner one, outerRatio is
							// replaced by innerRatio for the disc colour, so the colour mix still
							// spans the whole disc. outerRatio is per pixel, so the change stays
							// with this pixel.
							if (outerR < innerR)
							{
								outerRatio = innerRatio;
							}
							int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
							int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
							int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
							int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
							outB = (int)(mixB * (1.0 - innerRatio) + blue * innerRatio);
							outG = (int)(mixG * (1.0 - innerRatio) + green * innerRatio);
							outR = (int)(mixR * (1.0 - innerRatio) + red * innerRatio);
							outA = (int)(mixA * (1.0 - innerRatio) + alpha * innerRatio);
						}
						if (distance <= outerR)
						{
							// Spoke half-width of lineWidth * 5 degrees, 10 degrees for the
							// default. The tests cover lines at plus and minus 30 degrees and a
							// near-vertical band, giving spokes every 60 degrees.
							double spokeHalfWidth = thirtySixthPi * lineWidth;
							if ((v >= Math.Tan(sixthPi - spokeHalfWidth) * u && v <= Math.Tan(sixthPi + spokeHalfWidth) * u) || (-v <= Math.Tan(sixthPi - spokeHalfWidth) * u && -v >= Math.Tan(sixthPi + spokeHalfWidth) * u) || (v >= Math.Tan(-sixthPi - spokeHalfWidth) * u && v <= Math.Tan(-sixthPi + spokeHalfWidth) * u) || (-v <= Math.Tan(-sixthPi - spokeHalfWidth) * u && -v >= Math.Tan(-sixthPi + spokeHalfWidth) * u) || (u >= Math.Tan(-spokeHalfWidth) * v && u <= Math.Tan(spokeHalfWidth) * v) || (-u <= Math.Tan(-spokeHalfWidth) * v && -u >= Math.Tan(spokeHalfWidth) * v))
							{
								int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
								int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
								int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
								int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
								outB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
								outG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
								outR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
								outA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
							}
						}
						if (distance <= innerR)
						{
							// 37 narrow rays blended over what the disc and spokes left, with the
							// same inner fade.
							int rayCount = 37;
							double rayStep = twoPi / rayCount;
							double rayHalfWidth = lineWidth * pi / 720.0;
							for (int ray = 0; ray < rayCount; ray++)
							{
								if ((slope >= Math.Tan(ray * rayStep - rayHalfWidth) && slope <= Math.Tan(ray * rayStep + rayHalfWidth)) || (inverseSlope >= Math.Tan(ray * rayStep - rayHalfWidth) && inverseSlope <= Math.Tan(ray * rayStep + rayHalfWidth)))
								{
									int mixB = (int)(secondB * (1.0 - innerRatio) + tintB * innerRatio);
									int mixG = (int)(secondG * (1.0 - innerRatio) + tintG * innerRatio);
									int mixR = (int)(secondR * (1.0 - innerRatio) + tintR * innerRatio);
									int mixA = (int)(secondA * (1.0 - innerRatio) + tintA * innerRatio);
									outB = (int)(mixB * (1.0 - innerRatio) + outB * innerRatio);
									outG = (int)(mixG * (1.0 - innerRatio) + outG * innerRatio);
									outR = (int)(mixR * (1.0 - innerRatio) + outR * innerRatio);
									outA = (int)(mixA * (1.0 - innerRatio) + outA * innerRatio);
								}
							}
						}
						if (distance <= middleR)
						{
							// Three rays 120 degrees apart, each lineWidth * 3 degrees wide,
							// tested with slope only; ray 0 lies along the u axis.
							int rayCount = 3;
							double rayStep = twoPi / rayCount;
							double rayHalfWidth = lineWidth * pi / 60.0;
							for (int ray = 0; ray < rayCount; ray++)
							{
								if (slope >= Math.Tan(ray * rayStep - rayHalfWidth) && slope <= Math.Tan(ray * rayStep + rayHalfWidth))
								{
									int mixB = (int)(secondB * (1.0 - middleRatio) + tintB * middleRatio);
									int mixG = (int)(secondG * (1.0 - middleRatio) + tintG * middleRatio);
									int mixR = (int)(secondR * (1.0 - middleRatio) + tintR * middleRatio);
									int mixA = (int)(secondA * (1.0 - middleRatio) + tintA * middleRatio);
									outB = (int)(mixB * (1.0 - middleRatio) + outB * middleRatio);
									outG = (int)(mixG * (1.0 - middleRatio) + outG * middleRatio);
									outR = (int)(mixR * (1.0 - middleRatio) + outR * middleRatio);
									outA = (int)(mixA * (1.0 - middleRatio) + outA * middleRatio);
								}
							}
						}
						break;
					}
					// Arms centred at pi/6 + arm * pi/3. Folding by |v| maps angles to 0 to pi, so
					// the arms at 30, 90 and 150 degrees and their mirrors give six directions.
					// Each arm has three nested widths, and a centre disc is drawn last.
					case TypeOfHighlight.SixWayMist:
					{
						for (int arm = -1; arm <= 3; arm++)
						{
							// The same angle for every arm, recomputed in each pass. With
							// lineWidth 2, armWidth is pi/10 (18 degrees), so the quarter width is
							// 4.5 degrees.
							double armAngle = Math.Atan2((double)Math.Abs(v), (double)u);
							double armWidth = lineWidth * pi / 20.0;
							double armHalfWidth = armWidth * 0.5;
							double armQuarterWidth = armWidth * 0.25;
							double wideFade = Math.Abs((armAngle - sixthPi - thirdPi * arm) / armWidth);
							double halfFade = Math.Abs((armAngle - sixthPi - thirdPi * arm) / armHalfWidth);
							double quarterFade = Math.Abs((armAngle - sixthPi - thirdPi * arm) / armQuarterWidth);
							// Narrowest, longest layer, blended from the original pixel.
							// quarterFade goes from 0 on the arm's centre line to 1 at its edge,
							// leaving the edge as the original.
							if (distance <= outerR && armAngle >= arm * thirdPi + sixthPi - armQuarterWidth && armAngle <= arm * thirdPi + sixthPi + armQuarterWidth)
							{
								int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
								int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
								int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
								int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
								int layerB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
								int layerG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
								int layerR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
								int layerA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
								outB = (int)(blue * quarterFade + layerB * (1.0 - quarterFade));
								outG = (int)(green * quarterFade + layerG * (1.0 - quarterFade));
								outR = (int)(red * quarterFade + layerR * (1.0 - quarterFade));
								outA = (int)(alpha * quarterFade + layerA * (1.0 - quarterFade));
							}
							// Half-width layer to the middle radius, blended over the result so
							// far.
							if (distance <= middleR && armAngle >= arm * thirdPi + sixthPi - armHalfWidth && armAngle <= arm * thirdPi + sixthPi + armHalfWidth)
							{
								int mixB = (int)(secondB * (1.0 - middleRatio) + tintB * middleRatio);
								int mixG = (int)(secondG * (1.0 - middleRatio) + tintG * middleRatio);
								int mixR = (int)(secondR * (1.0 - middleRatio) + tintR * middleRatio);
								int mixA = (int)(secondA * (1.0 - middleRatio) + tintA * middleRatio);
								int layerB = (int)(mixB * (1.0 - middleRatio) + outB * middleRatio);
								int layerG = (int)(mixG * (1.0 - middleRatio) + outG * middleRatio);
								int layerR = (int)(mixR * (1.0 - middleRatio) + outR * middleRatio);
								int layerA = (int)(mixA * (1.0 - middleRatio) + outA * middleRatio);
								outB = (int)(outB * halfFade + layerB * (1.0 - halfFade));
								outG = (int)(outG * halfFade + layerG * (1.0 - halfFade));
								outR = (int)(outR * halfFade + layerR * (1.0 - halfFade));
								outA = (int)(outA * halfFade + layerA * (1.0 - halfFade));
							}
							// Full-width layer inside the inner radius, blended over the previous
							// two, so arms widen toward the centre.
							if (distance <= innerR && armAngle >= arm * thirdPi + sixthPi - armWidth && armAngle <= arm * thirdPi + sixthPi + armWidth)
							{
								int mixB = (int)(secondB * (1.0 - innerRatio) + tintB * innerRatio);
								int mixG = (int)(secondG * (1.0 - innerRatio) + tintG * innerRatio);
								int mixR = (int)(secondR * (1.0 - innerRatio) + tintR * innerRatio);
								int mixA = (int)(secondA * (1.0 - innerRatio) + tintA * innerRatio);
								int layerB = (int)(mixB * (1.0 - innerRatio) + outB * innerRatio);
								int layerG = (int)(mixG * (1.0 - innerRatio) + outG * innerRatio);
								int layerR = (int)(mixR * (1.0 - innerRatio) + outR * innerRatio);
								int layerA = (int)(mixA * (1.0 - innerRatio) + outA * innerRatio);
								outB = (int)(outB * wideFade + layerB * (1.0 - wideFade));
								outG = (int)(outG * wideFade + layerG * (1.0 - wideFade));
								outR = (int)(outR * wideFade + layerR * (1.0 - wideFade));
								outA = (int)(outA * wideFade + layerA * (1.0 - wideFade));
							}
						}
						// Centre disc of a third of the inner radius, fading by innerRatio3 so it
						// is fully blended at its rim.
						if (distance <= innerR / 3)
						{
							int mixB = (int)(secondB * (1.0 - innerRatio) + tintB * innerRatio);
							int mixG = (int)(secondG * (1.0 - innerRatio) + tintG * innerRatio);
							int mixR = (int)(secondR * (1.0 - innerRatio) + tintR * innerRatio);
							int mixA = (int)(secondA * (1.0 - innerRatio) + tintA * innerRatio);
							outB = (int)(mixB * (1.0 - innerRatio3) + outB * innerRatio3);
							outG = (int)(mixG * (1.0 - innerRatio3) + outG * innerRatio3);
							outR = (int)(mixR * (1.0 - innerRatio3) + outR * innerRatio3);
							outA = (int)(mixA * (1.0 - innerRatio3) + outA * innerRatio3);
						}
						break;
					}
					// A five-point star: thin arms to outerR, tapered arms inside middleR, then an
					// inner disc on top.
					case TypeOfHighlight.Venus:
					{
						// atan2(v, |u|) folds left onto right, giving -pi/2 to pi/2. Centres at
						// pi/10 + arm * 72 degrees fall at -54, 18 and 90 degrees, and with their
						// mirrors form five points 72 degrees apart; arms -2 and 2 fall outside
						// the range.
						for (int arm = -2; arm < 3; arm++)
						{
							double armAngle = Math.Atan2((double)v, (double)Math.Abs(u));
							double armHalfWidth = lineWidth * pi / 180.0;
							double armFade = Math.Abs((armAngle - tenthPi - fifthTurn * arm) / armHalfWidth);
							if (distance <= outerR && armAngle >= arm * fifthTurn + tenthPi - armHalfWidth && armAngle <= arm * fifthTurn + tenthPi + armHalfWidth)
							{
								int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
								int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
								int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
								int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
								int layerB = (int)(mixB * (1.0 - outerRatio) + blue * outerRatio);
								int layerG = (int)(mixG * (1.0 - outerRatio) + green * outerRatio);
								int layerR = (int)(mixR * (1.0 - outerRatio) + red * outerRatio);
								int layerA = (int)(mixA * (1.0 - outerRatio) + alpha * outerRatio);
								outB = (int)(blue * armFade + layerB * (1.0 - armFade));
								outG = (int)(green * armFade + layerG * (1.0 - armFade));
								outR = (int)(red * armFade + layerR * (1.0 - armFade));
								outA = (int)(alpha * armFade + layerA * (1.0 - armFade));
							}
						}
						if (distance <= middleR)
						{
							for (int arm = -2; arm < 3; arm++)
							{
								double armAngle = Math.Atan2((double)v, (double)Math.Abs(u));
								double armWidth = lineWidth * pi / 9.0;
								// The arm's angular half-width is the cube of a taper that shrinks
								// to 0 at middleR, so arms come to a point. With lineWidth 2 the
								// taper at the centre is 40 degrees (0.698 rad), cubed to about
								// 0.34 rad.
								double taper = (1.0 - middleRatio) * armWidth;
								double taperCubed = taper * taper * taper;
								double armOffset = Math.Abs(armAngle - (arm * fifthTurn + tenthPi));
								// span reduces to 2 * taperCubed, so armFade runs from 0 on the
								// arm's centre line to 0.5 at its edge, keeping at least half the
								// layer colour across the arm.
								double span = armOffset + taperCubed - (armOffset - taperCubed);
								double armFade = armOffset / span;
								if (armAngle >= arm * fifthTurn + tenthPi - taperCubed && armAngle <= arm * fifthTurn + tenthPi + taperCubed)
								{
									int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
									int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
									int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
									int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
									int layerB = (int)(mixB * (1.0 - middleRatio) + outB * middleRatio);
									int layerG = (int)(mixG * (1.0 - middleRatio) + outG * middleRatio);
									int layerR = (int)(mixR * (1.0 - middleRatio) + outR * middleRatio);
									int layerA = (int)(mixA * (1.0 - middleRatio) + outA * middleRatio);
									outB = (int)(layerB * (1.0 - armFade) + outB * armFade);
									outG = (int)(layerG * (1.0 - armFade) + outG * armFade);
									outR = (int)(layerR * (1.0 - armFade) + outR * armFade);
									outA = (int)(layerA * (1.0 - armFade) + outA * armFade);
								}
							}
						}
						// Same inner disc as HardHexSum, blended over the arms.
						if (distance <= innerR)
						{
							if (outerR < innerR)
							{
								outerRatio = innerRatio;
							}
							int mixB = (int)(secondB * (1.0 - outerRatio) + tintB * outerRatio);
							int mixG = (int)(secondG * (1.0 - outerRatio) + tintG * outerRatio);
							int mixR = (int)(secondR * (1.0 - outerRatio) + tintR * outerRatio);
							int mixA = (int)(secondA * (1.0 - outerRatio) + tintA * outerRatio);
							outB = (int)(mixB * (1.0 - innerRatio) + outB * innerRatio);
							outG = (int)(mixG * (1.0 - innerRatio) + outG * innerRatio);
							outR = (int)(mixR * (1.0 - innerRatio) + outR * innerRatio);
							outA = (int)(mixA * (1.0 - innerRatio) + outA * innerRatio);
						}
						break;
					}
					}
					// Pixels that no layer changed are skipped, leaving the source bytes exactly
					// as they were.
					if (outB != blue || outG != green || outR != red || outA != alpha)
					{
						// Mixes the shape colour with the source by opacity. ClampToByte is needed
						// because several blends can leave 0 to 255. Offsets 3, 2, 1 and 0 are
						// alpha, red, green and blue in this format's memory order.
						pixel[3] = MediaDrawUtils.ClampToByte((int)(outA * opacity + alpha * inverseOpacity));
						pixel[2] = MediaDrawUtils.ClampToByte((int)(outR * opacity + red * inverseOpacity));
						pixel[1] = MediaDrawUtils.ClampToByte((int)(outG * opacity + green * inverseOpacity));
						*pixel = MediaDrawUtils.ClampToByte((int)(outB * opacity + blue * inverseOpacity));
					}
					// Moves to the next four-byte pixel; after the last pixel of a row, rowPadding
					// skips any stride padding.
					pixel += 4;
				}
				pixel += rowPadding;
			}
		}
		finally
		{
			// Unlocking and restoring the cursor run even when drawing throws, so the bitmap is
			// never left locked and the wait cursor never sticks.
			bitmap.UnlockBits(bitmapData);
			Cursor.Current = current;
		}
		// Returns the same instance the ref parameter now holds: the caller's bitmap, or the
		// 32-bit ARGB copy made at the start.
		return bitmap;
	}
}
