/*
 * A timeline event with zero duration, tied to one shape of a layer by its Oid. On the first
 * BeforeStart of each run it checks that the layer can load that shape and throws
 * ArgumentException if it cannot. AfterFinish clears the flag so the next run checks again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.EventsDef
{
   public class EventSendToBack : EventBase
   {
      /// <summary>
      /// Set once the shape lookup has succeeded, so repeated BeforeStart calls in one run skip the
      /// LoadShape check.
      /// </summary>
      private bool _Init;
      public EventSendToBack(Layer layer, int oid):base(layer, oid)
      {
         this.Duration = 0.0;
      }

      protected override string GetDescription()
      {
         return "Send Shape to Back";
      }

      public override void BeforeStart()
      {
         if (!this._Init)
         {
            _Init = true;
            BaseShape shape = Layer.LoadShape(Oid);
            if (shape == null)
               throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));
         }
         base.BeforeStart();
      }

      public override void Update(TimeSpan t, double position, Graphics graphics)
      {
         base.Update(t, position, graphics);
      }

      public override void AfterFinish()
      {
         this._Init = false;
         base.AfterFinish();
      }
   }
}
