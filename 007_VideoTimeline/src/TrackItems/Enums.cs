namespace VideoTimeline.TrackItems
{
    /// <summary>How an image or video item fills the frame; stored as one byte.</summary>
    public enum ZoomMode { ZoomFullVideoSize, StretchToFrame }

    /// <summary>What a subtitles item produces: shown text, or speech.</summary>
    public enum SubtitleSelection { Text, Speech }

    /// <summary>Which streams of a video item are used.</summary>
    public enum VideoAudioSelection { Both, AudioOnly }
}
