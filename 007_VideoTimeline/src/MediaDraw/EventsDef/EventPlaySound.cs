/*
 * Holds the settings of a sound event and persists them to a versioned binary stream: a file, a
 * URL, the volume, fade-in and fade-out percentages, and an offset cut from the start. Update
 * passes through to base.Update only once per run. BeforeStart and AfterFinish clear _Playing, and
 * the first Update sets it, so later Update calls return early.
 */
using System;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventPlaySound : EventBase
    {
        private string _SoundFile;
        private string _UrlSound;
        /// <summary>
        /// True after the first Update of a run; it blocks further base.Update calls until
        /// BeforeStart or AfterFinish clears it.
        /// </summary>
        private bool _Playing = false;
        private double _FadeInPercent = 0;
        private double _FadeOutPercent = 0;
        private float _Volume = 1;
        private TimeSpan _CutFromStart = TimeSpan.FromMilliseconds(0);

        public EventPlaySound(Layer layer, int oid) : base(layer, oid) { }

        protected override string GetDescription()
        {
            return "Play Sound";
        }

        public string SoundFile
        {
            get { return _SoundFile; }
            set { _SoundFile = value; }
        }

        public string UrlSound
        {
            get { return _UrlSound; }
            set { _UrlSound = value; }
        }
        public double FadeInPercent
        {
            get { return _FadeInPercent; }
            set { _FadeInPercent = value; }
        }

        public double FadeOutPercent
        {
            get { return _FadeOutPercent; }
            set { _FadeOutPercent = value; }
        }

        public float Volume
        {
            get { return _Volume; }
            set { _Volume = value; }
        }

        public TimeSpan CutFromStart
        {
            get { return _CutFromStart;}
            set
            {
                _CutFromStart = value;
            }
        }

        #region IVideoEventBase Members

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            short version = reader.ReadInt16();
            if (reader.ReadByte() != 0) _SoundFile = reader.ReadString();
            else _SoundFile = string.Empty;
            _Volume = reader.ReadSingle();

            // Version 100 streams stop after the volume, so the fade, URL and cut fields keep
            // whatever values the object already had, which are the field defaults on a new
            // instance.
            if (version > 100)
            {
                _FadeInPercent = reader.ReadDouble();
                _FadeOutPercent = reader.ReadDouble();
                if (reader.ReadByte() != 0) _UrlSound = reader.ReadString();
                else _UrlSound = string.Empty;
                _CutFromStart = TimeSpan.FromMilliseconds(reader.ReadDouble());
            }
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            // Always writes the version 101 layout, so every saved event carries the fade, URL and
            // cut fields that the version check in LoadFromStream reads back.
            short version = 101;
            writer.Write(version);
            byte b = (byte)(!string.IsNullOrEmpty(_SoundFile) ? 1 : 0);
            writer.Write(b);
            if (b > 0) writer.Write(_SoundFile);
            writer.Write(_Volume);
            writer.Write(_FadeInPercent);
            writer.Write(_FadeOutPercent);
            b = (byte)(!string.IsNullOrEmpty(_UrlSound) ? 1 : 0);
            writer.Write(b);
            if (b > 0) writer.Write(_UrlSound);

            // Stored as a double in milliseconds, so a 1.5 second cut is written as 1500.
            writer.Write(_CutFromStart.TotalMilliseconds);
        }

        public override void BeforeStart()
        {
            _Playing = false;
            base.BeforeStart();
        }

        public override void Update(TimeSpan t, double position, System.Drawing.Graphics graphics)
        {
            // Example: after BeforeStart, Update calls at positions 0.1, 0.2 and 0.3 forward only
            // the 0.1 call to base.Update.
            if (_Playing) return;
            _Playing = true;
            base.Update(t, position, graphics);
        }

        public override void AfterFinish()
        {
            _Playing = false;
            base.AfterFinish();
        }

        #endregion
    }
}
