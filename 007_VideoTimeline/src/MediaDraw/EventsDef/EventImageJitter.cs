/*
 * Animates the jitter filter degree of an image or video shape over the span of an event.
 * BeforeStart fetches the shape from the layer by Oid, and on the first call that passes the check
 * it makes sure the shape is one of four media shape types. Update interpolates a degree between
 * the start and end parameter sets by position, puts it in a new JitterParams on the shape and
 * writes the shape back with Layer.UpdateShape, so BeforeStart must run before Update. The stream
 * methods write the base event data, a version number and both parameter sets, and LoadFromStream
 * reads them back in that same order.
 */
using System;
using System.IO;

using Lorbefen.BrimeNia.Core;
using VideoTimeline.ImageFilter;


namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventImageJitter : EventBase
    {
	    JitterParams _ParamsStart = new JitterParams();

	    JitterParams _ParamsEnd = new JitterParams();

	    /// <summary>
	    /// Filled by BeforeStart and read by Update.
	    /// </summary>
	    BaseShape _Shape = null;

	    bool _Setup = false;

	    public EventImageJitter(Layer layer, int oid) : base(layer, oid)
	    {
	    }
        protected override string GetDescription()
        {
            return "Image Jitter";
        }

        public JitterParams ParamsStart 
	    { 
		    get { return _ParamsStart; }
	    }

	    public JitterParams ParamsEnd 
	    { 
		    get { return _ParamsEnd; }
	    }

	    public override void LoadFromStream(BinaryReader reader)
	    {
		    base.LoadFromStream (reader);

		    // Read only to stay in step with the version that SaveToStream writes; nothing
		    // branches on it.
		    short ver = reader.ReadInt16();

		    _ParamsStart.LoadFromStream(reader);
		    _ParamsEnd.LoadFromStream(reader);
	    }

	    public override void SaveToStream(BinaryWriter writer)
	    {
		    base.SaveToStream (writer);

		    short ver = 100;
		    writer.Write(ver);

		    _ParamsStart.SaveToStream (writer);
		    _ParamsEnd.SaveToStream (writer);
	    }

	    /// <summary>
	    /// The shape is reloaded on every start, but its type is checked only until a call passes
	    /// the check. A shape that is missing or has the wrong type throws an ArgumentException with
	    /// the layer name and oid.
	    /// </summary>
	    public override void BeforeStart()
	    {
		    _Shape = Layer.LoadShape(Oid);

		    // Setup only once
		    if( !_Setup )
		    {
			    if ((_Shape == null) || 
				    !(_Shape is Shapes.MediaImageShape) &&
				    !(_Shape is Shapes.MediaImageWarpShape) && 
				    !(_Shape is Shapes.MediaVideoShape) &&
				    !(_Shape is Shapes.MediaVideoWarpShape)
				    )
				    throw new ArgumentException(string.Format("Shape not found or shape is not an image {0}.{1}", Layer.Name,Oid));
			    _Setup = true;
		    }


		    base.BeforeStart ();
	    }

        public override void Update(TimeSpan ts, double position, System.Drawing.Graphics graphics)
	    {
		    // Linear blend rounded with Math.Round's default to-even rule. Start 10, end 30 and
		    // position 0.25 give 10 + 5 = 15. Start 0, end 1 and position 0.5 round 0.5 down to 0.
		    int targetJitter = _ParamsStart.Degree + (int) Math.Round( (_ParamsEnd.Degree - _ParamsStart.Degree) * position );

		    // A fresh object is built on each update and carries only Degree, so any other
		    // JitterParams fields stay at their constructor defaults rather than taking the start
		    // or end values.
		    JitterParams p = new JitterParams();
		    p.Degree = targetJitter;

		    // Update filter setup

		    if( _Shape is Shapes.MediaImageShape )
		    {
			    ((Shapes.MediaImageShape) _Shape).ImageFilterParams = p;
		    }
		    else if( _Shape is Shapes.MediaImageWarpShape )
		    {
			    ((Shapes.MediaImageWarpShape) _Shape).ImageFilterParams = p;
		    }
		    else if( _Shape is Shapes.MediaVideoShape )
		    {
			    ((Shapes.MediaVideoShape) _Shape).ImageFilterParams = p;
		    }
		    else if( _Shape is Shapes.MediaVideoWarpShape )
		    {
			    ((Shapes.MediaVideoWarpShape) _Shape).ImageFilterParams = p;
		    }

		    // Update image
		    Layer.UpdateShape(Oid, _Shape);

		    base.Update (ts, position, graphics);

	    }


    }
}
