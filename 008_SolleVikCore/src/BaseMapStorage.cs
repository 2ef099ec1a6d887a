/*
 * Abstract base for map-level storage. It keeps the owning Gis and leaves to subclasses such as
 * MapMemStorage the loading and saving of the map header and its horizontal and vertical guide
 * lists, plus opening and saving the whole map.
 */
using System.Collections.Generic;

namespace SolleVik.Core
{
    public abstract class BaseMapStorage : IMapStorage
    {
        #region Members

        private Gis _Gis;

        #endregion

        #region Protected

        #endregion

        #region Public

        public BaseMapStorage(Gis gis)
        {
            _Gis = gis;
        }

        public Gis Gis
        {
            get { return _Gis; }
            set { _Gis = value; }
        }

        /// <summary>
        /// A subclass fills the caller's guide lists and returns a header object. The parameterless
        /// overload is for callers that need only the header.
        /// </summary>
        public abstract object LoadMapHeader(List<double> hguides, List<double> vguides);

        public abstract object LoadMapHeader();

        public abstract void SaveMapHeader(object header, List<double> hguides, List<double> vguides);

        public abstract void SaveMapHeader(object header);

        public abstract void Open(ProgressEventHandler progress);

        public abstract void Save();

        #endregion
    }
}
