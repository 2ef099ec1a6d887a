// Stand-in for the video encoder FormCreateVideo.RenderVideo starts (the program beside Marketing.exe
// whose name the code reads from its hidden string table). It takes the command lines RenderVideo
// builds: the project file first, then the output file, with the numbers (width, height, audio
// sample rate, frame rate) where the command line has them. It draws every frame of the project
// with VideoTimeline and pipes them to /usr/bin/ffmpeg, which writes the output file. Exit code 0
// on success; otherwise the error text goes to standard error.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using VideoTimeline;
using VideoTimeline.MediaDraw;

namespace TimelineEncoder
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                // Numbers before the output file are the frame size, numbers after it the audio
                // sample rate and the frame rate.
                var size = new List<double>();
                var rates = new List<double>();
                string output = null;
                for (int i = 1; i < args.Length; i++)
                {
                    double n;
                    if (double.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n)) (output == null ? size : rates).Add(n);
                    else if (output == null) output = args[i];
                }
                if (args.Length == 0 || output == null) throw new ArgumentException("usage: TimelineEncoder project [width height] output [samplerate] [framerate]");

                MediaGlobals.RegisterMediaShapes();
                TracksSource source = new TracksSource();
                source.Storage = new MemSourceStorage(source);
                source.Open(args[0], null);
                if (!source.IsOpened || source.Tracks.Count == 0) throw new FileNotFoundException("No project in " + args[0]);
                if (size.Count >= 2) { source.Width = (int)size[0]; source.Height = (int)size[1]; }
                double rate = rates.Count >= 2 ? rates[1] : source.FrameRate;
                if (rate <= 0) rate = 25;
                source.FrameRate = rate;
                int frames = Math.Max(1, source.TotalFrames);

                string format = Path.GetExtension(output).Trim('.').Length == 0 ? "-f mp4 " : "";
                var info = new ProcessStartInfo("/usr/bin/ffmpeg", string.Format(CultureInfo.InvariantCulture,
                    "-y -loglevel error -f rawvideo -pix_fmt bgra -s {0}x{1} -r {2} -i - -pix_fmt yuv420p {3}\"{4}\"",
                    source.Width, source.Height, rate, format, output));
                info.UseShellExecute = false;
                info.RedirectStandardInput = true;
                using (Process ffmpeg = Process.Start(info))
                {
                    Stream input = ffmpeg.StandardInput.BaseStream;
                    byte[] row = new byte[source.Width * 4];
                    for (int f = 0; f < frames; f++)
                        using (Bitmap frame = (Bitmap)source.GetImageAtSampleTime(TimeSpan.FromSeconds(f / rate), true))
                        using (Bitmap argb = frame.Clone(new Rectangle(0, 0, source.Width, source.Height), PixelFormat.Format32bppArgb))
                        {
                            BitmapData data = argb.LockBits(new Rectangle(0, 0, argb.Width, argb.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                            for (int y = 0; y < argb.Height; y++)
                            {
                                System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                                input.Write(row, 0, row.Length);
                            }
                            argb.UnlockBits(data);
                        }
                    input.Close();
                    ffmpeg.WaitForExit();
                    if (ffmpeg.ExitCode != 0) throw new IOException("ffmpeg failed with exit code " + ffmpeg.ExitCode);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
