using System;
using Lorbefen.BrimeNia.Core;
using System.IO;
using System.Drawing;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.EventsDef
{
  /// <summary>
  /// EventTypewriterText is basically a chagne of string value based on the timeline -
  /// sort of ticking clock.
  /// </summary>
  public class EventTypewriterText : EventBase
  {
    #region Members

    /// <summary>
    /// The original text is captured only once, so a restart does not pick up already shortened
    /// text.
    /// </summary>
    bool _Setup = false;
    string _OriginalText;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the EventTypewriterText class
    /// </summary>
    /// <param name="layer">Layer containing the shape</param>
    /// <param name="oid">Object id</param>
    public EventTypewriterText(Layer layer, int oid)
      : base(layer, oid)
    {
    }
 
    #endregion

    #region EventBase implementation

    /// <summary>
    /// Format type description
    /// </summary>
    /// <returns></returns>
    protected override string GetDescription()
    {
      return "Typewriter Text";
    }

    /// <summary>
    /// Load description of event from stream
    /// </summary>
    /// <param name="reader"></param>
    public override void LoadFromStream(BinaryReader reader)
    {
      // Load base class
      base.LoadFromStream(reader);

      // Format
      short version = reader.ReadInt16();
    }

    /// <summary>
    /// Save description of event to stream
    /// </summary>
    /// <param name="writer"></param>
    public override void SaveToStream(BinaryWriter writer)
    {
      // Save base class
      base.SaveToStream(writer);

      // Format
      short version = 100;
      writer.Write(version);
    }

    /// <summary>
    /// Event started
    /// </summary>
    public override void BeforeStart()
    {
      // By the next start the shape may still hold truncated text, so the first snapshot is kept.
      if (!_Setup)
      {
        // Get the text

        BaseShape shape = Layer.LoadShape(Oid);
        if (shape == null)
          throw new ArgumentException(string.Format("Object not found {0}.{1}", Layer.Name, Oid));

        // This check lets Update and AfterFinish cast without testing again.
        if (!(shape is MediaTextExShape))
          throw new ArgumentException("Not a text object !");

        _OriginalText = ((MediaTextExShape)shape).Text;                
      }
      _Setup = true;
      
      base.BeforeStart();
    }

    /// <summary>
    /// Recalculate all spatial dependencies based on event start time and current event progress.
    /// This is the most important method
    /// </summary>
    public override void Update(TimeSpan t, double position, Graphics graphics)
    {
      // With no captured text, the shape is left untouched.
      if (string.IsNullOrEmpty(_OriginalText))
        return;

      // Number of characters to show
      int maxChars = _OriginalText.Length;
      // The result is clamped to 0..length. For example, 12 chars at 0.5 gives 6. Banker's
      // rounding makes 5 chars at 0.5 give 2.
      int chars = (int)Math.Max(0, Math.Min(maxChars, Math.Round((double)maxChars * position)));

      string newText = chars > 0 ? _OriginalText.Substring(0, chars) : string.Empty;

      // Re-load the shape (clone)
      BaseShape shape = Layer.LoadShape(Oid);
      ((MediaTextExShape)shape).Text = newText;
      shape.UpdateBounds(Grapher);

      // LoadShape returns a copy, so the change must be written back.
      Layer.UpdateShape(Oid, shape); 
      
      base.Update(t, position, graphics);
    }

    /// <summary>
    /// Event ended
    /// </summary>
    public override void AfterFinish()
    {
      // Set the original value
      BaseShape shape = Layer.LoadShape(Oid);
      ((MediaTextExShape)shape).Text = _OriginalText;
      // The full captured text is restored, so the caption ends complete whatever the last
      // position was.
      shape.UpdateBounds(Grapher);

      Layer.UpdateShape(Oid, shape);

      base.AfterFinish();
    }

    #endregion
  }
}
