using System.IO;

namespace Shared
{
    /// <summary>
    /// Turns the embedded string resource into the table StringResources reads. No encoded table
    /// ships with the program and none is decoded: the table is blank (all zero bytes), long enough
    /// for the highest offset read (93220) plus four, so every hidden string reads as empty.
    /// </summary>
    internal static class PayloadDecoder
    {
        const int TableLength = 93220 + 4;

        internal static byte[] DecodePayload(Stream payload)
        {
            if (payload != null) payload.Dispose();
            return new byte[TableLength];
        }
    }
}
