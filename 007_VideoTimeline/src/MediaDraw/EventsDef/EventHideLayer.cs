/*
 * Fades out every non-deleted shape on a layer chosen by name, then hides those shapes, as one
 * timeline event. BeforeStart must run first. It looks the layer up in Layer.Layers, makes each
 * shape visible and records a starting opacity of 1 under the shape's Oid in _FromOpacity. Each
 * Update then walks the same layer and sets every shape's opacity to that recorded value minus the
 * event position. AfterFinish sets every shape invisible. Only the layer name is persisted, behind
 * a version number and a presence byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventHideLayer : EventBase
    {

        private bool _Setup = false;
        private Layer _HideLayer = null;
        private string _HideLayerName = string.Empty;
        /// <summary>
        /// Starting opacity per shape Oid, filled in BeforeStart; Update looks up every non-deleted
        /// shape here, so the keys must cover each of them.
        /// </summary>
        private Dictionary<int, float> _FromOpacity = new Dictionary<int, float>();

        public EventHideLayer(Layer layer, int oid) : base(layer, oid) { }

        protected override string GetDescription()
        {
            return "Hide Layer";
        }

        public string LayerName
        {
            get { return _HideLayerName; }
            set { _HideLayerName = value; }
        }


        #region IVideoEventBase Members

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            short version = reader.ReadInt16();
            // Layout after the base data is an Int16 version, a flag byte, then the name only when
            // the flag is nonzero; an absent name reloads as an empty string.
            if (reader.ReadByte() != 0) _HideLayerName = reader.ReadString();
            else _HideLayerName = string.Empty;
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short version = 100;
            writer.Write(version);
            byte b = (byte)(!string.IsNullOrEmpty(_HideLayerName) ? 1 : 0);
            writer.Write(b);
            if (b != 0) writer.Write(_HideLayerName);
        }

        public override void BeforeStart()
        {
            // The layer is resolved and its shapes are made visible on every run, so a replay
            // fades them out again.
            _HideLayer = null;
            if (_HideLayer == null)
            {
                // An unknown name throws ArgumentException with the name as the parameter name,
                // before _FromOpacity is cleared or any shape is touched.
                _HideLayer = Layer.Layers[_HideLayerName];
                if (_HideLayer == null) throw new ArgumentException("Layer not found", _HideLayerName);

                //Backup & Update
                _FromOpacity.Clear();

                IShapeEnumerator enumerator = _HideLayer.GetEnumerator();
                enumerator.Reset();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.IsDeleted) continue;
                        BaseShape shape = enumerator.LoadShape();
                        // Every shape on the layer must implement IMediaShape, otherwise
                        // mediaShape is null and the next line throws.
                        VideoTimeline.MediaDraw.Shapes.IMediaShape mediaShape = shape as VideoTimeline.MediaDraw.Shapes.IMediaShape;
                        if (!mediaShape.Visible)
                        {
                            mediaShape.Visible = true;
                            enumerator.UpdateShape(shape);
                        }
                        // Dictionary.Add throws if the same Oid appears twice during one pass.
                        _FromOpacity.Add(shape.Oid, 1);
                    }
                }
                finally
                {
                    // Placed in finally so the enumerator's filter is cancelled even when loading
                    // or updating a shape throws.
                    enumerator.CancelFilter();
                }
            }
            _Setup = false;
            base.BeforeStart();
        }

        public override void Update(TimeSpan t, double position, System.Drawing.Graphics graphics)
        {
            IShapeEnumerator enumerator =_HideLayer.GetEnumerator();
            enumerator.Reset();
            try
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.IsDeleted) continue;
                    BaseShape shape = enumerator.LoadShape();
                    VideoTimeline.MediaDraw.Shapes.IMediaShape mediaShape = shape as VideoTimeline.MediaDraw.Shapes.IMediaShape;
                    // Position is subtracted from the recorded 1: position 0.3 gives opacity 0.7
                    // and position 1 gives 0. A negative result is skipped, so the shape keeps the
                    // last opacity it was given.
                    float opacity = _FromOpacity[shape.Oid] - (float)position;
                    if (opacity < 0) continue;
                    mediaShape.SetOpacity(opacity);
                    enumerator.UpdateShape(shape);
                }
            }
            finally
            {
                enumerator.CancelFilter();
            }
            // Flags that at least one Update has run since BeforeStart reset it.
            if (!_Setup) _Setup = true;
            base.Update(t, position, graphics);
        }

        public override void AfterFinish()
        {
            IShapeEnumerator enumerator = _HideLayer.GetEnumerator();
            enumerator.Reset();
            try
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.IsDeleted) continue;
                    BaseShape shape = enumerator.LoadShape();
                    int oid = enumerator.Oid;
                    VideoTimeline.MediaDraw.Shapes.IMediaShape mediaShape = shape as VideoTimeline.MediaDraw.Shapes.IMediaShape;
                    // Hides every non-deleted shape, whatever opacity the last Update left it
                    // with.
                    mediaShape.Visible = false;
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
