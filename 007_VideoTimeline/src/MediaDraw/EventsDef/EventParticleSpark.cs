/*
 * Moves a steady particle emitter along a named path shape and draws its particles over the video
 * frame, with the particle shape, colours, speed, lifetime and scale taken from the event's
 * settings. LoadFromStream and SaveToStream persist those settings. BeforeStart must run before
 * Update: once per instance it loads the particle shape, copies the path points, sums the path
 * length and builds and starts the FlintSharp emitter. Each Update turns the timeline position
 * into a point that far along the path and hands it to the emitter as its mouse position. It then
 * advances or fast-forwards the particles and renders them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using VideoTimeline.FlintSharp;
using VideoTimeline.Engine;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.EventsDef
{	
	public class EventParticleSpark : EventBaseParticles
	{
		/// <summary>
		/// Set at the end of BeforeStart's first complete run and never cleared here, so the path
		/// copy and emitter set-up happen only once per instance.
		/// </summary>
		bool _Setup;
		BaseShape _Shape;
		List<string> _Images = new List<string>();
		string _CompositeOperation = "source-over";
		/// <summary>
		/// Only this emitter is ever added to _emitters, so index 0 and the loop in Update refer to
		/// the same object.
		/// </summary>
		VideoTimeline.FlintSharp.Emitters.Emitter _emitter = new VideoTimeline.FlintSharp.Emitters.Emitter();
		List<VideoTimeline.FlintSharp.Emitters.Emitter> _emitters = new List<VideoTimeline.FlintSharp.Emitters.Emitter>();
		VideoTimeline.FlintSharp.Renderer _Renderer = new VideoTimeline.FlintSharp.Renderer();
		/// <summary>
		/// Copy of the path shape's points and the summed length of its segments, both filled by
		/// BeforeStart and read by every Update.
		/// </summary>
		List<PointReal> _MyPath = new List<PointReal>();
		double _PathLen = 0;
		PointReal _LastPoint = PointReal.Empty;

		/// <summary>
		/// Defaults give 150 white sparks a second, flying out in all directions at 200 to 350,
		/// living 0.2 to 0.4 seconds, at scale 2 to 4.
		/// </summary>
		public EventParticleSpark( Layer layer, int oid )
			: base( layer, oid )
		{
			ParticleCountSteadyRate = 150;
			ColorInit1 = Color.WhiteSmoke;
			ColorInit2 = Color.WhiteSmoke;
			VelocityDirection = VideoTimeline.MediaDraw.EventsDef.VelocityDirection.Radial;
			VelocityMin = 200;
			VelocityMax = 350;
			MinLifetime = 0.2f;
			MaxLifetime = 0.4f;
			MinScale = 2;
			MaxScale = 4;
		}

		protected override string GetDescription()
		{
			return "Particle Spark";
		}

		public List<string> Images
		{
			get
			{
				return _Images;
			}
		}

		public float ParticleCountSteadyRate
		{
			get;
			set;
		}

		public Color ColorInit1
		{
			get;
			set;
		}

		public Color ColorInit2
		{
			get;
			set;
		}

		public string AnimationPath
		{
			get;
			set;
		}

		public VelocityDirection VelocityDirection
		{
			get;
			set;
		}

		public float VelocityMin
		{
			get;
			set;
		}

		public float VelocityMax
		{
			get;
			set;
		}

		public float MinLifetime
		{
			get;
			set;
		}

		public float MaxLifetime
		{
			get;
			set;
		}

		public float MinScale
		{
			get;
			set;
		}

		public float MaxScale
		{
			get;
			set;
		}

		public string CompositeOperation
		{
			get
			{
				return _CompositeOperation;
			}
			set
			{
				_CompositeOperation = value;
			}
		}

		/// <summary>
		/// Reads fields in exactly the order SaveToStream writes them. Each string is preceded by a
		/// byte, and zero means an empty string was stored with no string data after it. The
		/// composite operation is read only when the stored version is above 100, so data written
		/// with version 100 keeps the "source-over" default.
		/// </summary>
		public override void LoadFromStream( BinaryReader reader )
		{
			base.LoadFromStream( reader );

			short version = reader.ReadInt16();
			AnimationPath = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
			ColorInit1 = Color.FromArgb( reader.ReadInt32() );
			ColorInit2 = Color.FromArgb( reader.ReadInt32() );
			ParticleCountSteadyRate = reader.ReadSingle();
			VelocityDirection = (VelocityDirection)reader.ReadInt32();
			VelocityMin = reader.ReadSingle();
			VelocityMax = reader.ReadSingle();
			MinLifetime = reader.ReadSingle();
			MaxLifetime = reader.ReadSingle();
			MinScale = reader.ReadSingle();
			MaxScale = reader.ReadSingle();

			int c = reader.ReadInt32();
			_Images.Clear();
			for ( int i = 0; i < c; i++ )
			{
				string s = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
				_Images.Add( s );
			}
			ParticleType = (ParticleType)reader.ReadByte();
			if ( version > 100 )
			{
				_CompositeOperation = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
			}
		}

		/// <summary>
		/// Writes format version 101 after the base fields. Null and empty strings both become a
		/// zero flag byte, so they load back as empty strings.
		/// </summary>
		public override void SaveToStream( BinaryWriter writer )
		{
			base.SaveToStream( writer );

			short v = 101;
			writer.Write( v );
			byte bt;
			bt = string.IsNullOrEmpty( AnimationPath ) ? (byte)0 : (byte)1;
			writer.Write( bt );
			if ( bt != 0 )
				writer.Write( AnimationPath );

			writer.Write( ColorInit1.ToArgb() );
			writer.Write( ColorInit2.ToArgb() );
			writer.Write( ParticleCountSteadyRate );
			int i = (int)VelocityDirection;
			writer.Write( i );
			writer.Write( VelocityMin );
			writer.Write( VelocityMax );
			writer.Write( MinLifetime );
			writer.Write( MaxLifetime );
			writer.Write( MinScale );
			writer.Write( MaxScale );

			int c = _Images.Count;
			writer.Write( c );
			foreach ( string s in _Images )
			{
				bt = string.IsNullOrEmpty( s ) ? (byte)0 : (byte)1;
				writer.Write( bt );
				if ( bt != 0 )
					writer.Write( s );
			}
			bt = (byte)ParticleType;
			writer.Write( bt );
			bt = string.IsNullOrEmpty( _CompositeOperation ) ? (byte)0 : (byte)1;
			writer.Write( bt );
			if ( bt != 0 )
				writer.Write( _CompositeOperation );
		}

		/// <summary>
		/// Throws ArgumentException if the particle shape or the named path cannot be found. The
		/// path then has to supply at least two points, because Update reads the second point once
		/// the position is above zero.
		/// </summary>
		public override void BeforeStart()
		{
			if ( !_Setup )
			{
				_Shape = Layer.LoadShape( Oid );
				if ( _Shape == null )
					throw new ArgumentException( string.Format( "Shape not found {0}.{1}", Layer.Name, Oid ) );

				Layer realLayer;
				int realOID;
				_Path = Layer.Layers.DataSource.FindShapeByName( AnimationPath, out realLayer, out realOID );
				if ( _Path == null )
					throw new ArgumentException( "Animation path not found", AnimationPath );

				_MyPath.Clear();
				_PathLen = 0;
				_LastPoint = PointReal.Empty;

				PointReal pnt;
				int i;
				int j;
				int c = _Path.Points.Count;
				for ( i = 0; i < c; i++ )
				{
					j = i;
					pnt = new PointReal( _Path.Points[j].X, _Path.Points[j].Y );
					_MyPath.Add( pnt );
				}
				_PathLen = 0;
				// Total length is the sum of the straight segments between consecutive points;
				// three points 10 apart in an L shape give 20.
				for ( i = 1; i < _MyPath.Count; i++ )
				{
					double dist = Globals.Dist2D( _MyPath[i - 1], _MyPath[i] );
					_PathLen += dist;
				}

				// Tells the particle library the frame size of the tracks source before the
				// emitter starts.
				FlintSharp.Utils.ScreenSize = new SizeF( TracksSource.Width, TracksSource.Height );
				BaseShape shape = Layer.LoadShape( Oid );
				_Renderer.ParticleShape = shape;

                Rectangle windowRect = new Rectangle( 0, 0, TracksSource.Width, TracksSource.Height );
                _emitters.Add(_emitter);
                _emitters[0].Counter = new VideoTimeline.FlintSharp.Counters.Steady(ParticleCountSteadyRate);
                // The emitter follows the library's mouse position, which Update sets to the
                // current point on the path, so the sparks trail along the path.
                _emitters[0].AddActivity(new VideoTimeline.FlintSharp.Activities.FollowMouse());

                _emitters[0].AddInitializer(new VideoTimeline.FlintSharp.Initializers.ColorInit((uint)ColorInit1.ToArgb(), (uint)ColorInit2.ToArgb()));
                // Radial uses a disc zone at the origin built from |VelocityMin| and
                // |VelocityMax|, so sparks leave in every direction. Linear uses a vertical line
                // zone from (0, -|VelocityMin|) to (0, |VelocityMax|), so velocities point only
                // straight up or down. Any other value adds no velocity initializer.
                switch (VelocityDirection)
                {
                    case VideoTimeline.MediaDraw.EventsDef.VelocityDirection.Radial:
                        _emitters[0].AddInitializer(new VideoTimeline.FlintSharp.Initializers.Velocity(new VideoTimeline.FlintSharp.Zones.DiscZone(new PointF(0, 0), Math.Abs(VelocityMin), Math.Abs(VelocityMax))));
                        break;
                    case VideoTimeline.MediaDraw.EventsDef.VelocityDirection.Linear:
                        _emitters[0].AddInitializer(new VideoTimeline.FlintSharp.Initializers.Velocity(new VideoTimeline.FlintSharp.Zones.LineZone(
                            new PointF(0, -Math.Abs(VelocityMin)),
                            new PointF(0, Math.Abs(VelocityMax)))));
                        break;
                }
                _emitters[0].AddInitializer(new VideoTimeline.FlintSharp.Initializers.Lifetime(MinLifetime, MaxLifetime));
                _emitters[0].AddInitializer(new VideoTimeline.FlintSharp.Initializers.ScaleInit(MinScale, MaxScale));

                _emitters[0].AddAction(new VideoTimeline.FlintSharp.Actions.Age());
                _emitters[0].AddAction(new VideoTimeline.FlintSharp.Actions.Move());
                _emitters[0].AddAction(new VideoTimeline.FlintSharp.Actions.RotateToDirection());

                _emitters[0].Start();
                // A negative value marks that no frame has been drawn yet, so the first Update
                // uses a time step of zero.
                _TimeLast = -1;
                // Set only now, so a missing shape or path throws again on the next call.
                _Setup = true;
			}
			base.BeforeStart();
		}

		double _TimeLast;
		BaseShape _Path;

		/// <summary>
		/// Uses the fields prepared by BeforeStart. position is the fraction of the event already
		/// played; 0 puts the emitter on the first path point.
		/// </summary>
		public override void Update( TimeSpan ts, double position, Graphics graphics )
		{
            FlintSharp.Utils.RunningTime = (float)ts.TotalSeconds;
			double _PathPos = _PathLen * position;
			double sx = 0;
			double sy = 0;
			PointReal pntS = PointReal.Empty;
			PointReal pntE = PointReal.Empty;
			if ( _PathPos == 0 )
			{
				sx = _MyPath[0].X;
				sy = _MyPath[0].Y;
			}
			else
			{
				int max = _MyPath.Count - 1;
				double currSegmentLength = Globals.Dist2D( _MyPath[0], _MyPath[1] );
				double acumLength = 0;
				// Picks the segment that holds _PathPos. Example: points (0,0), (10,0), (10,10)
				// give a length of 20, and position 0.75 gives _PathPos 15. The first segment is
				// only 10, so j starts at 1 with acumLength 10. The second segment reaches 20 ≥
				// 15, so the search stops on it. The loop also stops on the last segment, which
				// keeps j + 1 within the list when the position lies past the end.
				int j = currSegmentLength >= _PathPos || max < 2 ? 0 : 1;
				if ( j > 0 && acumLength + currSegmentLength < _PathPos )
				{
					while ( j < max )
					{
						acumLength += currSegmentLength;
						currSegmentLength = Globals.Dist2D( _MyPath[j], _MyPath[j + 1] );
						if ( acumLength + currSegmentLength >= _PathPos || j == max - 1 )
							break;
						j++;
					}
				}
				pntS = _MyPath[j];
				pntE = _MyPath[j + 1];
				sx = pntS.X;
				sy = pntS.Y;
				// Axis-aligned segments are stepped directly along X or Y. In the example above, X
				// is equal and Y rises, so sy becomes 0 + (15 − 10) = 5 and the point is (10,5).
				// Other segments step along the angle from pntS to pntE.
				if ( pntS.X == pntE.X )
				{
					if ( pntS.Y < pntE.Y )
						sy += _PathPos - acumLength;
					else
						sy -= _PathPos - acumLength;
				}
				else if ( pntS.Y == pntE.Y )
				{
					if ( pntS.X < pntE.X )
					{
						sx += _PathPos - acumLength;
					}
					else
					{
						sx -= _PathPos - acumLength;
					}
				}
				else
				{
					double angle = Globals.Angle2D( pntS, pntE );
					sx += ( _PathPos - acumLength ) * Math.Cos( angle );
					sy += ( _PathPos - acumLength ) * Math.Sin( angle );
				}
			}
			// The path point is in drawing coordinates; Grapher converts it to screen coordinates
			// for the emitter.
			FlintSharp.Utils.MousePos = Grapher.RealToPointF( new PointReal( sx, sy ) );
			float _t = 0f;
			if ( _TimeLast < 0 )
			{
				_TimeLast = ts.TotalSeconds;
			}
			else
			{
				// Seconds since the previous Update; it stays 0 on the first call after
				// BeforeStart.
				_t = (float)( ts.TotalSeconds - _TimeLast );
			}
			_TimeLast = ts.TotalSeconds;
			for (int i = 0; i < this._emitters.Count; i++)
			{
				// During sequential playback the particles advance by the elapsed time. Otherwise
				// the emitter is run ahead to the absolute time at the source frame rate, so
				// seeking shows the state at that moment.
				if (TimelineGlobals.PlayingSequentially)
				{
					_emitters[i].OnUpdateFrame(_t);
				}
				else
				{
					_emitters[0].RunAhead((float)ts.TotalSeconds, (float)TracksSource.FrameRate);
				}
				// Draws the current particles through Grapher, limited to the current visual
				// window.
				_Renderer.OnRenderFrame(Grapher, graphics, Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
			}
			base.Update( ts, position, graphics );
		}
	}
}
