/*
 * Holds settings objects for particle counters, each with an Id, that write themselves to a binary
 * stream and read themselves back. Each concrete class writes an Int16 format version of 100, then
 * a one-byte flag that says whether an Id string follows, then its own numeric fields in a fixed
 * order. Its LoadFromStream reads the same fields back in that order and only skips the version.
 * Nothing marks where one field ends, so a class's save and load must match field for field. If
 * they don't, every value after the first mismatch is read from the wrong bytes.
 */
using System;
using System.IO;

namespace VideoTimeline.MediaDraw.CustomParticles
{
   /// <summary>
   /// Base for the counter settings types: subclasses supply the Id and the stream format, and
   /// ToString builds a display name from them.
   /// </summary>
   public abstract class CounterInfo : IPersistInfo
   {
      public abstract string Id { get; set; }
      public abstract void LoadFromStream(BinaryReader reader);
      public abstract void SaveToStream(BinaryWriter writer);

      /// <summary>
      /// An Id that is null or empty falls back to the runtime class name, so a BlastInfo whose Id
      /// is "" shows as "BlastInfo".
      /// </summary>
      public override string ToString()
      {
         return !string.IsNullOrEmpty(Id) ? Id : GetType().Name;
      }
   }

   public class BlastInfo : CounterInfo
   {
      #region Fields

      /// <summary>
      /// Default Id for a new object; a saved empty Id loads back as string.Empty, not this
      /// default, because its flag byte is 0 and no string is read.
      /// </summary>
      private string _Id = "Blast";
      private float _StartMin;
      private float _StartMax;
      private Boolean _UseRange;

      #endregion Fields

      #region Public Properties

      public override string Id
      {
         get { return _Id; }
         set { _Id = value; }
      }

      public float StartMin
      {
         get { return _StartMin; }
         set { _StartMin = value; }
      }

      public float StartMax
      {
         get { return _StartMax; }
         set { _StartMax = value; }
      }

      public Boolean UseRange
      {
         get { return _UseRange; }
         set { _UseRange = value; }
      }

      #endregion Public Properties

      #region Public methods

      public override void LoadFromStream(BinaryReader reader)
      {
         // The Int16 that SaveToStream writes as 100 is read only to move past it; its value does
         // not change how the rest is read.
         reader.ReadInt16(); // version
         // The flag byte decides whether a BinaryWriter length-prefixed string follows; any
         // nonzero byte counts as present, and 0 gives string.Empty.
         Id = reader.ReadByte() != (Byte) 0 ? reader.ReadString() : string.Empty;
         StartMin = reader.ReadSingle();
         StartMax = reader.ReadSingle();
         UseRange = reader.ReadBoolean();
      }

      public override void SaveToStream(BinaryWriter writer)
      {
         // The version goes first as two little-endian bytes, ahead of the Id flag.
         const Int16 version = 100;
         writer.Write(version);

         // A null Id and an empty Id both write flag 0 and no string, so both load back as
         // string.Empty.
         Byte btemp = !string.IsNullOrEmpty(Id) ? (Byte) 1 : (Byte) 0;
         writer.Write(btemp);
         if (btemp != (Byte) 0) writer.Write(Id);

         // Two 4-byte floats and a 1-byte bool follow in the order LoadFromStream reads them; with
         // Id "Blast" the record is 2 + 1 + 6 + 4 + 4 + 1 = 18 bytes.
         writer.Write(StartMin);
         writer.Write(StartMax);
         writer.Write(UseRange);
      }

      #endregion Public methods
   }

   /// <summary>
   /// Counter settings holding a float Period and an unsigned Quantity, stored after the shared
   /// version and Id header.
   /// </summary>
   public class PulseInfo : CounterInfo
   {
      #region Fields

      private string _Id = "Pulse";
      private float _Period;
      private uint _Quantity;

      #endregion

      #region Public Properties

      public override string Id
      {
         get { return _Id; }
         set { _Id = value; }
      }

      public float Period
      {
         get { return _Period; }
         set { _Period = value; }
      }

      public uint Quantity
      {
         get { return _Quantity; }
         set { _Quantity = value; }
      }

      #endregion

      #region Public methods

      public override void LoadFromStream(BinaryReader reader)
      {
         reader.ReadInt16(); // version
         Id = reader.ReadByte() != (Byte) 0 ? reader.ReadString() : string.Empty;
         Period = reader.ReadSingle();
         // Quantity is read as 4 unsigned bytes, matching the uint that SaveToStream writes.
         Quantity = reader.ReadUInt32();
      }

      public override void SaveToStream(BinaryWriter writer)
      {
         const Int16 version = 100;
         writer.Write(version);

         Byte btemp = !string.IsNullOrEmpty(Id) ? (Byte) 1 : (Byte) 0;
         writer.Write(btemp);
         if (btemp != (Byte) 0) writer.Write(Id);

         // Period takes 4 bytes and Quantity 4 bytes, so with Id "Pulse" the record is 2 + 1 + 6 +
         // 4 + 4 = 17 bytes.
         writer.Write(Period);
         writer.Write(Quantity);
      }

      #endregion Public methods
   }

   /// <summary>
   /// Counter settings with a rate range and a period, all floats, saved as three 4-byte values
   /// after the header.
   /// </summary>
   public class SineCounterInfo : CounterInfo
   {
      #region Fields

