/*
 * Contract for a JPEG 2000 reader built around an IntPtr image handle returned by OpenFile. Every
 * other method except GetLastError takes that handle, up to and including Close.
 */
using System;

namespace SolleVik.Core
{
    public interface IJpeg2000Reader
    {
		string GetLastError();
		IntPtr OpenFile(string filename);
		Jpeg2000Info GetInfo(IntPtr image);
		bool Decode(IntPtr image, ref IntPtr buffer, ref int size, string options, ref int pitch);
		bool SelectTiles(IntPtr image, int startTile, int endTile, bool select);
		bool GetResolutions(IntPtr image, ref int resolutions);
		bool GetResolutionDimensions(IntPtr image, int resLevel, out int width, out int height);
		bool Close(IntPtr image);
	}
}
