/*
 * Fades a shape in during an event. BeforeStart checks on its first run that the shape exists,
 * Update makes the shape visible on its first pass and sets its opacity to the position value, and
 * AfterFinish leaves it visible.
 */
using System;
using System.IO;
using System.Drawing;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes;
namespace VideoTimeline.MediaDraw.EventsDef
{
	public class EventShow : EventBase
	{

		#region Fields
		private bool _Init;
		private float _FromOpacity;
		private bool _read;
		#endregion

		#region Public methods
		public EventShow(Layer layer, int oid)
			: base(layer, oid) {}

		protected override string GetDescription() { return "Show Shape"; }

		public override void LoadFromStream(BinaryReader reader)
		{
			base.LoadFromStream(reader);
			// Only the version written by SaveToStream is read; this event stores nothing else of
			// its own.
			reader.ReadInt16();
		}

		public override void SaveToStream(BinaryWriter writer)
		{
			base.SaveToStream(writer);
			const Int16 iVersion = 100;
			writer.Write(iVersion);
		}

		public override void BeforeStart()
		{
			if (!_read)
			{
				BaseShape s = Layer.LoadShape(Oid);
				if (s == null) throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));
				_read = true;
				_FromOpacity = 0f;
			}
			// Clearing _Init on every run makes the first Update of each run, not just the first
			// run, turn the shape visible.
			_Init = false;
			base.BeforeStart();
		}

		public override void Update(TimeSpan t, double position, Graphics graphics)
		{
			float opacity = (float)position;
			// _FromOpacity is 0 after the first BeforeStart, so only a negative position skips the
			// update.
			if (opacity < _FromOpacity) return;
			BaseShape s = Layer.LoadShape(Oid);
			IMediaShape ms = s as IMediaShape;
			if (!_Init)
			{
				_Init = true;
				if (!ms.Visible) ms.Visible = true;
			}
			ms.SetOpacity(opacity);
			Layer.UpdateShape(Oid, s);
			base.Update(t, position, graphics);
		}

		public override void AfterFinish()
		{
			BaseShape s = Layer.LoadShape(Oid);
			IMediaShape ms = s as IMediaShape;
			ms.Visible = true;
			Layer.UpdateShape(Oid, s);			
			base.AfterFinish();
		}
		#endregion
	}
}
