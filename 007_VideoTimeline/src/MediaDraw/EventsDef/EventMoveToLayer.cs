/*
 * Moves a shape to the layer named by LayerName when the event finishes. The constructor sets a
 * zero duration, so the move happens at the delay point: once the time passes StartOn, AnimateAt
 * goes straight to AfterFinish. BeforeStart only checks that the shape exists. AfterFinish deletes
 * the shape from the old layer, adds it to the new one and points Layer and Oid at its new place.
 */
using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.EventsDef
{
    /// <summary>
    /// Event to move shape from one layer to another.
    /// </summary>
    public class EventMoveToLayer : EventBase
    {
        private string _LayerName;

        public EventMoveToLayer(Layer layer, int oid) : base(layer, oid)
        {
            Duration = 0;
        }

        protected override string GetDescription()
        {
            return string.Format("Move to Layer {0}", LayerName);
        }

        private bool _Setup = false;
        private bool _ReadDone = false;

        public string LayerName
        {
            get { return _LayerName; }
            set { _LayerName = value; }
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            short version = reader.ReadInt16();
            // A flag byte of zero means no name was saved, and the name then loads as an empty
            // string.
            LayerName = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            var version = (short)100;
            writer.Write(version);
            var b = string.IsNullOrEmpty(LayerName) ? (byte) 0 : (byte) 1;
            writer.Write(b);
            if (b != 0) writer.Write(LayerName);
        }

        public override void BeforeStart()
        {
            if (!_Setup)
            {
                _Setup = true;
                if (!_ReadDone)
                {
                    var shape = Layer.LoadShape(Oid);
                    if (shape == null) throw new System.ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));
                    _ReadDone = true;
                }
            }
            base.BeforeStart();
        }

        public override void AfterFinish()
        {
            // The match ignores case. When the target is the current layer, nothing moves.
            if (string.Compare(LayerName, Layer.Name, true) == 0) return;

            var newLayer = Layer.Layers[LayerName];
            if (newLayer == null) return;

            // get shape and transfer
            var shape = Layer.LoadShape(Oid); 
            shape.UpdateBounds(Grapher);

            Layer.DeleteShape(Oid);

            var newOid = newLayer.AddShape(shape);
            // Updating Layer and Oid lets later calls find the shape under its new layer and id.
            Layer = newLayer;
            Oid = newOid;

            base.AfterFinish();
        }
    }
}