      private string _Id = "Sine Counter";
      private float _RateMin;
      private float _RateMax;
      private float _Period;

      #endregion Fields

      #region Public Properties

      public override string Id
      {
         get { return _Id; }
         set { _Id = value; }
      }

      public float RateMin
      {
         get { return _RateMin; }
         set { _RateMin = value; }
      }

      public float RateMax
      {
         get { return _RateMax; }
         set { _RateMax = value; }
      }

      public float Period
      {
         get { return _Period; }
         set { _Period = value; }
      }

      #endregion Public Properties

      #region Public methods

      public override void LoadFromStream(BinaryReader reader)
      {
         reader.ReadInt16(); // version
         Id = reader.ReadByte() != (Byte) 0 ? reader.ReadString() : string.Empty;
         RateMin = reader.ReadSingle();
         RateMax = reader.ReadSingle();
         Period = reader.ReadSingle();
      }

      public override void SaveToStream(BinaryWriter writer)
      {
         const Int16 version = 100;
         writer.Write(version);

         Byte btemp = !string.IsNullOrEmpty(Id) ? (Byte) 1 : (Byte) 0;
         writer.Write(btemp);
         if (btemp != (Byte) 0) writer.Write(Id);

         // RateMin, RateMax and Period go out in the order LoadFromStream reads them; swapping any
         // two would load each into the other's property with no error raised.
         writer.Write(RateMin);
         writer.Write(RateMax);
         writer.Write(Period);
      }

      #endregion Public methods
   }

   /// <summary>
   /// Counter settings holding only a rate range; after the header its record is two floats, eight
   /// bytes.
   /// </summary>
   public class SteadyInfo : CounterInfo
   {
      #region Fields

      private string _Id = "Steady";
      private float _RateMin;
      private float _RateMax;

      #endregion Fields

      #region Public Properties

      public override string Id
      {
         get { return _Id; }
         set { _Id = value; }
      }

      public float RateMin
      {
         get { return _RateMin; }
         set { _RateMin = value; }
      }

      public float RateMax
      {
         get { return _RateMax; }
         set { _RateMax = value; }
      }

      #endregion Public Properties

      #region Public methods

      public override void LoadFromStream(BinaryReader reader)
      {
         reader.ReadInt16(); // version
         Id = reader.ReadByte() != (Byte) 0 ? reader.ReadString() : string.Empty;
         RateMin = reader.ReadSingle();
         RateMax = reader.ReadSingle();
      }

      public override void SaveToStream(BinaryWriter writer)
      {
         const Int16 version = 100;
         writer.Write(version);

         Byte btemp = !string.IsNullOrEmpty(Id) ? (Byte) 1 : (Byte) 0;
         writer.Write(btemp);
         if (btemp != (Byte) 0) writer.Write(Id);

         writer.Write(RateMin);
         writer.Write(RateMax);
      }

      #endregion Public methods
   }

   /// <summary>
   /// Counter settings for a particle count spread over a duration with an easing choice; the two
   /// easing values are stored as single bytes.
   /// </summary>
   public class TimePeriodInfo : CounterInfo
   {
      #region Fields

      private string _Id = "Time Period";
      private uint _NumParticles;
      private float _Duration;
      private VideoTimeline.FlintSharp.Easing.EaseCategory _EaseCategory;
      private VideoTimeline.FlintSharp.Easing.EaseType _EaseType;

      #endregion Fields

      #region Public Properties

      public override string Id
      {
         get { return _Id; }
         set { _Id = value; }
      }

      public uint NumParticles
      {
         get { return _NumParticles; }
         set { _NumParticles = value; }
      }

      public float Duration
      {
         get { return _Duration; }
         set { _Duration = value; }
      }

      public VideoTimeline.FlintSharp.Easing.EaseCategory EaseCategory
      {
         get { return _EaseCategory; }
         set { _EaseCategory = value; }
      }

      public VideoTimeline.FlintSharp.Easing.EaseType EaseType
      {
         get { return _EaseType; }
         set { _EaseType = value; }
      }

      #endregion Public Properties

      #region Public methods

      public override void LoadFromStream(BinaryReader reader)
      {
         reader.ReadInt16(); // version
         Id = reader.ReadByte() != (Byte) 0 ? reader.ReadString() : string.Empty;
         NumParticles = reader.ReadUInt32();
         Duration = reader.ReadSingle();
         // Each easing enum is rebuilt from one byte by a cast, and the cast accepts any byte,
         // including one that matches no named member.
         EaseCategory = (VideoTimeline.FlintSharp.Easing.EaseCategory) reader.ReadByte();
         EaseType = (VideoTimeline.FlintSharp.Easing.EaseType) reader.ReadByte();
      }

      public override void SaveToStream(BinaryWriter writer)
      {
         const Int16 version = 100;
         writer.Write(version);

         Byte btemp = !string.IsNullOrEmpty(Id) ? (Byte) 1 : (Byte) 0;
         writer.Write(btemp);
         if (btemp != (Byte) 0) writer.Write(Id);

         writer.Write(NumParticles);
         writer.Write(Duration);
         // Each enum is narrowed to one byte, so only underlying values 0 to 255 come back
         // unchanged after a save and load.
         writer.Write((Byte) EaseCategory);
         writer.Write((Byte) EaseType);
      }

      #endregion Public methods
   }

}
