// Stand-in for System.Speech.AudioFormat: the two enums text-to-speech items keep (stored as one byte each).
namespace System.Speech.AudioFormat
{
    public enum AudioBitsPerSample { Eight = 8, Sixteen = 16 }

    public enum AudioChannel { Mono = 1, Stereo = 2 }
}
