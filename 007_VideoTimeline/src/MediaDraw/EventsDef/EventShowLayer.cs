/*
 * Fades in every non-deleted shape on a layer chosen by name and leaves them visible, as one
 * timeline event. BeforeStart resolves the layer through Layer.Layers.DataSource.Layers, sets each
 * shape visible and records a starting opacity of 0 per shape Oid. It must run before Update and
 * AfterFinish, which use the resolved layer. Update sets each shape's opacity straight to the
 * event position, and AfterFinish sets every shape visible again. The description shows the layer
 * name, and only that name is persisted, behind a version number and a presence byte.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventShowLayer : EventBase
    {

        private bool _Init = false;
        private Layer _Layer = null;
        private string _LayerName = string.Empty;
        /// <summary>
        /// Lower bound per shape Oid for the opacity Update applies; Update looks up every
        /// non-deleted shape here.
        /// </summary>
        private Dictionary<int, float> _FromOpacity = new Dictionary<int, float>();

        public EventShowLayer(Layer layer, int oid) : base(layer, oid) { }

        protected override string GetDescription()
        {
            return string.Format("Show Layer [{0}]", _LayerName);
        }

        public string LayerName
        {
            get { return _LayerName; }
            set { _LayerName = value; }
        }


        #region IVideoEventBase Members

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            short version = reader.ReadInt16();
            // Same layout as the save: an Int16 version, a flag byte, then the name only if the
            // flag is nonzero; otherwise the name is empty.
            if (reader.ReadByte() != 0) _LayerName = reader.ReadString();
            else _LayerName = string.Empty;
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short version = 100;
            writer.Write(version);
            byte b = (byte)(!string.IsNullOrEmpty(_LayerName) ? 1 : 0);
            writer.Write(b);
            if (b != 0) writer.Write(_LayerName);
        }

        public override void BeforeStart()
        {
            // The layer is resolved and shapes are prepared on every run, so a renamed layer or
            // shapes added since the previous run are picked up.
            _Layer = null;
            if (_Layer == null)
            {
                // Looked up through the data source's layer collection rather than the owning
                // layer's collection. An unknown name throws ArgumentException carrying the name.
                _Layer = Layer.Layers.DataSource.Layers[_LayerName];
                if (_Layer == null) throw new ArgumentException("Layer not found", _LayerName);

                //Backup & Update
                _FromOpacity.Clear();

                IShapeEnumerator enumerator = _Layer.GetEnumerator();
                enumerator.Reset();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.IsDeleted) continue;
                        BaseShape shape = enumerator.LoadShape();
                        // A shape that does not implement IMediaShape leaves mediaShape null, and
                        // the next line throws.
                        VideoTimeline.MediaDraw.Shapes.IMediaShape mediaShape = shape as VideoTimeline.MediaDraw.Shapes.IMediaShape;
                        if (!mediaShape.Visible)
                        {
                            mediaShape.Visible = true;
                            enumerator.UpdateShape(shape);
                        }
                        // Add throws on a repeated Oid within one pass.
                        _FromOpacity.Add(shape.Oid, 0);
                    }
                }
                finally
                {
                    enumerator.CancelFilter();
                }
            }
            _Init = false;
            base.BeforeStart();
        }

        public override void Update(TimeSpan t, double position, System.Drawing.Graphics graphics)
        {
            float fpos = (float)position;
            IShapeEnumerator enumerator = _Layer.GetEnumerator();
            enumerator.Reset();
            try
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.IsDeleted) continue;
                    BaseShape shape = enumerator.LoadShape();
                    VideoTimeline.MediaDraw.Shapes.IMediaShape mediaShape = shape as VideoTimeline.MediaDraw.Shapes.IMediaShape;
                    // A position below the recorded 0 is skipped. Otherwise the position is used
                    // directly as opacity, so position 0.4 gives opacity 0.4 and position 1 gives
                    // 1.
                    if (fpos < _FromOpacity[shape.Oid]) continue;
                    mediaShape.SetOpacity(fpos);
                    enumerator.UpdateShape(shape);
                }
            }
            finally
            {
                enumerator.CancelFilter();
            }
            // Marks that an Update has run since BeforeStart.
            if (!_Init) _Init = true;
            base.Update(t, position, graphics);
        }

        public override void AfterFinish()
        {
            IShapeEnumerator enumerator = _Layer.GetEnumerator();
            enumerator.Reset();
            try
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.IsDeleted) continue;
                    BaseShape shape = enumerator.LoadShape();
                    int oid = enumerator.Oid;
                    VideoTimeline.MediaDraw.Shapes.IMediaShape mediaShape = shape as VideoTimeline.MediaDraw.Shapes.IMediaShape;
                    // Leaves each shape visible after the event, whatever opacity the last Update
                    // set.
                    mediaShape.Visible = true;
                    enumerator.UpdateShape(shape);
                }
            }
            finally
            {
                enumerator.CancelFilter();
            }
            base.AfterFinish();
        }
        #endregion
    }
}
