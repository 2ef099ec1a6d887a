using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Base class for custom enumerator data adjustments.
    /// </summary>
    public class EnumeratorData
    {
        /// <summary>
        /// Filtered
        /// </summary>
        private bool _Filtered = false;
        public bool Filtered
        {
            get { return _Filtered; }
            set { _Filtered = value; }
        }
        /// <summary>
        /// EofCrack
        /// </summary>
        private bool _EofCrack = true;
        /// <summary>
        /// Starts true, so a new enumerator reads as positioned past the end until it is moved.
        /// </summary>
        public bool EofCrack
        {
            get { return _EofCrack; }
            set { _EofCrack = value; }
        }
    }

    /// <summary>
    /// Custom enumerator data for CAD layer.
    /// </summary>
    public class CadEnumeratorData : EnumeratorData
    {
        /// <summary>
        /// NO_POSITION means no item of Ol is current yet.
        /// </summary>
        private int _currentIndex = LayerDef.NO_POSITION;
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; }
        }
        /// <summary>
        /// List of OIDs retrieved by Rtree 
        /// </summary>
        private List<int> _ol;
        /// <summary>
        /// Holds the OIDs found by the R-tree search, read in order through CurrentIndex.
        /// </summary>
        public List<int> Ol
        {
            get { return _ol; }
            set { _ol = value; }
        }
    }
}
