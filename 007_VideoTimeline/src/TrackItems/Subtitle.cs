/*
 * Stores timed dialog lines and writes them to a binary stream. A list header of version and count
 * comes first, followed by one record per subtitle. Each record holds its own version, the start
 * and end in milliseconds, and a flag byte that says whether a dialog string follows.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace VideoTimeline.TrackItems
{
  public class Subtitle
  {
    private TimeSpan start = TimeSpan.Zero;
    private TimeSpan end = TimeSpan.Zero;
    private string dialog;

    public TimeSpan Start
    {
      get { return this.start; }
      set { this.start = value; }
    }

    public TimeSpan End
    {
      get { return this.end; }
      set { this.end = value; }
    }

    public string Dialog
    {
      get { return this.dialog; }
      set { this.dialog = value; }
    }

    public void LoadFromStream(BinaryReader reader)
    {
      short version = reader.ReadInt16();
      this.Start = TimeSpan.FromMilliseconds(reader.ReadDouble());
      this.End = TimeSpan.FromMilliseconds(reader.ReadDouble());
      // A zero flag yields an empty string, so a null dialog that was saved comes back as
      // string.Empty.
      this.Dialog = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
    }

    public void SaveToStream(BinaryWriter writer)
    {
      short version = 100;
      writer.Write(version);
      writer.Write(this.Start.TotalMilliseconds);
      writer.Write(this.End.TotalMilliseconds);
      // Null and empty dialogs both write flag 0 and no string.
      byte flagDialog = (!string.IsNullOrEmpty(this.Dialog)) ? (byte)1 : (byte)0;
      writer.Write(flagDialog);

      if (flagDialog != 0)
        writer.Write(this.Dialog);
    }
  }

  /// <summary>
  /// A collection of subtitles.
  /// </summary>
  public class Subtitles : List<Subtitle>
  {
    /// <summary>
    /// Loads data.
    /// </summary>
    public void LoadFromStream(BinaryReader reader)
    {
      short version = reader.ReadInt16();
      int count = reader.ReadInt32();
      // Existing entries are cleared before reading, so loading replaces the list rather than
      // appending to it.
      this.Clear();

      for (int i = 0; i < count; i++)
      {
        Subtitle sub = new Subtitle();
        sub.LoadFromStream(reader);
        this.Add(sub);
      }
    }

    /// <summary>
    /// Write to stream
    /// </summary>
    public void SaveToStream(BinaryWriter writer)
    {
      short version = 100;
      writer.Write(version);
      // The count is written ahead of the records so LoadFromStream knows how many to read.
      int count = this.Count;
      writer.Write(count);

      foreach (Subtitle sub in this)
      {
        sub.SaveToStream(writer);
      }
    }
  }
}
