/*
 * Animates a Gaussian blur on one image or video shape of a layer, from a start radius to an end
 * radius. BeforeStart loads the shape by Oid and, until a check passes, verifies it is one of four
 * media shape types; Update relies on that loaded shape. Each Update interpolates the radius by
 * position, attaches a fresh GaussianBlurParams to the shape and writes the shape back through
 * Layer.UpdateShape. Saved data is base fields, a version, then the start and end parameters, read
 * back in that order.
 */
using System;
using Lorbefen.BrimeNia.Core;
using System.IO;
using System.Drawing;
using VideoTimeline.ImageFilter;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventImageGaussianBlur : EventBase
    {
        BaseShape _Shape = null;
        private bool _Setup = false;

        private GaussianBlurParams _ParamsStart = new GaussianBlurParams();
        private GaussianBlurParams _ParamsEnd = new GaussianBlurParams();

        public EventImageGaussianBlur(Layer layer, int oid)
            :base(layer, oid)
        {

        }

        protected override string GetDescription()
        {
            return "Gaussian Blur";
        }

        public GaussianBlurParams ParamsStart
        {
            get { return _ParamsStart; }
        }

        public GaussianBlurParams ParamsEnd
        {
            get { return _ParamsEnd; }
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            short version = reader.ReadInt16();

            // Each parameter object reads its own base data and version, in the same order
            // SaveToStream wrote them.
            _ParamsStart.LoadFromStream(reader);
            _ParamsEnd.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            short version = 100;
            writer.Write(version);
            _ParamsStart.SaveToStream(writer);
            _ParamsEnd.SaveToStream(writer);
        }

        public override void BeforeStart()
        {
            _Shape = Layer.LoadShape(Oid);

            // The shape is reloaded on every start, but its type is checked only until a call
            // passes the check.
            if (!this._Setup)
            {
                if (this._Shape == null ||
                    !(this._Shape is MediaImageShape) &&
                    !(this._Shape is MediaImageWarpShape) &&
                    !(this._Shape is MediaVideoShape) &&
                    !(this._Shape is MediaVideoWarpShape))
                {
                    throw new ArgumentException(string.Format("Shape not found or shape is not an image {0}.{1}", Layer.Name, Oid));
                }
                this._Setup = true;
            }

            base.BeforeStart();
        }

        public override void Update(TimeSpan ts, double position, Graphics graphics)
        {
            // The radius is interpolated linearly and rounded with .NET's default
            // round-half-to-even. Start 0, end 5 at position 0.5 gives Round(2.5) = 2, and start
            // 2, end 10 at 0.3 gives 2 + Round(2.4) = 4.
            int r = this._ParamsStart.Radius + (int)Math.Round((this._ParamsEnd.Radius - this._ParamsStart.Radius) * position);

            // A new object is made each frame, so the shape never holds ParamsStart or ParamsEnd
            // themselves; its constructor radius of 2 is overwritten.
            GaussianBlurParams pars = new GaussianBlurParams();
            pars.Radius = r;

            // Each shape type exposes ImageFilterParams separately, so the assignment is made per
            // type. A shape of any other type gets no parameters but is still passed to
            // UpdateShape.
            if (this._Shape is MediaImageShape)
            {
                (this._Shape as MediaImageShape).ImageFilterParams = pars;
            }
            else if (this._Shape is MediaImageWarpShape)
            {
                (this._Shape as MediaImageWarpShape).ImageFilterParams = pars;
            }
            else if (this._Shape is MediaVideoShape)
            {
                (this._Shape as MediaVideoShape).ImageFilterParams = pars;
            }
            else if (this._Shape is MediaVideoWarpShape)
            {
                (this._Shape as MediaVideoWarpShape).ImageFilterParams = pars;
            }

            // The modified shape is written back every frame so the layer draws with the new
            // radius.
            Layer.UpdateShape(Oid, this._Shape);

            base.Update(ts, position, graphics);
        }


    }
}
