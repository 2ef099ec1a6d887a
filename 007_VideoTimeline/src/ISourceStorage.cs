/*
 * Declares storage for a TracksSource: loading and saving a header object, opening with progress
 * reports, and saving.
 */
using System;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline
{
    public interface ISourceStorage
    {
        TracksSource TracksSource { get; set; }
        object LoadSourceHeader();
        void SaveSourceHeader(Object header);
        void Open(ProgressEventHandler progress);
        void Save();
    }
}
