/*
 * Caches tile streams in a dictionary keyed by RawTile, alongside a FIFO queue of added keys and a
 * running byte total. Each Add enqueues the key, stores the stream, adds its length, then evicts
 * the oldest-added entries, removing and disposing their streams, until the size in megabytes no
 * longer exceeds MemoryCacheCapacity.
 */
using System.Collections.Generic;

namespace SolleVik.Core.GMap.Internals
{
    using System.IO;

    public class KiberTileCache : Dictionary<RawTile, MemoryStream>
    {
        public double MemoryCacheSize
        {
            get
            {
                // Converts bytes to MiB: 23068672 bytes reads as 22.0, which does not exceed the
                // default cap of 22.
                return memoryCacheSize / 1048576.0;
            }
        }

        Queue<RawTile> Queue = new Queue<RawTile>();

        public int MemoryCacheCapacity = 22; // 22MB

        long memoryCacheSize = 0;

        public void Add(RawTile key, MemoryStream value)
        {
            Queue.Enqueue(key);
            base.Add(key, value);
            memoryCacheSize += value.Length;
            RemoveMemoryOverload();
        }
        
        void Remove(RawTile key)
        {
        }


        internal void RemoveMemoryOverload()
        {
            while (MemoryCacheSize > MemoryCacheCapacity)
            {
                if (Keys.Count > 0)
                {
                    RawTile k = Queue.Dequeue();
                    // A lookup or removal that throws is swallowed, leaving the byte total
                    // unchanged, and the loop moves on to the next queued key.
                    try
                    {
                        using (MemoryStream m = this[k] as MemoryStream)
                        {
                            base.Remove(k);
                            memoryCacheSize -= m.Length;
                        }
                    }
                    catch
                    {
                    }
                }
                else
                    break;
            }
        }
    }
}
